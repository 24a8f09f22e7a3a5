/*
 * Maps each scene name to a method that builds that scene's objects in code: the splash, the main
 * menu, and fifteen level names that all share LevelScene.Build. Host.Start calls Register once
 * before loading the splash. Menu builds the garage, bottom panels, map, settings, reward and quit
 * windows on one canvas. It wires each button's listener to a MenuController, MapController or
 * RewardManager method and fills their public fields directly. Windows and panels start inactive
 * and parked off-screen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>The scenes by name and build index, each built in code when it is loaded.</summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.AddScene("splash", Splash);
        SceneManager.AddScene("mainMenu", Menu);
        // Level1 to Level15 share one builder, so every level has the same layout.
        for (int i = 1; i <= 15; i++)
            SceneManager.AddScene("Level" + i, LevelScene.Build);
    }

    static void Splash()
    {
        // The scene loader sits on the same object as SplashLoader.
        var splash = Kit.Obj("SplashLoader", null).AddComponent<SplashLoader>();
        splash.sceneLoader = splash.gameObject.AddComponent<SceneLoader>();
        // The canvas here is a bare RectTransform that holds only the logo.
        RectTransform canvas = Kit.UI("Canvas", null);
        splash.dallefenLogoImg = Kit.UI<Image>("Logo", canvas);
        // The logo starts fully transparent at 80% scale.
        splash.dallefenLogoImg.color = new Color(1, 1, 1, 0);
        splash.dallefenLogoImg.transform.localScale = Vector3.one * 0.8f;
    }

    static void Menu()
    {
        // Tagged so it can be found by tag, like the MenuController object below.
        Kit.Obj("GameController", null, typeof(GameController)).tag = "GameController";
        var menuGo = Kit.Obj("MenuController", null);
        menuGo.tag = "MenuController";
        var menu = menuGo.AddComponent<MenuController>();
        // The text controller shares the MenuController's object.
        var texts = menu.menuTextController = menuGo.AddComponent<MenuTextController>();

        var music = menu.menuMusicController = Kit.Add<MenuMusicController>("MenuMusic", null);
        music.backgroundMusic = Kit.Add<AudioSource>("MenuBackgroundMusic", music.transform);
        music.clickSound = Kit.Add<AudioSource>("ClickSound", music.transform);
        music.drillSound = Kit.Add<AudioSource>("DrillSound", music.transform);

        RectTransform canvas = Kit.UI("Canvas", null);

        // Garage: the cars' scroll snap, coins, settings and reward buttons.
        RectTransform menuUI = Kit.UI("Menu", canvas);
        menu.menuUIGameObject = menuUI.gameObject;
        // The cars' scroll snap is 800 wide, one page per car, and changing page calls CarChanged.
        menu.carsHorizontalScrollSnap = Snap("Cars", menuUI, 800, 400);
        menu.carsHorizontalScrollSnap.OnSelectionPageChangedEvent.AddListener(menu.CarChanged);
        menu.carUIObjects = new CarUIObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Pages sit at x 0, 800 and 1600 in the snap's content, one page width apart.
            var car = menu.carUIObjects[i] = Kit.UI<CarUIObject>("Car" + (i + 1) + "Page", menu.carsHorizontalScrollSnap.content, i * 800);
            car.carRT = Kit.UI<Image>("Car" + (i + 1), car.transform).rectTransform;
            car.shadow = Kit.UI<Image>("Car" + (i + 1) + "Shadow", car.transform, 0, -120).gameObject;
        }
        menu.money = Kit.Text("Coins", menuUI);
        Kit.Button("SettingsButton", menuUI, menu.ShowSettingsWindow);
        Button rewardButton = Kit.Button("RewardButton", menuUI, menu.ShowRewardWindow);
        // The glare starts hidden, 100 left of the reward button.
        menu.reward_ButtonGlare = Kit.Hidden("RewardGlare", rewardButton.transform, -100).rectTransform;

        // Bottom: upgrade panel, buy panel and map button, all parked off-screen.
        RectTransform bottom = Kit.UI("BottomUI", canvas);
        menu.bottomUIElementsGameObject = bottom.gameObject;
        // The upgrade and buy panels start inactive 800 below centre.
        RectTransform upgrades = menu.upgradePanel_window = Kit.UI("UpgradePanel", bottom, 0, -800, false);
        menu.upgradePrices = new TextMeshProUGUI[3];
        menu.upgradePriceCoinIcons = new GameObject[3];
        menu.upgradeButtons = new Button[3];
        // These five arrays are filled in the loop and then copied by tuple assignments into
        // MenuController's numbered upgrade fields.
        var icons = new Image[3];
        var levels = new Image[3][];
        var names = new TextMeshProUGUI[3];
        var infos = new GameObject[3];
        var infoTexts = new TextMeshProUGUI[3];
        // Builds three upgrade boxes at x -400, 0 and 400, each with three level pips at x -40, 0
        // and 40 and y 60.
        for (int i = 0; i < 3; i++)
        {
            // Copied per iteration because the lambdas below capture it. Capturing i itself would
            // give every button the loop's final value, 3.
            int slot = i;
            string n = "Upgrade" + (i + 1);
            RectTransform box = Kit.UI(n, upgrades, (i - 1) * 400);
            icons[i] = Kit.UI<Image>(n + "Icon", box);
            levels[i] = new Image[3];
            for (int l = 0; l < 3; l++)
                levels[i][l] = Kit.UI<Image>(n + "Level" + (l + 1), box, (l - 1) * 40, 60);
            names[i] = Kit.Text(n + "Name", box);
            infos[i] = Kit.Hidden(n + "Info", box, 0, 200).gameObject;
            // Info windows are both inactive and scaled to zero.
            infos[i].transform.localScale = Vector3.zero;
            infoTexts[i] = Kit.Text(n + "InfoText", infos[i].transform);
            Kit.Button("InfoButton" + (i + 1), box, () => menu.ShowHideInfoWindow(slot));
            menu.upgradeButtons[i] = Kit.Button("UpgradeButton" + (i + 1), box, () => menu.UpgradeCar(slot));
            menu.upgradePrices[i] = Kit.Text(n + "Price", menu.upgradeButtons[i].transform);
            menu.upgradePriceCoinIcons[i] = Kit.UI<Image>(n + "Coin", menu.upgradeButtons[i].transform).gameObject;
        }
        (menu.upgrade1Icon, menu.upgrade2Icon, menu.upgrade3Icon) = (icons[0], icons[1], icons[2]);
        (menu.upgrade1LevelImages, menu.upgrade2LevelImages, menu.upgrade3LevelImages) = (levels[0], levels[1], levels[2]);
        (menu.upgrade1Name, menu.upgrade2Name, menu.upgrade3Name) = (names[0], names[1], names[2]);
        (menu.upgrade1InfoWindow, menu.upgrade2InfoWindow, menu.upgrade3InfoWindow) = (infos[0], infos[1], infos[2]);
        (menu.upgrade1InfoText, menu.upgrade2InfoText, menu.upgrade3InfoText) = (infoTexts[0], infoTexts[1], infoTexts[2]);
        Kit.Button("ResetCarButton", upgrades, menu.ResetCar);
        menu.buyPanel_window = Kit.UI("BuyPanel", bottom, 0, -800, false);
        menu.buyPanel_buyButton = Kit.Button("BuyButton", menu.buyPanel_window, menu.BuyCar);
        menu.buyPanel_buyButtonText = Kit.Text("CarPrice", menu.buyPanel_buyButton.transform);
        // The map button starts inactive. Its position is set afterwards because Kit.Button places
        // buttons at (0, 0).
        menu.mapButton = Kit.Button("MapButton", bottom, menu.MapButtonPressed, false).GetComponent<RectTransform>();
        menu.mapButton.anchoredPosition = new Vector2(-60, -680);

        // Built here, so the map lies under the canvas before the settings, reward and quit
        // windows.
        menu.mapController = Map(canvas, music, menu);
        menu.mapGameObject = menu.mapController.gameObject;

        // Settings window.
        RectTransform settings = menu.settings_window = Kit.UI("SettingsWindow", canvas, 0, 1250, false);
        // The settings window starts inactive 1250 above centre.
        texts.settingWindowHeaderText = Kit.Text("SettingsHeader", settings);
        menu.settings_musicOffIcon = Kit.Hidden("MusicOffIcon", Kit.Button("MusicButton", settings, menu.MusicButtonPressed).transform).gameObject;
        menu.settings_soundOffIcon = Kit.Hidden("SoundsOffIcon", Kit.Button("SoundsButton", settings, menu.SoundsButtonPressed).transform).gameObject;
        menu.settings_switchOnColor = new Color(0.3f, 0.8f, 0.3f);
        menu.settings_switchOffColor = new Color(0.5f, 0.5f, 0.5f);
        Button pedals = Kit.Button("PedalsSwitch", settings, menu.SettingsNoPedalsSwitchPressed);
        texts.showPedalsText = Kit.Text("PedalsLabel", settings);
        menu.settings_noPedalsSwitchImg = pedals.GetComponent<Image>();
        // Each switch knob sits 25 right of its switch's centre.
        menu.settings_noPedalsSwitch = Kit.UI("PedalsKnob", pedals.transform, 25);
        texts.showPedalsOnText = Kit.Text("PedalsOn", pedals.transform);
        texts.showPedalsOffText = Kit.Text("PedalsOff", pedals.transform);
        Button notifications = Kit.Button("NotificationSwitch", settings, menu.SettingsNotificationSwitchPressed);
        texts.notificationsText = Kit.Text("NotificationsLabel", settings);
        menu.settings_notificationSwitchImg = notifications.GetComponent<Image>();
        menu.settings_notificationSwitch = Kit.UI("NotificationKnob", notifications.transform, 25);
        texts.notificationOnText = Kit.Text("NotificationsOn", notifications.transform);
        texts.notificationOffText = Kit.Text("NotificationsOff", notifications.transform);
        // Both switch backgrounds start in the on colour.
        menu.settings_noPedalsSwitchImg.color = menu.settings_notificationSwitchImg.color = menu.settings_switchOnColor;
        menu.settings_gameNameText = Kit.Text("GameName", settings);
        menu.settings_versionText = Kit.Text("Version", settings);
        texts.exitButtonText = Kit.Text("ExitLabel", Kit.Button("ExitButton", settings, menu.ShowQuitWindow).transform);
        Kit.Button("SettingsCloseButton", settings, menu.CloseActualWindow);

        // Daily reward window and its manager, with the card prefab it instantiates.
        RectTransform reward = menu.reward_window = Kit.UI("RewardWindow", canvas, 0, -1250, false);
        // The reward window starts inactive 1250 below centre, with its header 400 above the
        // window's centre.
        menu.reward_headerBg = Kit.UI("RewardHeader", reward, 0, 400);
        texts.dailyBonusText = Kit.Text("DailyBonusText", menu.reward_headerBg);
        // The curve rises past 1 to 1.1 at 0.7 and settles at 1 by the end.
        menu.reward_uiObjAnimCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.7f, 1.1f), new Keyframe(1, 1));
        // RewardManager lives on its own root object and gets a back-reference to the menu
        // controller.
        var rewards = menu.rewardManager = Kit.Add<RewardManager>("Rewards", null);
        rewards.menuUIController = menu;
        rewards.rewardsHolder = Kit.UI("RewardsHolder", reward).gameObject;
        rewards.collectButton = Kit.Button("CollectButton", reward, rewards.CollectReward);
        texts.collectButtonText = Kit.Text("CollectLabel", rewards.collectButton.transform);
        Kit.Button("RewardCloseButton", reward, menu.CloseActualWindow);
        rewards.unlockedRewardBgSprite = Kit.Sprite("UnlockedRewardBg");
        rewards.rewardBgSprite = Kit.Sprite("RewardBg");
        rewards.rewardCoinSprites = new Sprite[7];
        // Seven coin sprites, RewardCoins1 to RewardCoins7.
        for (int i = 0; i < 7; i++)
            rewards.rewardCoinSprites[i] = Kit.Sprite("RewardCoins" + (i + 1));
        // The card has no parent and is flagged as an asset. It is the object handed to
        // RewardManager as rewardUIObjectPrefab, and it starts turned 90 degrees about Y, edge-on.
        var card = Kit.UI<RewardUIObject>("RewardCard", null);
        card.gameObject.isAsset = true;
        card.transform.localRotation = Quaternion.Euler(0, 90, 0);
        card.bgImage = card.gameObject.AddComponent<Image>();
        card.dayText = Kit.Text("Day", card.transform);
        card.prizeText = Kit.Text("Prize", card.transform);
        card.coinsImage = Kit.UI<Image>("RewardCoins", card.transform);
        card.collectedMark = Kit.Hidden("Collected", card.transform).gameObject;
        rewards.rewardUIObjectPrefab = card.gameObject;

        // Quit prompt.
        RectTransform quit = menu.quit_window = Kit.UI("QuitWindow", canvas, 0, 1250, false);
        // The quit window starts inactive 1250 above centre, like settings.
        texts.quitWindowHeaderText = Kit.Text("QuitHeader", quit);
        texts.quitWindowInfoText = Kit.Text("QuitInfo", quit);
        texts.yesButtonText = Kit.Text("YesLabel", Kit.Button("QuitYesButton", quit, menu.ExitGame).transform);
        texts.noButtonText = Kit.Text("NoLabel", Kit.Button("QuitNoButton", quit, menu.CloseActualWindow).transform);

        menu.menuFadeImg = Kit.Hidden("MenuFader", canvas);
        menu.quit_fader = Kit.Hidden("QuitFader", canvas);
        // Opaque black and inactive. Host refuses clicks while an active object named Transition
        // exists, so showing this image blocks every button.
        menu.menuTransitionImg = Kit.Hidden("Transition", canvas);
        menu.menuTransitionImg.color = new Color(0, 0, 0, 1);

        menu.updateLevelOnSprite = Kit.Sprite("LevelOn");
        menu.updateLevelOffSprite = Kit.Sprite("LevelOff");
        menu.engineIconSprite = Kit.Sprite("EngineIcon");
        menu.turboIconSprite = Kit.Sprite("TurboIcon");
        menu.gripIconSprite = Kit.Sprite("GripIcon");
        menu.fuelIconSprite = Kit.Sprite("FuelIcon");
        menu.suspensionIconSprite = Kit.Sprite("SuspensionIcon");
    }

    /// <summary>The level map: three pages of five level buttons over five backgrounds and foregrounds.</summary>
    static MapController Map(Transform canvas, MenuMusicController music, MenuController menu)
    {
        // The map starts inactive. Its scroll snap is 1920 by 1080, with one page per five levels.
        var map = Kit.UI<MapController>("Map", canvas, 0, 0, false);
        map.menuMusicController = music;
        map.collectedStarSprite = Kit.Sprite("CollectedStar");
        map.backgroundImages = new Image[5];
        map.foregroundImage = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            map.backgroundImages[i] = Kit.UI<Image>("MapBackground" + (i + 1), map.transform);
            map.foregroundImage[i] = Kit.UI<Image>("MapForeground" + (i + 1), map.transform);
        }
        map.roadImages = new Image[0];
        map.mapScrollSnap = Snap("MapSnap", map.transform, 1920, 1080);
        map.mapScrollSnap.OnSelectionChangeStartEvent.AddListener(map.ScrollStarted);
        // The end event passes a page number that ScrollEnded does not take, so the lambda drops
        // it.
        map.mapScrollSnap.OnSelectionChangeEndEvent.AddListener(page => map.ScrollEnded());
        map.scrollContentContainer = map.mapScrollSnap.content;
        map.levelUIObjects = new LevelUIObject[15];
        Sprite locked = Kit.Sprite("LockedLevel");
        for (int i = 0; i < 15; i++)
        {
            string n = "Level" + (i + 1);
            // A new page starts every fifth level, at x 0, 1920 and 3840. Other levels reuse the
            // previous button's parent, so Level7 (i 6) joins MapPage2, which was made at i 5.
            Transform page = i % 5 == 0 ? Kit.UI("MapPage" + (i / 5 + 1), map.scrollContentContainer, i / 5 * 1920) : map.levelUIObjects[i - 1].transform.parent;
            // Buttons alternate between y 0 and 100.
            var level = map.levelUIObjects[i] = Kit.UI<LevelUIObject>(n + "Button", page, 0, (i % 2) * 100);
            level.button = level.gameObject.AddComponent<Button>();
            level.button.onClick.AddListener(level.OnClick);
            level.buttonImage = level.gameObject.AddComponent<Image>();
            level.lockedButtonSprite = locked;
            level.levelNumberText = Kit.Text(n + "Number", level.transform);
            level.stars = new Image[3];
            for (int s = 0; s < 3; s++)
                level.stars[s] = Kit.UI<Image>(n + "Star" + (s + 1), level.transform, (s - 1) * 30, -50);
            level.shineImage = Kit.Hidden(n + "Shine", level.transform).gameObject;
            level.lockGameObject = Kit.Hidden(n + "Lock", level.transform).gameObject;
        }
        map.starsCountText = Kit.Text("MapStars", map.transform);
        Kit.Button("MapBackButton", map.transform, menu.MapButtonPressed);
        return map;
    }

    /// <summary>
    /// Builds a scroll snap of the given size with a child content RectTransform. The car pages and
    /// the map pages are parented to that content.
    /// </summary>
    static HorizontalScrollSnap Snap(string name, Transform parent, float width, float height)
    {
        var snap = Kit.UI<HorizontalScrollSnap>(name, parent);
        snap.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        snap.content = Kit.UI(name + "Content", snap.transform);
        snap.content.pivot = Vector2.zero;
        return snap;
    }
}
