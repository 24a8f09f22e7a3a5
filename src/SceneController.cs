using UnityEngine.SceneManagement;

/// <summary>
/// Remembers the scene to load next and loads scenes for the menu and the levels.
/// </summary>
public static class SceneController
{
    public static string sceneToLoad;

    public enum LoadingScene
    {
        MenuToGame,
        GameToMenu
    }

    /// <summary>
    /// Both directions load the scene directly; loadingScene only names the direction.
    /// </summary>
    public static void LoadScene(string scene, LoadingScene loadingScene)
    {
        sceneToLoad = scene;
        SceneManager.LoadScene(sceneToLoad);
    }
}
