/*
 * Fills the captions of the pause window, the lost window and the result screen with localized
 * strings from TextManager's static fields. LoadTexts copies whatever those fields hold when it is
 * called. It must therefore run after TextManager has loaded its texts, and again after any
 * language change.
 */
using UnityEngine;
using TMPro;

public class LevelTextController : MonoBehaviour {

    public TextMeshProUGUI pauseHeaderText;
    public TextMeshProUGUI pauseWindowRestartButtonText;
    public TextMeshProUGUI pauseWindowGarageButtonText;

    [Space(10)]
    public TextMeshProUGUI lostWindowCoinsText;
    public TextMeshProUGUI lostWindowTrickBonusText;
    public TextMeshProUGUI lostWindowTotalText;
    public TextMeshProUGUI lostWindowRestartButtonText;
    public TextMeshProUGUI lostWindowGarageButtonText;

    [Space(10)]
    public TextMeshProUGUI resultScreenCoinsText;
    public TextMeshProUGUI resultScreenTrickBonusText;
    public TextMeshProUGUI resultScreenTotalText;
    public TextMeshProUGUI resultScreenRestartButtonText;
    public TextMeshProUGUI resultScreenGarageButtonText;
    public TextMeshProUGUI resultScreenNextButtonText;

    public void LoadTexts() {
        pauseHeaderText.text = TextManager.pauseText;

        // The lost window and the result screen show the same coins, trick bonus and total
        // captions, so each value is assigned to both labels at once.
        lostWindowCoinsText.text = resultScreenCoinsText.text = TextManager.coinsText;
        lostWindowTrickBonusText.text = resultScreenTrickBonusText.text = TextManager.trickBonusText;
        lostWindowTotalText.text = resultScreenTotalText.text = TextManager.totalText;

        resultScreenNextButtonText.text = TextManager.nextText;

        // All three screens share the garage and restart captions.
        pauseWindowGarageButtonText.text = resultScreenGarageButtonText.text = lostWindowGarageButtonText.text = TextManager.garageText;
        pauseWindowRestartButtonText.text = resultScreenRestartButtonText.text = lostWindowRestartButtonText.text = TextManager.restartText;
    }
}
