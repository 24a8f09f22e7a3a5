/*
 * Drives one level button on the map. It shows the level number, then either a locked state or the
 * collected stars, and starts the level when clicked. MapController calls SetNumber and one of the
 * two setup methods for each button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelUIObject : MonoBehaviour {

    public int levelNumber;
    public TextMeshProUGUI levelNumberText;

    [Space(5)]
    public Image[] stars;

    public GameObject shineImage;
    public GameObject lockGameObject;

    public MenuMusicController menuMusicController;

    public Button button;
    public Image buttonImage;
    public Sprite lockedButtonSprite;

    public void SetNumber(int levelNumber) {
        this.levelNumber = levelNumber;
        // The stored index is zero-based and the label is one-based, so index 0 reads "1".
        levelNumberText.text = (levelNumber + 1).ToString();
    }

    public void SetClosedLevelUIObject() {
        levelNumberText.gameObject.SetActive(false);
        lockGameObject.SetActive(true);
        button.interactable = false;
        buttonImage.sprite = lockedButtonSprite;
    }

    public void SetUnlockedLevelUIObject(bool[] unlockedStars, Sprite unlockedStarSprite) {
        int totalCollectedStars = 0;
        for (int i = 0; i < stars.Length; i++) {
            // unlockedStars needs at least as many entries as stars, because it is indexed by the
            // star position.
            if (unlockedStars[i]) {
                stars[i].sprite = unlockedStarSprite;
                totalCollectedStars++;
            }
        }
        // A level with all its stars collected shines.
        shineImage.SetActive(totalCollectedStars == stars.Length);
    }

    public void OnClick() {
        // A locked button does nothing, even if a click reaches it.
        if (lockGameObject.activeInHierarchy) return;

        menuMusicController.PlayClickSound();
        // The menu controller is looked up by tag on each click. The scene needs an object tagged
        // MenuController that carries that component.
        MenuController menuController = GameObject.FindGameObjectWithTag("MenuController").GetComponent<MenuController>();
        menuController.PlayLevel(levelNumber);
    }
}
