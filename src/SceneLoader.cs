using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scene that SceneController.sceneToLoad names.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public void LoadScene()
    {
        SceneManager.LoadScene(SceneController.sceneToLoad);
    }
}
