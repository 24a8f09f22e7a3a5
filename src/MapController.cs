/*
 * Builds the level map. It places the level buttons in rows of objectPerPage and shows each one
 * locked or with its stars from GameData. It also shows the total of collected stars and opens the
 * scroll snap on the page that holds the current level. Background and foreground images fade in
 * as the content scrolls left, with their alpha taken from the content offset measured against
 * maxLeftOffSet. ScrollStarted and ScrollEnded switch that fade on and off for every frame.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MapController : MonoBehaviour {

    [Space(15), Header("Map"), Space(5)]
    public TextMeshProUGUI starsCountText;
    public HorizontalScrollSnap mapScrollSnap;
    public RectTransform scrollContentContainer;
    public Image[] backgroundImages;
    public Image[] foregroundImage;
    public Image[] roadImages;

    [Space(15), Header("Level UI Objects"), Space(5)]
    public LevelUIObject[] levelUIObjects;
    public Sprite collectedStarSprite;

    [Space(15), Header("Music Controller"), Space(5)]
    public MenuMusicController menuMusicController;

    public int objectPerPage = 5;

    private RectTransform mapScrollSnapRectTransform;

    private bool isScrolling;

    private float stepUnit;
    private float maxLeftOffSet;

    private Color fadeColor;

    private bool firstStart;

    private void Start() {
        mapScrollSnapRectTransform = mapScrollSnap.GetComponent<RectTransform>();
        // One page is as wide as the scroll snap view.
        stepUnit = mapScrollSnapRectTransform.sizeDelta.x;
        // Example: with 5 backgrounds and a view 1000 wide, the fade reaches full alpha after 2000
        // units of scrolling left.
        maxLeftOffSet = stepUnit * (backgroundImages.Length - 3);

        fadeColor = Color.white;

        SetLevelUIObjects();
        SetCollectedStarsCount();
        SetStartScreen();
    }

    private void Update() {
        if (isScrolling) {
            // offsetMin.x goes negative as the content moves left, so alpha rises from 0 on the
            // first page toward 1 at maxLeftOffSet.
            float fade = Mathf.Clamp01(-scrollContentContainer.offsetMin.x / maxLeftOffSet);
            fadeColor.a = fade;

            // Colors the current image and one neighbour on each side. Each array therefore needs
            // at least _currentPage + 3 entries.
            int currentPage = 1 + mapScrollSnap._currentPage;
            backgroundImages[currentPage - 1].color = fadeColor;
            backgroundImages[currentPage].color = fadeColor;
            backgroundImages[currentPage + 1].color = fadeColor;

            foregroundImage[currentPage - 1].color = fadeColor;
            foregroundImage[currentPage].color = fadeColor;
            foregroundImage[currentPage + 1].color = fadeColor;
        }
    }

    private void SetStartScreen() {
        int tActualLevel = GameData.GetActualLevel();

        float maxLeftOffSetValue = 0;
        int page = 0;

        // Example: level 7 opens on screen 1 with a one-page offset. Alpha is then stepUnit /
        // maxLeftOffSet, which is 0.5 with 5 backgrounds.
        if (tActualLevel < 5) {
            mapScrollSnap.StartingScreen = 0;
            // page is always one more than StartingScreen, matching currentPage in Update, so page
            // - 1 never goes below 0.
            page = 1;
        } else if (tActualLevel < 10) {
            maxLeftOffSetValue = stepUnit * 1;
            mapScrollSnap.StartingScreen = 1;
            page = 2;
        } else {
            maxLeftOffSetValue = stepUnit * 2;
            mapScrollSnap.StartingScreen = 2;
            page = 3;
        }

        float fade = Mathf.Clamp01(maxLeftOffSetValue / maxLeftOffSet);
        fadeColor.a = fade;

        backgroundImages[page - 1].color = fadeColor;
        backgroundImages[page].color = fadeColor;
        backgroundImages[page + 1].color = fadeColor;

        foregroundImage[page - 1].color = fadeColor;
        foregroundImage[page].color = fadeColor;
        foregroundImage[page + 1].color = fadeColor;
    }

    private void SetCollectedStarsCount() {
        int starsCount = 0;
        // The maximum counts three stars for every level, whatever the length of each button's
        // stars array.
        int levelStarsCount = levelUIObjects.Length * 3;

        for (int i = 0; i < levelUIObjects.Length; i++) {
            // Counts the true entries in the level's star flags.
            starsCount += GameData.GetCollectedStars(i).Where(star => star).Count();
        }
        starsCountText.text = starsCount + "/" + levelStarsCount;
    }

    public void FirstStart() {
        firstStart = true;
    }

    public void SetLevelUIObjects() {
        // Example: a page 1000 wide with 5 buttons per page puts buttons at x 0, 200, 400, 600 and
        // 800. The sixth button starts again at 0, and y keeps its existing value.
        float distance = stepUnit / objectPerPage;
        int line = 0;
        for (int i = 0; i < levelUIObjects.Length; i++) {
            bool isLevelUnlocked = GameData.IsLevelUnlocked(i);
            if (isLevelUnlocked) {
                levelUIObjects[i].SetUnlockedLevelUIObject(GameData.GetCollectedStars(i), collectedStarSprite);
                // Only unlocked buttons receive the music controller, which is safe because locked
                // buttons return from OnClick before using it.
                levelUIObjects[i].menuMusicController = menuMusicController;
            } else {
                levelUIObjects[i].SetClosedLevelUIObject();
            }
            levelUIObjects[i].SetNumber(i);
            RectTransform levelUIObjectRect = levelUIObjects[i].GetComponent<RectTransform>();
            Vector2 position = levelUIObjectRect.anchoredPosition;
            position.x = line * distance;
            line++;
            if (line >= objectPerPage) line = 0;
            levelUIObjectRect.anchoredPosition = position;
        }
    }

    public void ScrollStarted() {
        isScrolling = true;
    }

    public void ScrollEnded() {
        isScrolling = false;
    }
}
