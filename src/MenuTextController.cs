/*
 * Copies TextManager's localized strings into the labels of the settings window, the daily bonus
 * panel and the quit dialog. LoadTexts reads only static fields. It must run after TextManager has
 * loaded them, and again after a language change to show the new text.
 */
using TMPro;
using UnityEngine;

public class MenuTextController : MonoBehaviour {

    public TextMeshProUGUI settingWindowHeaderText;
    public TextMeshProUGUI showPedalsText;
    public TextMeshProUGUI notificationsText;
    public TextMeshProUGUI exitButtonText;

    public TextMeshProUGUI showPedalsOnText;
    public TextMeshProUGUI showPedalsOffText;

    public TextMeshProUGUI notificationOnText;
    public TextMeshProUGUI notificationOffText;

    [Space(10)]
    public TextMeshProUGUI dailyBonusText;
    public TextMeshProUGUI collectButtonText;

    [Space(10)]
    public TextMeshProUGUI quitWindowHeaderText;
    public TextMeshProUGUI quitWindowInfoText;
    public TextMeshProUGUI yesButtonText;
    public TextMeshProUGUI noButtonText;

    public void LoadTexts() {
        settingWindowHeaderText.text = TextManager.settingsText;
        showPedalsText.text = TextManager.showPedalsText;
        notificationsText.text = TextManager.notificationsText;
        // The settings exit button and the quit window header both show the quit string.
        exitButtonText.text = TextManager.quitText;

        // The pedals toggle and the notifications toggle share the same on and off captions.
        showPedalsOnText.text = notificationOnText.text = TextManager.onText;
        showPedalsOffText.text = notificationOffText.text = TextManager.offText;

        dailyBonusText.text = TextManager.dailyBonusText;
        collectButtonText.text = TextManager.collectText;

        quitWindowHeaderText.text = TextManager.quitText;
        quitWindowInfoText.text = TextManager.quitInfoText;
        yesButtonText.text = TextManager.yesText;
        noButtonText.text = TextManager.noText;
    }
}
