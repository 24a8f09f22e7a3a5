/*
 * Runs the splash screen. It loads the localized texts in Awake, before any Start runs, then
 * animates the logo and hands over to the main menu scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashLoader : MonoBehaviour {

    public SceneLoader sceneLoader;

    public Image dallefenLogoImg;
    private RectTransform dallefenLogoRT;

    private void Awake() {
        TextManager.InitLanguage();
    }

    private void Start() {
        dallefenLogoRT = dallefenLogoImg.GetComponent<RectTransform>();
        StartDallefenLogoAnimation();
    }

    private void StartDallefenLogoAnimation() {
        Color logoColor = dallefenLogoImg.color;
        // Timeline: at 2 s the logo scales to full size over 1.5 s and fades in over 1 s. At 5 s
        // it fades out over 1 s, and when that finishes, at about 6 s, the main menu loads.
        LeanTween.scale(dallefenLogoRT, Vector3.one, 1.5f).setDelay(2f);
        LeanTween.value(0f, 1f, 1f).setOnUpdate(a => { logoColor.a = a; dallefenLogoImg.color = logoColor; }).setDelay(2f);
        LeanTween.value(1f, 0f, 1f).setOnUpdate(a => { logoColor.a = a; dallefenLogoImg.color = logoColor; }).setOnComplete(() => { LoadMainMenu(); }).setDelay(5f);
    }

    private void LoadMainMenu() {
        SceneController.sceneToLoad = "mainMenu";
        this.sceneLoader.LoadScene();
    }
}
