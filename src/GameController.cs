using UnityEngine;

/// <summary>
/// The menu's tagged object; starts a level by its index.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Levels are stored from zero and their scenes named from one, so index 0 loads "Level1".
    /// </summary>
    public static void PlayGame(int levelNumber)
    {
        GameData.SetActualLevel(levelNumber);
        SceneController.LoadScene("Level" + (levelNumber + 1), SceneController.LoadingScene.MenuToGame);
    }
}
