/*
 * Runs the main menu of a car game: picking a car on a horizontal snap scroller, buying or
 * upgrading it, toggling settings, and opening reward, settings and quit windows, with a map view
 * swapped in behind a full-screen transition. OnEnable restores the saved car and settings from
 * GameData and PlayerPrefs. SetBottomPanels then decides whether the upgrade panel or the buy
 * panel belongs on screen, and the panel tweens chain so that the outgoing panel's completion
 * callback brings the other one in. Purchases go through CoinsManager, after which the coin label
 * and every price button are recomputed. Window state is read from activeInHierarchy, and most
 * visual changes are LeanTween tweens that several handlers refuse to restart while one is still
 * running.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.UI.Extensions;

public class MenuController : MonoBehaviour
{
    [Space(15), Header("Menu Text Controller"), Space(5)]
    public MenuTextController menuTextController;

    [Space(15), Header("Map Controller"), Space(5)]
    public MapController mapController;

    [Space(15), Header("Menu Music Controller"), Space(5)]
    public MenuMusicController menuMusicController;

    [Space(15), Header("Menu"), Space(5)]
    public GameObject mapGameObject;
    public GameObject menuUIGameObject;
    public RectTransform mapButton;
    public GameObject bottomUIElementsGameObject;
    public CarUIObject[] carUIObjects;

    [Space(15), Header("Quit"), Space(5)]
    public RectTransform quit_window;
    public Image quit_fader;

    [Space(15), Header("Settings"), Space(5)]
    public RectTransform settings_window;
    public GameObject settings_soundOffIcon;
    public GameObject settings_musicOffIcon;
    public RectTransform settings_notificationSwitch;
    public RectTransform settings_noPedalsSwitch;
    public Image settings_notificationSwitchImg;
    public Image settings_noPedalsSwitchImg;
    public Color settings_switchOnColor;
    public Color settings_switchOffColor;
    public TextMeshProUGUI settings_versionText;
    public TextMeshProUGUI settings_gameNameText;

    [Space(15), Header("Reward"), Space(5)]
    public RewardManager rewardManager;

    public RectTransform reward_window;
    public RectTransform reward_headerBg;
    public RectTransform reward_ButtonGlare;
    public AnimationCurve reward_uiObjAnimCurve;

    [Space(15), Header("Upgrade Panel"), Space(5)]
    public RectTransform upgradePanel_window;

    public Image upgrade1Icon;
    public Image[] upgrade1LevelImages;
    public TextMeshProUGUI upgrade1Name;
    public GameObject upgrade1InfoWindow;
    public TextMeshProUGUI upgrade1InfoText;

    [Space(8)]
    public Image upgrade2Icon;
    public Image[] upgrade2LevelImages;
    public TextMeshProUGUI upgrade2Name;
    public GameObject upgrade2InfoWindow;
    public TextMeshProUGUI upgrade2InfoText;

    [Space(8)]
    public Image upgrade3Icon;
    public Image[] upgrade3LevelImages;
    public TextMeshProUGUI upgrade3Name;
    public GameObject upgrade3InfoWindow;
    public TextMeshProUGUI upgrade3InfoText;

    [Space(8)]
    public TextMeshProUGUI[] upgradePrices;
    public GameObject[] upgradePriceCoinIcons;

    public Button[] upgradeButtons;

    [Space(15), Header("Buy Panel"), Space(5)]
    public Button buyPanel_buyButton;
    public TextMeshProUGUI buyPanel_buyButtonText;
    public RectTransform buyPanel_window;

    [Space(15), Header("Money Bar"), Space(5)]
    public TextMeshProUGUI money;

    [Space(15), Header("Other Publics"), Space(5)]
    public HorizontalScrollSnap carsHorizontalScrollSnap;
    public Image menuFadeImg;
    public Image menuTransitionImg;

    [Space(15), Header("Sprites"), Space(5)]
    public Sprite updateLevelOnSprite;
    public Sprite updateLevelOffSprite;

    [Space(8)]
    public Sprite engineIconSprite;
    public Sprite turboIconSprite;
    public Sprite gripIconSprite;
    public Sprite fuelIconSprite;
    public Sprite suspensionIconSprite;

    private GameController gameController;

    /// <summary>
    /// Recorded in RewardWindowIn on every opening, so RewardWindowOut returns the window to
    /// wherever it sat before it was opened.
    /// </summary>
    private Vector2 rewardWindowOutPos = new Vector2();
    /// <summary>
    /// Resting position of the reward header, read only once; zero means "not yet recorded",
    /// because RewardWindowIn parks the header at zero before animating it back here.
    /// </summary>
    private Vector2 rewardWindowHeaderInPos = Vector2.zero;
    /// <summary>
    /// Glare position captured by StartRewardBtnAnimation, used as the point each sweep snaps back
    /// to and restored by StopRewardBtnAnimation.
    /// </summary>
    private Vector2 rewardBtnGlareStartPos = new Vector2();

    /// <summary>
    /// Captured on each SettingsWindowIn so SettingsWindowOut can slide the window back to its
    /// off-screen spot.
    /// </summary>
    private Vector2 settingsWindowOutPos = new Vector2();

    /// <summary>
    /// Captured on each QuitWindowIn and used by QuitWindowOut as the slide-back target.
    /// </summary>
    private Vector2 quitWindowOutPos = new Vector2();

    /// <summary>
    /// True until the first-run scroll in ScrollToPage finishes and writes false to PlayerPrefs
    /// under "firstStart".
    /// </summary>
    private bool isFirstStart = true;

    private void OnEnable()
    {
        // Narrower screens get a smaller PageStep. For example, 1024x768 gives 1.33, which sets
        // 0.625, while 1920x1080 gives 1.78 and keeps the scroller's own value.
        float screenRatio = (float)Screen.width / Screen.height;
        if (screenRatio <= 1.61f)
        {
            carsHorizontalScrollSnap.PageStep = 0.625f;
        }

        menuTextController.LoadTexts();

        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

        // Defaults to a first start when the key has never been written, and otherwise reads the
        // stored flag through PlayerPrefsX.
        isFirstStart = true;
        if (PlayerPrefs.HasKey("firstStart"))
        {
            isFirstStart = PlayerPrefsX.GetBool("firstStart");
        }

        // For a returning player, the scroller jumps straight to the saved car, and the panel
        // matching that car's lock state slides in.
        if (!isFirstStart)
        {
            carsHorizontalScrollSnap.StartingScreen = GameData.GetActualCarIndex();
            carsHorizontalScrollSnap.GoToScreen(GameData.GetActualCarIndex());

            SetBottomPanels();

            if (GameData.IsCarUnlocked(GameData.GetActualCarIndex()))
            {
                MapButtonIn();
                UpgradePanelIn();
            }
            else
            {
                BuyPanelIn();
            }
        }
        else
        {
            // On a first start the scroller begins at the page index equal to the car count, and
            // after 1.2 s the coroutine drives it back to page 0, so the player sees the cars
            // scroll past.
            carsHorizontalScrollSnap.StartingScreen = GameData.GetCarCount();
            StartCoroutine(ScrollToPage(0, 1.2f));
        }

        // Separately from the branch above, the panel for the current car is activated and the
        // other one is parked off-screen at y = -800, the same spot the Out tweens move to.
        if (GameData.IsCarUnlocked(GameData.GetActualCarIndex()))
        {
            upgradePanel_window.gameObject.SetActive(true);
            buyPanel_window.anchoredPosition = new Vector2(0, -800);
        }
        else
        {
            buyPanel_window.gameObject.SetActive(true);
            upgradePanel_window.anchoredPosition = new Vector2(0, -800);
        }

        UpdateCoinsText();

        // Restores normal time, since WaitForSeconds in ScrollToPage runs on scaled time and would
        // never finish at a time scale of 0.
        Time.timeScale = 1f;

        InitSettingsWindow();

        // The transition image starts opaque and fades to clear over 0.6 s after a 0.3 s delay,
        // revealing the menu.
        TransitionOut(0.6f, 0.3f);
    }

    /// <summary>
    /// Drives the first-run scroll. It speeds the scroller up to 5, calls GoToScreen every frame
    /// until the page is reached, and then restores the original speed. Only after arriving does it
    /// save the first-start flag, so CarChanged ignores the page changes that happen during this
    /// scroll. After 0.35 s it fills the bottom panels and brings in the map button and upgrade
    /// panel.
    /// </summary>
    private System.Collections.IEnumerator ScrollToPage(int pageNumber, float delay)
    {
        float transitionSpeed = carsHorizontalScrollSnap.transitionSpeed;
        carsHorizontalScrollSnap.transitionSpeed = 5f;

        yield return new WaitForSeconds(delay);
        while (carsHorizontalScrollSnap._currentPage != pageNumber)
        {
            // Keeps the transition overlay image shown for the whole scroll; it is hidden again at
            // the end of the coroutine.
            menuTransitionImg.gameObject.SetActive(true);
            carsHorizontalScrollSnap.GoToScreen(pageNumber);
            yield return null;
        }
        carsHorizontalScrollSnap.transitionSpeed = transitionSpeed;

        isFirstStart = false;
        PlayerPrefsX.SetBool("firstStart", isFirstStart);

        yield return new WaitForSeconds(0.35f);

        SetBottomPanels();

        MapButtonIn();
        UpgradePanelIn();

        menuTransitionImg.gameObject.SetActive(false);
    }

    void Update()
    {
        // Escape is also what Unity reports for the Android back button, so this one check covers
        // both.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseActualWindow();
        }
    }

    //-------------------------------------     WINDOWS

    public void CloseActualWindow()
    {
        // Ignored while either fader is animating, so repeated presses during an opening or
        // closing cannot stack conflicting tweens on the same window.
        if (LeanTween.isTweening(menuFadeImg.gameObject) || LeanTween.isTweening(quit_fader.gameObject))
            return;

        menuMusicController.PlayClickSound();

        //reward window
        if (reward_window.gameObject.activeInHierarchy)
        {
            HideRewardWindow();
        }
        //quit window
        else if (quit_window.gameObject.activeInHierarchy)
        {
            HideQuitWindow();
        }
        //settings window
        else if (settings_window.gameObject.activeInHierarchy)
        {
            HideSettingsWindow();
        }
        else
        {
            ShowQuitWindow();
        }
    }

    //------------------------------------     MAP

    public void MapButtonPressed()
    {
        // Ignored while the map button is still sliding, which blocks double taps during a panel
        // change.
        if (LeanTween.isTweening(mapButton))
            return;

        menuMusicController.PlayClickSound();

        // Fades the overlay in over 0.45 s and swaps menu and map at full opacity. The fade-out is
        // delayed by exactly 0.45 s, so it begins as the fade-in ends.
        TransitionIn(0.45f, 0f, SwitchMenuAndMap);
        TransitionOut(0.45f, 0.45f);
    }

    //------------------------------------     OTHERS

    public void ExitGame()
    {
        Application.Quit();
    }

    public void MusicButtonPressed()
    {
        menuMusicController.PlayClickSound();

        // The off icon is set from the state before toggling: if music was on, it is about to turn
        // off, so the icon shows. Playback then follows the new state.
        settings_musicOffIcon.SetActive(GameData.IsMusicEnabled());
        GameData.EnableMusic(!GameData.IsMusicEnabled());

        if (GameData.IsMusicEnabled())
        {
            menuMusicController.PlayBackgroundMusic();
        }
        else
        {
            menuMusicController.StopBackgroundMusic();
        }
    }

    public void SoundsButtonPressed()
    {
        menuMusicController.PlayClickSound();

        // Same order as the music toggle: the icon reflects the state being switched away from,
        // and then the flag is flipped.
        settings_soundOffIcon.SetActive(GameData.IsSoundsEnabled());
        GameData.EnableSounds(!GameData.IsSoundsEnabled());
    }

    public void SettingsNotificationSwitchPressed()
    {
        menuMusicController.PlayClickSound();

        // The animation runs before the flag flips because it reads the current state to pick the
        // target colour. The reward notification is rescheduled afterwards so that it sees the new
        // setting.
        NotificationSwitchAnimation();
        GameData.EnableNotifications(!GameData.IsNotificationsEnabled());

        RewardManager.SetRewardNotification();
    }

    public void SettingsNoPedalsSwitchPressed()
    {
        menuMusicController.PlayClickSound();

        // As with notifications, the switch animation must run before ShowPedals flips the stored
        // value.
        NoPedalsSwitchAnimation();
        GameData.ShowPedals(!GameData.IsPedalsEnabled());
    }

    /// <summary>
    /// call from OnPageChanged event
    /// </summary>
    /// <param name="carIdx"></param>
    public void CarChanged(int carIdx)
    {
        // Page changes are ignored until the first-start key exists, which keeps the first-run
        // scroll from overwriting the saved car.
        if (!PlayerPrefs.HasKey("firstStart"))
            return;

        GameData.SaveActualCarIndex(carIdx);

        // Open upgrade info popups belong to the previous car, so they are closed before the
        // panels are refilled for the new one.
        CloseUpdateWindows();

        SetBottomPanels();
    }

    public void ShowSettingsWindow()
    {
        menuMusicController.PlayClickSound();

        SettingsWindowIn();
    }

    private void HideSettingsWindow()
    {
        SettingsWindowOut();
    }

    public void ShowRewardWindow()
    {
        menuMusicController.PlayClickSound();

        RewardWindowIn();
    }

    private void HideRewardWindow()
    {
        RewardWindowOut();
    }

    private void HideQuitWindow()
    {
        QuitWindowOut();
    }

    public void ShowQuitWindow()
    {
        menuMusicController.PlayClickSound();

        QuitWindowIn();
    }

    public void UpgradeCar(int updateIdx)
    {
        // Charges for one upgrade level of the current car and refreshes the UI incrementally
        // rather than through SetBottomPanels. The price is read before IncreaseCarUpdateLevel, so
        // the charge is for the level being bought.
        menuMusicController.PlayDrillSound();

        int carIdx = GameData.GetActualCarIndex();

        carUIObjects[carIdx].AnimateCar();

        //buy upgrade
        int price = GameData.GetUpgradePrice(carIdx, updateIdx);
        CoinsManager.Buy(price);

        //update coins UI
        UpdateCoinsText();

        //update car level
        GameData.IncreaseCarUpdateLevel(carIdx, updateIdx);

        //update prices
        for (int i = 0; i < upgradePrices.Length; i++)
        {
            if (GameData.CanUpgrade(carIdx, i))
            {
                int upgradePrice = GameData.GetUpgradePrice(carIdx, i);
                upgradePrices[i].text = upgradePrice.ToString();

                if (CoinsManager.IsEnoughMoney(upgradePrice))
                {
                    upgradeButtons[i].interactable = true;
                }
                else
                {
                    upgradeButtons[i].interactable = false;
                }

                if (!upgradePriceCoinIcons[i].activeInHierarchy)
                {
                    upgradePriceCoinIcons[i].SetActive(true);
                }
            }
            else
            {
                upgradePrices[i].text = TextManager.maxText;
                upgradeButtons[i].interactable = false;
                upgradePriceCoinIcons[i].SetActive(false);
            }
        }

        //update lvl ui
        UpdateLevelSprite(carIdx, updateIdx);
    }

    public void BuyCar()
    {
        menuMusicController.PlayClickSound();

        // After paying and unlocking, SetBottomPanels sees an unlocked car and slides the buy
        // panel out. Its completion callback then brings in the upgrade panel and the map button.
        int carIdx = GameData.GetActualCarIndex();

        int carPrice = GameData.GetCarPrice(carIdx);
        CoinsManager.Buy(carPrice);

        GameData.UnlockCar(carIdx);

        //update coins UI
        UpdateCoinsText();

        SetBottomPanels();
    }

    public void ResetCar()
    {
        // Adds a flat 5000 coins and clears the current car's upgrade levels; SetBottomPanels then
        // redraws every pip as off and recomputes prices.
        CoinsManager.AddMoney(5000);

        UpdateCoinsText();

        int carIdx = GameData.GetActualCarIndex();
        GameData.ResetCarUpgrade(carIdx);

        SetBottomPanels();
    }

    public void ShowHideInfoWindow(int updateIndex)
    {
        menuMusicController.PlayClickSound();

        // Indices 0, 1 and 2 toggle the three info popups; any other value only plays the click
        // sound. A popup that is already tweening is left alone. Opening activates the popup in
        // onStart and scales it to 1 with an overshoot, starting from the zero scale that closing
        // leaves behind. Closing scales it to 0 and deactivates it on completion.
        if (updateIndex == 0)
        {
            if (LeanTween.isTweening(upgrade1InfoWindow))
                return;

            if (upgrade1InfoWindow.activeInHierarchy)
            {
                LeanTween.scale(upgrade1InfoWindow, Vector2.zero, 0.25f)
                    .setOnComplete(() =>
                    {
                        upgrade1InfoWindow.SetActive(false);
                    });
            }
            else
            {
                LeanTween.scale(upgrade1InfoWindow, Vector2.one, 0.35f)
                    .setOnStart(() =>
                    {
                        upgrade1InfoWindow.SetActive(true);
                    })
                    .setEase(LeanTweenType.easeOutBack);
            }
        }
        else if (updateIndex == 1)
        {
            if (LeanTween.isTweening(upgrade2InfoWindow))
                return;

            if (upgrade2InfoWindow.activeInHierarchy)
            {
                LeanTween.scale(upgrade2InfoWindow, Vector2.zero, 0.25f)
                    .setOnComplete(() =>
                    {
                        upgrade2InfoWindow.SetActive(false);
                    });
            }
            else
            {
                LeanTween.scale(upgrade2InfoWindow, Vector2.one, 0.35f)
                    .setOnStart(() =>
                    {
                        upgrade2InfoWindow.SetActive(true);
                    })
                    .setEase(LeanTweenType.easeOutBack);
            }
        }
        else if (updateIndex == 2)
        {
            if (LeanTween.isTweening(upgrade3InfoWindow))
                return;

            if (upgrade3InfoWindow.activeInHierarchy)
            {
                LeanTween.scale(upgrade3InfoWindow, Vector2.zero, 0.25f)
                   .setOnComplete(() =>
                   {
                       upgrade3InfoWindow.SetActive(false);
                   });
            }
            else
            {
                LeanTween.scale(upgrade3InfoWindow, Vector2.one, 0.35f)
                    .setOnStart(() =>
                    {
                        upgrade3InfoWindow.SetActive(true);
                    })
                    .setEase(LeanTweenType.easeOutBack);
            }
        }

    }

    private void CloseUpdateWindows()
    {
        // Unlike ShowHideInfoWindow, this cancels a running tween first, so a popup caught
        // mid-opening is still forced closed. Popups that are already inactive are skipped.
        if (upgrade1InfoWindow.activeInHierarchy)
        {
            if (LeanTween.isTweening(upgrade1InfoWindow))
            {
                LeanTween.cancel(upgrade1InfoWindow);
            }

            LeanTween.scale(upgrade1InfoWindow, Vector2.zero, 0.25f)
                    .setOnComplete(() =>
                    {
                        upgrade1InfoWindow.SetActive(false);
                    });
        }

        if (upgrade2InfoWindow.activeInHierarchy)
        {
            if (LeanTween.isTweening(upgrade2InfoWindow))
            {
                LeanTween.cancel(upgrade2InfoWindow);
            }

            LeanTween.scale(upgrade2InfoWindow, Vector2.zero, 0.25f)
                    .setOnComplete(() =>
                    {
                        upgrade2InfoWindow.SetActive(false);
                    });
        }

        if (upgrade3InfoWindow.activeInHierarchy)
        {
            if (LeanTween.isTweening(upgrade3InfoWindow))
            {
                LeanTween.cancel(upgrade3InfoWindow);
            }

            LeanTween.scale(upgrade3InfoWindow, Vector2.zero, 0.25f)
                   .setOnComplete(() =>
                   {
                       upgrade3InfoWindow.SetActive(false);
                   });
        }
    }

    /// <summary>
    /// Brings the bottom area in line with the current car. For an unlocked car it fills level
    /// pips, names, info texts, icons, prices and button states, and swaps out the buy panel if it
    /// is showing. For a locked car it swaps the upgrade panel and map button out and shows the car
    /// price. The panel swap happens only when the wrong panel is active, so calling this
    /// repeatedly just refreshes the contents.
    /// </summary>
    public void SetBottomPanels()
    {
        int carIdx = GameData.GetActualCarIndex();

        if (GameData.IsCarUnlocked(carIdx))
        {
            if (buyPanel_window.gameObject.activeInHierarchy)
            {
                BuyPanelOut();
            }

            //sety updates lvl images
            int update1Level = GameData.GetCarUpgradeLevel(carIdx, 0);
            int update2Level = GameData.GetCarUpgradeLevel(carIdx, 1);
            int update3Level = GameData.GetCarUpgradeLevel(carIdx, 2);

            // The loop length comes from upgrade1LevelImages, so the other two pip arrays must be
            // at least as long. For example, at level 3 with five pips, pips 0 to 2 get the on
            // sprite and pips 3 and 4 the off sprite.
            for (int i = 0; i < upgrade1LevelImages.Length; i++)
            {
                if (update1Level > i)
                {
                    upgrade1LevelImages[i].sprite = updateLevelOnSprite;
                }
                else
                {
                    upgrade1LevelImages[i].sprite = updateLevelOffSprite;
                }

                if (update2Level > i)
                {
                    upgrade2LevelImages[i].sprite = updateLevelOnSprite;
                }
                else
                {
                    upgrade2LevelImages[i].sprite = updateLevelOffSprite;
                }

                if (update3Level > i)
                {
                    upgrade3LevelImages[i].sprite = updateLevelOnSprite;
                }
                else
                {
                    upgrade3LevelImages[i].sprite = updateLevelOffSprite;
                }
            }

            // Each car defines its own three upgrade types, read from carUpdates indices 0 to 2,
            // which decide the labels, info texts and icons of the three slots.
            CarUpdateData carUpdateData = GameData.GetCarUpdate(carIdx);

            //set updates name
            upgrade1Name.text = GetUpgradeName(carUpdateData.carUpdates[0]);
            upgrade2Name.text = GetUpgradeName(carUpdateData.carUpdates[1]);
            upgrade3Name.text = GetUpgradeName(carUpdateData.carUpdates[2]);

            //set updates info text
            upgrade1InfoText.text = GetUpgradeInfoText(carUpdateData.carUpdates[0]);
            upgrade2InfoText.text = GetUpgradeInfoText(carUpdateData.carUpdates[1]);
            upgrade3InfoText.text = GetUpgradeInfoText(carUpdateData.carUpdates[2]);

            //set updates icons
            upgrade1Icon.sprite = GetUpgradeIconSprite(carUpdateData.carUpdates[0]);
            upgrade2Icon.sprite = GetUpgradeIconSprite(carUpdateData.carUpdates[1]);
            upgrade3Icon.sprite = GetUpgradeIconSprite(carUpdateData.carUpdates[2]);

            //set price
            for (int i = 0; i < upgradePrices.Length; i++)
            {
                if (GameData.CanUpgrade(carIdx, i))
                {
                    int upgradePrice = GameData.GetUpgradePrice(carIdx, i);
                    upgradePrices[i].text = upgradePrice.ToString();

                    if (CoinsManager.IsEnoughMoney(upgradePrice))
                    {
                        upgradeButtons[i].interactable = true;
                    }
                    else
                    {
                        upgradeButtons[i].interactable = false;
                    }

                    if (!upgradePriceCoinIcons[i].activeInHierarchy)
                    {
                        upgradePriceCoinIcons[i].SetActive(true);
                    }
                }
                else
                {
                    upgradePrices[i].text = TextManager.maxText;
                    upgradeButtons[i].interactable = false;
                    upgradePriceCoinIcons[i].SetActive(false);
                }
            }
        }
        else
        {
            // Sliding the upgrade panel out triggers BuyPanelIn in its completion callback, so
            // only the map button needs its own call here.
            if (upgradePanel_window.gameObject.activeInHierarchy)
            {
                UpgradePanelOut();
                MapButtonOut();
            }

            int carPrice = GameData.GetCarPrice(carIdx);
            buyPanel_buyButtonText.text = carPrice.ToString();

            // The buy button is enabled only when the current coin balance covers the car price.
            // For example, 2500 coins against a 3000 price leaves it disabled.
            if (CoinsManager.IsEnoughMoney(carPrice))
            {
                buyPanel_buyButton.interactable = true;
            }
            else
            {
                buyPanel_buyButton.interactable = false;
            }
        }
    }

    /// <summary>
    /// update image sprit in selected updates panel by levels
    /// </summary>
    /// <param name="carIdx"></param>
    /// <param name="updateIdx"></param>
    private void UpdateLevelSprite(int carIdx, int updateIdx)
    {
        // Called after the level has been raised, so level n maps to pip index n - 1. For example,
        // going from 2 to 3 lights pip 2.
        int level = GameData.GetCarUpgradeLevel(carIdx, updateIdx);
        
        if (updateIdx == 0)
        {
            upgrade1LevelImages[level - 1].sprite = updateLevelOnSprite;
        }
        else if (updateIdx == 1)
        {
            upgrade2LevelImages[level - 1].sprite = updateLevelOnSprite;
        }
        else if (updateIdx == 2)
        {
            upgrade3LevelImages[level - 1].sprite = updateLevelOnSprite;
        }
    }

    private Sprite GetUpgradeIconSprite(CarUpdateData.UpdateType updateType)
    {
        // Any type not matched above falls through to the turbo icon; the name and info lookups
        // below follow the same order and fallback.
        if (updateType.Equals(CarUpdateData.UpdateType.Engine))
        {
            return engineIconSprite;
        }
        else if (updateType.Equals(CarUpdateData.UpdateType.Fuel))
        {
            return fuelIconSprite;
        }
        else if (updateType.Equals(CarUpdateData.UpdateType.Grip))
        {
            return gripIconSprite;
        }
        else if (updateType.Equals(CarUpdateData.UpdateType.Suspension))
        {
            return suspensionIconSprite;
        }
        else //turbo type
        {
            return turboIconSprite;
        }
    }

    private string GetUpgradeName(CarUpdateData.UpdateType updateType)
    {
        if (updateType.Equals(CarUpdateData.UpdateType.Engine))
        {
            return TextManager.engineText;
        }
        else if (updateType.Equals(CarUpdateData.UpdateType.Fuel))
        {
            return TextManager.fuelText;
        }
        else if (updateType.Equals(CarUpdateData.UpdateType.Grip))
        {
            return TextManager.gripText;
        }
        else if (updateType.Equals(CarUpdateData.UpdateType.Suspension))
        {
            return TextManager.suspensionText;
        }
        else //turbo type
        {
            return TextManager.turboText;
        }
    }

    private string GetUpgradeInfoText(CarUpdateData.UpdateType updateType)
    {
        if (updateType.Equals(CarUpdateData.UpdateType.Engine))
        {
            return TextManager.engineInfoText;
        }
        else if (updateType.Equals(CarUpdateData.UpdateType.Fuel))
        {
            return TextManager.fuelInfoText;
        }
        else if (updateType.Equals(CarUpdateData.UpdateType.Grip))
        {
            return TextManager.gripInfoText;
        }
        else if (updateType.Equals(CarUpdateData.UpdateType.Suspension))
        {
            return TextManager.suspensionInfoText;
        }
        else //turbo type
        {
            return TextManager.turboInfoText;
        }
    }

    public void UpdateCoinsText()
    {
        // Shows CoinsManager's current balance, so it has to be called after every Buy or AddMoney
        // for the label to stay current.
        money.text = CoinsManager.playerCoins.ToString();
    }

    private void InitSettingsWindow()
    {
        settings_soundOffIcon.SetActive(!GameData.IsSoundsEnabled());
        settings_musicOffIcon.SetActive(!GameData.IsMusicEnabled());

        // Switch knobs are laid out in the on position, and an off setting is shown by mirroring
        // the knob through zero, the same negation the switch animations use. For example, (40, 0)
        // becomes (-40, 0).
        if (!GameData.IsNotificationsEnabled())
        {
            settings_notificationSwitch.anchoredPosition = -settings_notificationSwitch.anchoredPosition;
            settings_notificationSwitchImg.color = settings_switchOffColor;
        }

        if (!GameData.IsPedalsEnabled())
        {
            settings_noPedalsSwitch.anchoredPosition = -settings_noPedalsSwitch.anchoredPosition;
            settings_noPedalsSwitchImg.color = settings_switchOffColor;
        }

        // Filled from Unity's player settings, so the label shows, for example, "v. " followed by
        // the build's version string.
        settings_gameNameText.text = Application.productName;
        settings_versionText.text = "v. " + Application.version;
    }

    private void SwitchMenuAndMap()
    {
        // Runs while the overlay is fully opaque. Each of the three objects is flipped from its
        // current state, so the same call both opens and closes the map. mapController.FirstStart
        // is called on every switch.
        CloseUpdateWindows();

        mapController.FirstStart();

        mapGameObject.SetActive(!mapGameObject.activeInHierarchy);
        bottomUIElementsGameObject.SetActive(!bottomUIElementsGameObject.activeInHierarchy);

        menuUIGameObject.SetActive(!menuUIGameObject.activeInHierarchy);
       
    }

    public void PlayLevel(int levelNumber)
    {
        menuMusicController.PlayClickSound();

        // Fades to opaque and then starts the level. No fade-out follows, so the screen stays
        // covered until the scene changes.
        TransitionIn(0.45f, 0f, () => 
        {
            GameController.PlayGame(levelNumber);
        });
    }

    //-------------------------------------   ANIMATIONS
    private void MapButtonIn()
    {
        // LeanTween moves a RectTransform's anchored position. (-60, 40) is the on-screen spot and
        // (-60, -680) the hidden one; the object is activated in onStart so it is visible as soon
        // as it starts moving.
        LeanTween.move(mapButton, new Vector2(-60f, 40f), 0.25f)
            .setOnStart(() => 
            {
                mapButton.gameObject.SetActive(true);                
            })
            .setDelay(0);
    }

    private void MapButtonOut()
    {
        LeanTween.move(mapButton, new Vector2(-60f, -680f), 0.25f)
            .setOnComplete(() => 
            {
                mapButton.gameObject.SetActive(false);
            })
            .setDelay(0);
    }

    private void UpgradePanelIn()
    {
        LeanTween.move(upgradePanel_window, new Vector3(0f, -80f, 0f), 0.25f)
            .setOnStart(() => 
            {
                upgradePanel_window.gameObject.SetActive(true);
            })
            .setDelay(0);
    }

    private void UpgradePanelOut()
    {
        // The completion callback chains to BuyPanelIn, so the buy panel only rises after the
        // upgrade panel has fully left; BuyPanelOut mirrors this with the upgrade panel and the
        // map button.
        LeanTween.move(upgradePanel_window, new Vector3(0f, -800f, 0f), 0.25f)
            .setOnComplete(() =>
            {
                upgradePanel_window.gameObject.SetActive(false);
                BuyPanelIn();
            })
            .setDelay(0);
    }

    private void BuyPanelIn()
    {
        LeanTween.move(buyPanel_window, new Vector3(0f, -80f, 0f), 0.25f)
            .setOnStart(() => 
            {
                buyPanel_window.gameObject.SetActive(true);
            })
            .setDelay(0);
    }

    private void BuyPanelOut() 
    {
        LeanTween.move(buyPanel_window, new Vector3(0f, -800f, 0f), 0.25f)
            .setOnComplete(() => 
            {
                buyPanel_window.gameObject.SetActive(false);
                UpgradePanelIn();
                MapButtonIn();
            })
            .setDelay(0);
    }

    private void TransitionIn(float time, float delay, System.Action OnTweenEnd)
    {
        // Alpha is reset to 0 and the image shown before tweening. The lambda writes into a local
        // copy of the colour, which keeps the image's RGB while only alpha changes. OnTweenEnd
        // fires at full opacity.
        Color bgColor = menuTransitionImg.color;
        bgColor.a = 0f;
        menuTransitionImg.color = bgColor;
        menuTransitionImg.gameObject.SetActive(true);

        LeanTween.value(menuTransitionImg.gameObject, 0f, 1f, time)
            .setOnUpdate((float a) =>
            {
                bgColor.a = a;
                menuTransitionImg.color = bgColor;
            })
            .setOnComplete(OnTweenEnd)
            .setDelay(delay);
    }

    private void TransitionOut(float time, float delay)
    {
        // Alpha is not reset here; the tween itself starts at 1, and the image is deactivated once
        // fully clear.
        Color bgColor = menuTransitionImg.color;
        menuTransitionImg.gameObject.SetActive(true);

        LeanTween.value(menuTransitionImg.gameObject, 1f, 0f, time)
            .setOnUpdate((float a) =>
            {
                bgColor.a = a;
                menuTransitionImg.color = bgColor;
            })
            .setOnComplete(() =>
            {
                menuTransitionImg.gameObject.SetActive(false);
            })
            .setDelay(delay);
    }


    /// <summary>
    /// Dims the menu behind a popup to 0.85 alpha and leaves the fader active until FaderOut runs.
    /// </summary>
    private void FaderIn(float time, float delay)
    {
        Color fadeColor = menuFadeImg.color;
        fadeColor.a = 0f;
        menuFadeImg.color = fadeColor;
        menuFadeImg.gameObject.SetActive(true);

        LeanTween.value(menuFadeImg.gameObject, 0f, 0.85f, time)
            .setOnUpdate((float a) =>
            {
                fadeColor.a = a;
                menuFadeImg.color = fadeColor;
            })
            .setDelay(delay);

    }

    private void FaderOut(float time, float delay)
    {
        // Starts from 0.85 so a fade-out called before FaderIn finished still runs over the full
        // range, then deactivates the fader.
        Color fadeColor = menuFadeImg.color;
        fadeColor.a = 0.85f;
        menuFadeImg.color = fadeColor;

        LeanTween.value(menuFadeImg.gameObject, 0.85f, 0f, time)
            .setOnUpdate((float a) =>
            {
                fadeColor.a = a;
                menuFadeImg.color = fadeColor;
            })
            .setOnComplete(() =>
            {
                menuFadeImg.gameObject.SetActive(false);
            })
            .setDelay(delay);
    }

    private void RewardWindowIn()
    {
        //save tween pos
        rewardWindowOutPos = reward_window.anchoredPosition;

        if (rewardWindowHeaderInPos == Vector2.zero)
        {
            //save tween end pos
            rewardWindowHeaderInPos = reward_headerBg.anchoredPosition;
        }

        //cancel tween animation
        if (LeanTween.isTweening(reward_headerBg))
        {
            LeanTween.cancel(reward_headerBg);
        }

        //move header pos
        reward_headerBg.anchoredPosition = Vector2.zero;

        reward_window.gameObject.SetActive(true);

        FaderIn(0.35f, 0f);
        LeanTween.move(reward_window, Vector3.zero, 0.35f)
            .setEase(LeanTweenType.easeOutBack)
            .setDelay(0.1f);

        // Cards flip in one after another: card i starts at 0.35 + i × 0.1 s, giving 0.35, 0.45
        // and 0.55 s for three cards.
        for (int i = 0; i < rewardManager.rewardUIObjects.Length; i++)
        {
            LeanTween.rotateY(rewardManager.rewardUIObjects[i].gameObject, 0, 0.6f)
                .setEase(reward_uiObjAnimCurve)
                .setDelay(0.35f + i * 0.1f);
        }

        //animate header panel IN pos
        LeanTween.move(reward_headerBg, rewardWindowHeaderInPos, 0.25f)
            .setEase(LeanTweenType.easeOutBack)
            .setDelay(0.6f + rewardManager.rewardUIObjects.Length * 0.1f);
    }

    private void RewardWindowOut()
    {
        // After the slide-out finishes, any unfinished card flips are cancelled and every card is
        // set to 90° on Y. This leaves them edge-on, ready for the next opening's flip to 0.
        FaderOut(0.35f, 0.1f);
        LeanTween.move(reward_window, rewardWindowOutPos, 0.35f)
            .setEase(LeanTweenType.easeOutSine)
            .setOnComplete(() =>
            {
                //cancel tween animations
                for (int i = 0; i < rewardManager.rewardUIObjects.Length; i++)
                {
                    if (LeanTween.isTweening(rewardManager.rewardUIObjects[i].gameObject))
                    {
                        LeanTween.cancel(rewardManager.rewardUIObjects[i].gameObject);
                    }

                    rewardManager.rewardUIObjects[i].transform.rotation = Quaternion.Euler(0, 90, 0);
                }

                reward_window.gameObject.SetActive(false);
            });
    }

    /// <summary>
    /// Shows the glare and, every 2 s indefinitely, sweeps it to the mirror of its start position
    /// over 0.85 s before snapping it back.
    /// </summary>
    public void StartRewardBtnAnimation()
    {
        reward_ButtonGlare.gameObject.SetActive(true);

        rewardBtnGlareStartPos = reward_ButtonGlare.anchoredPosition;

        LeanTween.delayedCall(reward_ButtonGlare.gameObject, 2f, () =>
        {
            LeanTween.move(reward_ButtonGlare, -rewardBtnGlareStartPos, 0.85f)
                .setOnComplete(() =>
                {
                    reward_ButtonGlare.anchoredPosition = rewardBtnGlareStartPos;
                });
        })
        .setRepeat(-1);
    }

    public void StopRewardBtnAnimation()
    {
        // Cancelling every tween on the glare object also stops the repeating delayed call, since
        // it was registered on that same object.
        LeanTween.cancel(reward_ButtonGlare.gameObject);
        reward_ButtonGlare.anchoredPosition = rewardBtnGlareStartPos;
        reward_ButtonGlare.gameObject.SetActive(false);
    }

    private void SettingsWindowIn()
    {
        // Same slide-in pattern as the reward window: remember the current spot, dim the
        // background, and move to the origin with an overshoot after 0.1 s.
        settingsWindowOutPos = settings_window.anchoredPosition;

        settings_window.gameObject.SetActive(true);

        FaderIn(0.35f, 0f);
        LeanTween.move(settings_window, Vector3.zero, 0.35f)
            .setEase(LeanTweenType.easeOutBack)
            .setDelay(0.1f);
    }

    private void SettingsWindowOut()
    {
        FaderOut(0.35f, 0.1f);
        LeanTween.move(settings_window, settingsWindowOutPos, 0.35f)
            .setEase(LeanTweenType.easeOutSine)            
            .setOnComplete(() =>
            {
                settings_window.gameObject.SetActive(false);
            });
    }

    private void NotificationSwitchAnimation()
    {
        // The knob moves to its mirrored position over 0.1 s. The target colour is picked from the
        // state about to be left: if notifications are on now, the switch fades to the off colour.
        Vector2 newPos = -settings_notificationSwitch.anchoredPosition;
        LeanTween.move(settings_notificationSwitch, newPos, 0.1f);

        Color actualColor = settings_notificationSwitchImg.color;

        Color newColor = settings_switchOnColor;
        if (GameData.IsNotificationsEnabled())
            newColor = settings_switchOffColor;

        LeanTween.value(settings_notificationSwitch.gameObject, actualColor, newColor, 0.1f)
            .setOnUpdate((Color color) =>
            {
                settings_notificationSwitchImg.color = color;
            });
    }

    private void NoPedalsSwitchAnimation()
    {
        // Same as the notification switch, keyed on the current pedal setting before ShowPedals
        // flips it.
        Vector2 newPos = -settings_noPedalsSwitch.anchoredPosition;
        LeanTween.move(settings_noPedalsSwitch, newPos, 0.1f);

        Color actualColor = settings_noPedalsSwitchImg.color;

        Color newColor = settings_switchOnColor;
        if (GameData.IsPedalsEnabled())
            newColor = settings_switchOffColor;

        LeanTween.value(settings_noPedalsSwitch.gameObject, actualColor, newColor, 0.1f)
            .setOnUpdate((Color color) =>
            {
                settings_noPedalsSwitchImg.color = color;
            });
    }

    private void QuitWindowOut()
    {
        // The quit window uses its own fader, which CloseActualWindow also checks. It fades from
        // 0.85 to 0 while the window returns to the position recorded in QuitWindowIn.
        Color fadeColor = quit_fader.color;
        fadeColor.a = 0.85f;
        quit_fader.color = fadeColor;

        LeanTween.value(quit_fader.gameObject, 0.85f, 0f, 0.35f)
            .setOnUpdate((float a) =>
            {
                fadeColor.a = a;
                quit_fader.color = fadeColor;
            })
            .setOnComplete(() =>
            {
                quit_fader.gameObject.SetActive(false);
            });

        LeanTween.move(quit_window, quitWindowOutPos, 0.35f)
            .setEase(LeanTweenType.easeOutSine)
            .setOnComplete(() =>
            {
                quit_window.gameObject.SetActive(false);
            });
    }

    private void QuitWindowIn()
    {
        // The position is recorded before the window moves, so QuitWindowOut can send it back
        // there.
        quitWindowOutPos = quit_window.anchoredPosition;
        quit_window.gameObject.SetActive(true);

        LeanTween.move(quit_window, Vector3.zero, 0.35f)
            .setEase(LeanTweenType.easeOutBack)
            .setDelay(0.1f);

        Color fadeColor = quit_fader.color;
        fadeColor.a = 0f;
        quit_fader.color = fadeColor;
        quit_fader.gameObject.SetActive(true);

        LeanTween.value(quit_fader.gameObject, 0f, 0.85f, 0.35f)
            .setOnUpdate((float a) =>
            {
                fadeColor.a = a;
                quit_fader.color = fadeColor;
            });
    }
}
