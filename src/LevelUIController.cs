/*
 * Drives the in-level HUD and overlay screens. Start caches the LevelController found by tag and
 * works out the gauge sweep rates. LateUpdate then moves the distance bar and dashboard hands from
 * the car's state each frame. Button handlers pause the game by setting Time.timeScale to 0 and
 * pausing or cancelling LeanTween, and they resume it the same way. The fader and transition
 * tweens use estimated time so they still animate while the game is paused. The result and
 * game-lost screens slide in over the fader, then count the coin totals up in a timed sequence
 * read from the static CoinsManager counters.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using UnityEngine.SceneManagement;

public class LevelUIController : MonoBehaviour
{
    [Space(15)]
    [Header("Level Text Controller")]
    [Space(5)]
    public LevelTextController levelTextController;

    [Space(15)]
    [Header("Level Music Controller")]
    [Space(5)]
    public LevelMusicController levelMusicController;

    [Space(15)]
    [Header("Pedals")]
    [Space(5)]
    public GameObject gasPedal;
    public Image gasPedalImg;
    public GameObject brakePedal;
    public Image brakePedalImg;

    [Space(15)]
    [Header("Fader")]
    [Space(5)]
    public Image faderImg;
    public Image levelTransitionImg;

    [Space(15)]
    [Header("Game Lost Screen")]
    [Space(5)]
    public RectTransform gameLost_window;
    public TextMeshProUGUI gameLost_coinsValueText;
    public TextMeshProUGUI gameLost_trickBonusValueText;
    public TextMeshProUGUI gameLost_totalCoinsValueText;
    public TextMeshProUGUI gameLost_levelText;
    public GameObject gameLost_garageBtnIcon;

    [Space(15)]
    [Header("Result Screen")]
    [Space(5)]
    public RectTransform resultScreen_window;
    public Image[] resultScreen_starImgs;
    public TextMeshProUGUI resultScreen_coinsValueText;
    public TextMeshProUGUI resultScreen_trickBonusValueText;
    public TextMeshProUGUI resultScreen_totalCoinsValueText;
    public TextMeshProUGUI resultScreen_levelText;
    public Sprite resultScreen_collectedStarSprite;
    public Sprite resultScreen_defaultStarSprite;
    public Button resultScreen_nextButton;
    public GameObject resultScreen_garageBtnIcon;

    [Space(15)]
    [Header("Pause Window")]
    [Space(5)]
    public RectTransform pause_window;
    public GameObject pause_soundOffIcon;
    public GameObject pause_musicOffIcon;

    [Space(15)]
    [Header("Coin Text")]
    [Space(5)]
    public TextMeshProUGUI coinText;

    [Space(15)]
    [Header("Distance Bar")]
    [Space(5)]
    public Image distanceBar;
    /// <summary>
    /// Each star image index must be a valid index into starPickups.
    /// </summary>
    public RectTransform[] starImageParents; // has to be the same size as starPickups!
    public GameObject[] shiningStarGameObjects;
    public GameObject[] defaultStarGameObjects;
    public Transform[] starPickups;
    public Transform mapStart;
    public Transform mapFinish;

    [Space(15)]
    [Header("Dashboard")]

    [Space(5)]
    public Transform fuelHand;
    public Transform speedHand;
    public Transform turboHand;
    public GameObject fuelIndicator;
    public GameObject turboIndicator;
    [Space(5)]
    public float[] fuelHandLeftRightAngle;
    public float[] speedHandLeftRightAngle;
    public float[] turboHandLeftRightAngle;

    [Space(15)]
    [Header("Trick Texts")]
    [Space(5)]
    public TextMeshProUGUI trickText1;
    public TextMeshProUGUI trickText2;
    public TextMeshProUGUI trickText3;
    /// <summary>
    /// X distance from mapStart to mapFinish. LateUpdate divides the car's offset by it to fill the
    /// distance bar.
    /// </summary>
    float mapLength;

    /// <summary>
    /// Total sweep of each hand in degrees, the sum of the absolute values of its two limit angles.
    /// </summary>
    float fuelHandAngle;
    float speedHandAngle;
    float turboHandAngle;

    /// <summary>
    /// Degrees the hand turns per unit of the gauged amount. Example: limits 120 and -120 give a
    /// 240 sweep, and a maxFuel of 100 gives 2.4 degrees per unit of fuel.
    /// </summary>
    float fuelAngleUnit;
    float speedAngleUnit;
    float turboAngleUnit;

    LevelController levelController; 

    /// <summary>
    /// Each window's anchored position is saved just before it slides in. PauseWindowOut slides the
    /// pause window back to its saved position.
    /// </summary>
    Vector2 gameLostWindowOutPos;
    Vector2 resultWindowOutPos;
    Vector2 pauseWindowOutPos;

    void Start()
    {
        levelTextController.LoadTexts();

        // Every later call that reaches the car goes through this reference, so it must be set
        // before any gauge or pedal method runs.
        levelController = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();

        distanceBar.fillAmount = 0f;
        mapLength = mapFinish.position.x - mapStart.position.x;

        if (!GameData.IsPedalsEnabled())
        {
            brakePedal.SetActive(false);
            gasPedal.SetActive(false);
        }

        InitSettingsWindow();

        fuelHandAngle = Mathf.Abs(fuelHandLeftRightAngle[0]) + Mathf.Abs(fuelHandLeftRightAngle[1]);
        speedHandAngle = Mathf.Abs(speedHandLeftRightAngle[0]) + Mathf.Abs(speedHandLeftRightAngle[1]);
        turboHandAngle = Mathf.Abs(turboHandLeftRightAngle[0]) + Mathf.Abs(turboHandLeftRightAngle[1]);

        fuelAngleUnit = fuelHandAngle / levelController.carController.maxFuel;
        // The speed gauge reaches its full sweep at a velocity magnitude of three times maxSpeed,
        // not at maxSpeed itself.
        speedAngleUnit = speedHandAngle / (levelController.carController.maxSpeed * 3);
        turboAngleUnit = turboHandAngle / levelController.carController.maxTurbo;

        // Only the turbo and speed hands are placed here. LateUpdate sets the fuel hand every
        // frame, but it moves the turbo hand only while isEnoughTurbo is true.
        turboHand.rotation = Quaternion.Euler(0, 0, turboHandLeftRightAngle[0]);
        speedHand.rotation = Quaternion.Euler(0, 0, speedHandLeftRightAngle[0]);

        LeanTween.cancelAll(); // in case the player opened the menu while the game was loading
        Time.timeScale = 1;

        // The static counters are cleared so the coin text and end screens count only this level's
        // coins.
        CoinsManager.levelCoins = 0;
        CoinsManager.levelTrickBonusCoins = 0;

        CircleTransitionOut(0.6f, 0.2f);

        levelMusicController.InitMusic();
    }

    void LateUpdate()
    {
        // PauseButtonPressed repeats this window check and also refuses to pause once the level is
        // lost or finished.
        if (Input.GetKey(KeyCode.Escape))
            if (!pause_window.gameObject.activeInHierarchy)
                PauseButtonPressed();

        // Example: mapStart at x 0, mapFinish at x 200 and the car at x 50 give a fill of 0.25.
        // The clamp keeps a car behind the start at 0 and a car past the finish at 1.
        var carPos = levelController.carController.transform.position.x - mapStart.position.x;
        float carPosFraction = carPos / mapLength;
        float mapRange = Mathf.Clamp01(carPosFraction);
        distanceBar.fillAmount = mapRange; // for distance bar

        // The hand angle starts at the empty angle and moves by one unit of angle for each unit of
        // fuel. The clamp keeps it between the two limits. Mathf.Clamp takes index 1 as its
        // minimum here, so index 1 must be the smaller angle.
        float fuelHandCurrAngle = Mathf.Clamp(fuelHandLeftRightAngle[0] - (fuelAngleUnit * levelController.carController.fuelAmount), fuelHandLeftRightAngle[1], fuelHandLeftRightAngle[0]);
        fuelHand.rotation = Quaternion.Euler(0, 0, fuelHandCurrAngle);

        float speedHandCurrAngle = Mathf.Clamp(speedHandLeftRightAngle[0] - (speedAngleUnit * levelController.carController.carsRigidbody_RB2D.velocity.magnitude), speedHandLeftRightAngle[1], speedHandLeftRightAngle[0]);
        speedHand.rotation = Quaternion.Euler(0, 0, speedHandCurrAngle);

        if (levelController.carController.isEnoughTurbo)
        {
            float turboHandCurrAngle = Mathf.Clamp(turboHandLeftRightAngle[0] - (turboAngleUnit * levelController.carController.turboAmount), turboHandLeftRightAngle[1], turboHandLeftRightAngle[0]);
            turboHand.rotation = Quaternion.Euler(0, 0, turboHandCurrAngle);
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Only a pause opens the window; the resume call, and the one at startup, pass false. A lost
        // or finished level already shows its own screen, so the pause window must not open on top
        // of it.
        if (!pause || LevelController.isGameLost || Finish.isFinished)
            return;

        // Unlike the pause button, this cancels the running tweens instead of pausing them, so
        // resumeAll in CloseActualWindow has nothing of theirs to resume.
        LeanTween.cancelAll();
        Time.timeScale = 0;

        PauseWindowInOnAppPause();
    }

    public void CloseActualWindow()
    {
        // The fader tweens on this object both when the pause window opens and when it closes, so
        // presses during either animation are ignored.
        if (LeanTween.isTweening(faderImg.gameObject))
            return;

        levelMusicController.PlayClickSound();

        // Time.timeScale and the paused tweens are restored only once the slide-out completes. The
        // slide uses estimated time, so it runs while timeScale is still 0.
        if (pause_window.gameObject.activeInHierarchy)
            PauseWindowOut(() =>
            {
                pause_window.gameObject.SetActive(false);
                LeanTween.resumeAll();
                Time.timeScale = 1f;
            });
    }

    public void MusicButtonPressed()
    {
        // The icon is set from the state before the toggle: if music was on, the "off" icon now
        // shows. This line must stay ahead of EnableMusic.
        pause_musicOffIcon.SetActive(GameData.IsMusicEnabled());
        GameData.EnableMusic(!GameData.IsMusicEnabled());
        levelMusicController.PlayClickSound();

        if (GameData.IsMusicEnabled())
            levelMusicController.PlayBackgroundMusic();
        else
            levelMusicController.StopBackgroundMusic();
    }

    public void SoundsButtonPressed()
    {
        levelMusicController.PlayClickSound();

        // The same read-before-toggle order as for music. Engine sound is started or stopped to
        // match the new setting.
        pause_soundOffIcon.SetActive(GameData.IsSoundsEnabled());
        GameData.EnableSounds(!GameData.IsSoundsEnabled());

        if (GameData.IsSoundsEnabled())
            levelController.carController.PlayEngineSound();
        else
            levelController.carController.StopEngineSound();
    }

    public void RestartButtonPressed()
    {
        levelMusicController.PlayClickSound();
        // The transition uses estimated time, so the restart also fades correctly from a paused
        // game with timeScale 0.
        LeanTween.cancelAll();
        CircleTransitionIn(0.45f, 0, () => ResetLevel());
    }

    void ResetLevel()
    {
        levelMusicController.PlayClickSound();
        // Reloads the current scene by its build index, which starts the level over from Start.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void GarageButtonPressed()
    {
        levelMusicController.PlayClickSound();
        LeanTween.cancelAll();
        CircleTransitionIn(0.45f, 0, () => BackToGarage());
    }

    void BackToGarage()
    {
        // The saved level moves forward only when leaving from the result screen, and it is capped
        // at 14. Example: level 3 becomes 4, and 14 stays 14.
        if (resultScreen_window.gameObject.activeInHierarchy && GameData.GetActualLevel() < 14)
            GameData.SetActualLevel(GameData.GetActualLevel() + 1);
        levelMusicController.PlayClickSound();
        SceneController.LoadScene("mainMenu", SceneController.LoadingScene.GameToMenu);
    }

    public void NextButtonPressed()
    {
        levelMusicController.PlayClickSound();
        LeanTween.cancelAll();
        CircleTransitionIn(0.45f, 0, () => LoadNextLevel());
    }

    public void PauseButtonPressed()
    {
        if (LevelController.isGameLost || Finish.isFinished || pause_window.gameObject.activeInHierarchy)
            return;

        levelMusicController.PlayClickSound();
        // Tweens are paused rather than cancelled so CloseActualWindow can resume them with
        // resumeAll.
        LeanTween.pauseAll();
        Time.timeScale = 0f;

        PauseWindowIn();
    }

    public void ExitButtonPressed()
    {
        levelMusicController.PlayClickSound();
        Application.Quit();
    }

    public void CallResultScreen()
    {
        ResultScreenIn();
    }

    public void CallGameLostScreen()
    {
        GameLostScreenIn();
    }

    public void UpdateCoinText()
    {
        coinText.text = CoinsManager.levelCoins.ToString();
    }

    public void GasPedalDown()
    {
        levelController.carController.GasDown();
        // A pressed pedal is drawn grey at 95% scale. GasPedalUp restores the white colour and
        // full scale.
        gasPedalImg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        gasPedal.transform.localScale = Vector3.one * 0.95f;
    }

    public void GasPedalUp()
    {
        levelController.carController.GasUp();
        gasPedalImg.color = new Color(1f, 1f, 1f, 1f);
        gasPedal.transform.localScale = Vector3.one;
    }

    public void BrakePedalDown()
    {
        levelController.carController.BrakeDown();
        brakePedalImg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        brakePedal.transform.localScale = Vector3.one * 0.95f;
    }

    public void BrakePedalUp()
    {
        levelController.carController.BrakeUp();
        brakePedalImg.color = new Color(1f, 1f, 1f, 1f);
        brakePedal.transform.localScale = Vector3.one;
    }

    void InitSettingsWindow()
    {
        pause_soundOffIcon.SetActive(!GameData.IsSoundsEnabled());
        pause_musicOffIcon.SetActive(!GameData.IsMusicEnabled());
    }

    void LoadNextLevel()
    {
        // The next index is passed straight to GameController. On the last level the result
        // screen's Next button is made non-interactive.
        GameController.PlayGame(GameData.GetActualLevel() + 1);
    }

    /// <summary>
    /// Cancels each count-up tween that is still running and writes that counter's final value at
    /// once. Counters already finished are left as they are.
    /// </summary>
    void SkipGameLostScreen()
    {
        if (LeanTween.isTweening(gameLost_coinsValueText.gameObject)) { 
            LeanTween.cancel(gameLost_coinsValueText.gameObject);
            gameLost_coinsValueText.text = CoinsManager.levelCoins.ToString();
        }
        if (LeanTween.isTweening(gameLost_trickBonusValueText.gameObject)) {
            LeanTween.cancel(gameLost_trickBonusValueText.gameObject);
            gameLost_trickBonusValueText.text = CoinsManager.levelTrickBonusCoins.ToString();
        }
        if (LeanTween.isTweening(gameLost_totalCoinsValueText.gameObject))
        {
            int totalLevelCoins = CoinsManager.levelTrickBonusCoins + CoinsManager.levelCoins;
            LeanTween.cancel(gameLost_totalCoinsValueText.gameObject);
            gameLost_totalCoinsValueText.text = totalLevelCoins.ToString();
        }
    }

    /// <summary>
    /// Snaps each star still animating to the scale ResultScreenIn gives it: 1.1 for a collected
    /// star and 0.95 otherwise. The stars are read from GameData by the image's index, so that
    /// array must be at least as long as resultScreen_starImgs.
    /// </summary>
    void SkipResultScreenAnimation()
    {
        bool[] currLevelStars = GameData.GetCollectedStars(GameData.GetActualLevel());

        for (int i = 0; i < resultScreen_starImgs.Length; i++)
        {
            if (currLevelStars[i] && LeanTween.isTweening(resultScreen_starImgs[i].gameObject))
            {
                LeanTween.cancel(resultScreen_starImgs[i].gameObject);
                resultScreen_starImgs[i].transform.localScale = Vector3.one * 1.1f;
            }
            else if (!currLevelStars[i] && LeanTween.isTweening(resultScreen_starImgs[i].gameObject))
            {
                LeanTween.cancel(resultScreen_starImgs[i].gameObject);
                resultScreen_starImgs[i].transform.localScale = Vector3.one * 0.95f;
            }
        }

        if (LeanTween.isTweening(resultScreen_coinsValueText.gameObject))
        {
            LeanTween.cancel(resultScreen_coinsValueText.gameObject);
            resultScreen_coinsValueText.text = CoinsManager.levelCoins.ToString();
        }
        if (LeanTween.isTweening(resultScreen_trickBonusValueText.gameObject))
        {
            LeanTween.cancel(resultScreen_trickBonusValueText.gameObject);
            resultScreen_trickBonusValueText.text = CoinsManager.levelTrickBonusCoins.ToString();
        }
        if (LeanTween.isTweening(resultScreen_totalCoinsValueText.gameObject))
        {
            int totalLevelCoins = CoinsManager.levelTrickBonusCoins + CoinsManager.levelCoins;
            LeanTween.cancel(resultScreen_totalCoinsValueText.gameObject);
            resultScreen_totalCoinsValueText.text = totalLevelCoins.ToString();
        }
    }

    public void ShowText(string text, float time)
    {
        // Uses the first of three text slots that is not showing. A slot becomes active when its
        // fade-in starts and inactive when its fade-out ends. If all three are busy, the text is
        // dropped.
        if (!trickText1.isActiveAndEnabled)
        {
            trickText1.text = text;
            TextAnimation(trickText1, time);
            return;
        }
        if (!trickText2.isActiveAndEnabled)
        {
            trickText2.text = text;
            TextAnimation(trickText2, time);
            return;
        }
        if (!trickText3.isActiveAndEnabled)
        {
            trickText3.text = text;
            TextAnimation(trickText3, time);
            return;
        }
    }

    void TextAnimation(TextMeshProUGUI textObj, float time)
    {
        Color textColor = textObj.color;
        textColor.a = 0f;

         // The fade-in runs over 0.3 s. The fade-out waits time + 0.3 s, so the text stays fully
         // opaque for `time` seconds. Example: time 1 gives full opacity at 0.3 s, a fade-out from
         // 1.3 s to 1.6 s, then deactivation. Both lambdas write through the same captured
         // textColor, so the RGB stays as it was.
         LeanTween.value(0f, 1f, 0.3f)
            .setOnStart(() =>
            {
                textObj.gameObject.SetActive(true);
            })
            .setOnUpdate((a) =>
            {
                textColor.a = a;
                textObj.color = textColor;
            });

        LeanTween.value(1f, 0f, 0.3f)
            .setOnUpdate((a) =>
            {
                textColor.a = a;
                textObj.color = textColor;
            })
            .setOnComplete(() =>
            {
                textObj.gameObject.SetActive(false);
            })
            .setDelay(time + 0.3f);
    }

    public void StartFuelIndicatorAnimation()
    {
        // setLoopClamp restarts the 0.5 s grow toward 1.4 from its start each cycle, until
        // StopFuelIndicatorAnimation cancels it.
        LeanTween.scale(fuelIndicator, Vector3.one * 1.4f, 0.5f).setLoopClamp();
    }

    public void StopFuelIndicatorAnimation()
    {
        // Cancelling every tween on the indicator stops the loop. A short tween then eases it back
        // to its normal scale.
        LeanTween.cancel(fuelIndicator);
        LeanTween.scale(fuelIndicator, Vector3.one, 0.15f);
    }

    public void StartTurboIndicatorAnimation()
    {
        LeanTween.scale(turboIndicator, Vector3.one * 1.4f, 0.5f).setLoopClamp();
    }

    public void StopTurboIndicatorAnimation()
    {
        LeanTween.cancel(turboIndicator);
        LeanTween.scale(turboIndicator, Vector3.one, 0.15f);
    }

    void GameLostScreenIn()
    {
        // The garage icon is only ever switched on here, never off.
        if (GameData.CanBuyCarOrUpgrade())
            gameLost_garageBtnIcon.SetActive(true);

        // The saved level index is zero-based, so it is shown plus one.
        gameLost_levelText.text = TextManager.levelText + " " + (GameData.GetActualLevel() + 1);

        gameLostWindowOutPos = gameLost_window.anchoredPosition;
        gameLost_window.gameObject.SetActive(true);

        const int BASE_COIN_TIME = 100;
        const float BASE_COIN_TIME_MULTIPLIER = 0.1f;
        const float MIN_COIN_TIME = 0.3f;
        const float MAX_COIN_TIME = 0.6f;
        const float COIN_TIME_MULTIPLIER_DELAY = 0.45f;

        FaderIn(0.35f, 0);
        LeanTween.move(gameLost_window, new Vector3(0, 0, 0), 0.35f).setEase(LeanTweenType.easeOutBack).setDelay(0.1f);

        // Both operands are integers, so the division truncates before the multiply. Example: 250
        // coins gives 2 × 0.1 = 0.2, which the clamp raises to 0.3. 450 coins gives 0.4, and 700
        // or more gives 0.6. Durations therefore come in 0.1 s steps from 0.3 to 0.6.
        float coinTime = CoinsManager.levelCoins / BASE_COIN_TIME * BASE_COIN_TIME_MULTIPLIER;
        if (coinTime < MIN_COIN_TIME)
            coinTime = MIN_COIN_TIME;
        if (coinTime > MAX_COIN_TIME)
            coinTime = MAX_COIN_TIME;

        float animDelay = COIN_TIME_MULTIPLIER_DELAY;

        LeanTween.value(gameLost_coinsValueText.gameObject, 0, CoinsManager.levelCoins, coinTime).setOnUpdate(
          (float value) => {
              gameLost_coinsValueText.text = ((int)value).ToString();
          }).setDelay(animDelay);

        float coinTimeTrickBonus = CoinsManager.levelTrickBonusCoins / BASE_COIN_TIME * BASE_COIN_TIME_MULTIPLIER;
        if (coinTimeTrickBonus < MIN_COIN_TIME)
            coinTimeTrickBonus = MIN_COIN_TIME;
        if (coinTimeTrickBonus > MAX_COIN_TIME)
            coinTimeTrickBonus = MAX_COIN_TIME;

        // The counters run one after another with a 0.1 s gap. Example: coins lasting 0.4 and a
        // trick bonus lasting 0.3 give coins 0.45–0.85, bonus 0.95–1.25, and the total from 1.35
        // for 0.35 s, the average of the two.
        animDelay += coinTime + 0.1f;

        LeanTween.value(gameLost_trickBonusValueText.gameObject, 0, CoinsManager.levelTrickBonusCoins, coinTimeTrickBonus).setOnUpdate(
          (float value) => {
              gameLost_trickBonusValueText.text = ((int)value).ToString();
          }).setDelay(animDelay);


        int totalLevelCoins = CoinsManager.levelTrickBonusCoins + CoinsManager.levelCoins;
        float TotalCoinTime = (coinTimeTrickBonus + coinTime) / 2f;
        animDelay += coinTimeTrickBonus + 0.1f;

        LeanTween.value(gameLost_totalCoinsValueText.gameObject, 0, totalLevelCoins, TotalCoinTime).setOnUpdate(
          (float value) => {
              gameLost_totalCoinsValueText.text = ((int)value).ToString();
          }).setDelay(animDelay);
    }

    void ResultScreenIn()
    {
        if (GameData.CanBuyCarOrUpgrade())
            resultScreen_garageBtnIcon.SetActive(true);

        resultScreen_levelText.text = TextManager.levelText + " " + (GameData.GetActualLevel() + 1);

        resultWindowOutPos = resultScreen_window.anchoredPosition;
        resultScreen_window.gameObject.SetActive(true);

        const int BASE_COIN_TIME = 100;
        const float BASE_COIN_TIME_MULTIPLIER = 0.1f;
        const float MIN_COIN_TIME = 0.3f;
        const float MAX_COIN_TIME = 0.6f;

        FaderIn(0.35f, 0);
        // The result window settles 80 units below centre, not at the centre as the game-lost
        // window does.
        LeanTween.move(resultScreen_window, new Vector3(0, -80, 0), 0.35f).setEase(LeanTweenType.easeOutBack).setDelay(0.1f);

        int starSoundToPlayIdx = 0;
        bool[] currentStars = levelController.collectedStars;
        int collectedStars = 0;
        // currentStars is indexed by star-image slot, so it needs at least as many entries as
        // there are images.
        for (int i = 0; i < resultScreen_starImgs.Length; i++)
        {
            if (currentStars[i])
            {
                resultScreen_starImgs[i].sprite = resultScreen_collectedStarSprite;
                // Collected stars pop in turn by collection count, at 0.4, 1.0 and 1.6 s.
                // Uncollected stars are timed by their slot index instead. Example: stars [false,
                // true, true] shrink slot 0 at 0.4, pop slot 1 at 0.4 and slot 2 at 1.0.
                LeanTween.scale(resultScreen_starImgs[i].gameObject, Vector2.one * 1.1f, 0.4f).setEase(LeanTweenType.easeOutBack).setDelay(0.4f + collectedStars * 0.6f);
                // The sound has the pop's delay. The index is counted inside the callback, so the
                // first star to fire plays Star1 whatever its slot.
                LeanTween.delayedCall(0.4f + collectedStars * 0.6f, () =>
                {
                    if (starSoundToPlayIdx == 0)
                        levelMusicController.PlaySound(LevelMusicController.LevelSounds.Star1);
                    else if (starSoundToPlayIdx == 1)
                        levelMusicController.PlaySound(LevelMusicController.LevelSounds.Star2);
                    else if (starSoundToPlayIdx == 2)
                        levelMusicController.PlaySound(LevelMusicController.LevelSounds.Star3);
                    starSoundToPlayIdx++;
                });
                collectedStars++;
            }
            else
            {
                resultScreen_starImgs[i].sprite = resultScreen_defaultStarSprite;
                LeanTween.scale(resultScreen_starImgs[i].gameObject, Vector2.one * 0.95f, 0.2f).setDelay(0.4f + i * 0.6f);
            }
        }

        // The index is zero-based, so Next is disabled when the level shown is the last one.
        if (GameData.GetActualLevel() + 1 == GameData.GetNumberOfLevels())
            resultScreen_nextButton.interactable = false;

        float coinTime = CoinsManager.levelCoins / BASE_COIN_TIME * BASE_COIN_TIME_MULTIPLIER;
        if (coinTime < MIN_COIN_TIME)
            coinTime = MIN_COIN_TIME;
        if (coinTime > MAX_COIN_TIME)
            coinTime = MAX_COIN_TIME;

        // The coin count starts at 0.4 plus 0.2 per star image, for example 1.0 with three images.
        // A later star pop can still be running when it starts.
        float animDelay = 0.4f + (resultScreen_starImgs.Length * 0.2f);

        LeanTween.value(resultScreen_coinsValueText.gameObject, 0, CoinsManager.levelCoins, coinTime).setOnUpdate(
          (float value) => {
              resultScreen_coinsValueText.text = ((int)value).ToString();
          }).setDelay(animDelay);

        float coinTimeTrickBonus = CoinsManager.levelTrickBonusCoins / BASE_COIN_TIME * BASE_COIN_TIME_MULTIPLIER;
        if (coinTimeTrickBonus < MIN_COIN_TIME)
            coinTimeTrickBonus = MIN_COIN_TIME;
        if (coinTimeTrickBonus > MAX_COIN_TIME)
            coinTimeTrickBonus = MAX_COIN_TIME;

        animDelay += coinTime + 0.1f;

        LeanTween.value(resultScreen_trickBonusValueText.gameObject, 0, CoinsManager.levelTrickBonusCoins, coinTimeTrickBonus).setOnUpdate(
          (float value) => {
              resultScreen_trickBonusValueText.text = ((int)value).ToString();
          }).setDelay(animDelay);


        int totalLevelCoins = CoinsManager.levelTrickBonusCoins + CoinsManager.levelCoins;
        float TotalCoinTime = (coinTimeTrickBonus + coinTime) / 2f;
        animDelay += coinTimeTrickBonus + 0.1f;

        LeanTween.value(resultScreen_totalCoinsValueText.gameObject, 0, totalLevelCoins, TotalCoinTime).setOnUpdate(
          (float value) => {
              resultScreen_totalCoinsValueText.text = ((int)value).ToString();
          }).setDelay(animDelay);
    }

    /// <summary>
    /// Fades the fader from transparent to 0.85 alpha over `time`, keeping its RGB. Estimated time
    /// lets it animate while timeScale is 0.
    /// </summary>
    void FaderIn(float time, float delay)
    {
        Color fadeColor = faderImg.color;
        fadeColor.a = 0f;
        faderImg.color = fadeColor;

        faderImg.gameObject.SetActive(true);

        LeanTween.value(faderImg.gameObject, 0f, 0.85f, time).setOnUpdate(
        (float a) => {
            fadeColor.a = a;
            faderImg.color = fadeColor;
        }).setDelay(delay).setUseEstimatedTime(true);
    }

    /// <summary>
    /// Starts at 0.85 alpha whatever the current value and hides the fader when the fade ends.
    /// CloseActualWindow watches this object's tween to block repeated presses.
    /// </summary>
    void FaderOut(float time, float delay)
    {
        Color fadeColor = faderImg.color;
        fadeColor.a = 0.85f;
        faderImg.color = fadeColor;
        LeanTween.value(faderImg.gameObject, 0.85f, 0f, time).setOnUpdate(
        (float a) => {
            fadeColor.a = a;
            faderImg.color = fadeColor;
        }).setOnComplete(() => {
            faderImg.gameObject.SetActive(false);
        }).setDelay(delay).setUseEstimatedTime(true);
    }

    void PauseWindowIn()
    {
        // The window's off-screen position is saved before it moves, so PauseWindowOut can send it
        // back there.
        pauseWindowOutPos = pause_window.anchoredPosition;
        pause_window.gameObject.SetActive(true);
        FaderIn(0.35f, 0);
        LeanTween.move(pause_window, Vector3.zero, 0.35f).setEase(LeanTweenType.easeOutBack).setDelay(0.1f).setUseEstimatedTime(true);
    }

    void PauseWindowInOnAppPause()
    {
        pauseWindowOutPos = pause_window.anchoredPosition;
        pause_window.gameObject.SetActive(true);
        // Snaps the window and fader straight to their open state with no tween, matching the
        // state PauseWindowIn reaches once its animation ends.
        pause_window.anchoredPosition = Vector2.zero;

        Color fadeColor = faderImg.color;
        fadeColor.a = 0.85f;
        faderImg.color = fadeColor;

        faderImg.gameObject.SetActive(true);
    }

    void PauseWindowOut(Action OnClose)
    {
        FaderOut(0.35f, 0.1f);

        // A zero saved position means the window was already centred when it was recorded. A fixed
        // off-screen point below is used instead, so the window still leaves the screen.
        if (pauseWindowOutPos.magnitude == 0)
            pauseWindowOutPos = new Vector2(0f, -1250f);

        LeanTween.move(pause_window, pauseWindowOutPos, 0.35f).setEase(LeanTweenType.easeOutSine).setOnComplete(OnClose).setUseEstimatedTime(true);
    }

    /// <summary>
    /// starID must be a valid index into both defaultStarGameObjects and shiningStarGameObjects.
    /// </summary>
    public void AnimateDistanceBarStar(int starID)
    {
        LeanTween.scale(defaultStarGameObjects[starID], Vector2.zero, 0.2f).setOnComplete(() =>
        {
            defaultStarGameObjects[starID].SetActive(false);
        });
        // The shining star starts at zero scale, stays hidden through the 0.2 s delay while the
        // default star shrinks, and is activated only as its own grow starts.
        shiningStarGameObjects[starID].transform.localScale = Vector3.zero;
        LeanTween.scale(shiningStarGameObjects[starID], Vector2.one, 0.2f)
            .setOnStart(() => shiningStarGameObjects[starID].SetActive(true))
            .setDelay(0.2f);
    }

    void CircleTransitionIn(float time, float delay, Action OnTweenEnd)
    {
        Color bgColor = levelTransitionImg.color;
        bgColor.a = 0f;
        levelTransitionImg.color = bgColor;

        levelTransitionImg.gameObject.SetActive(true);

        // OnTweenEnd runs only after the screen is fully covered. Restart, garage and next all use
        // this callback to change scene. Estimated time lets it run while paused.
        LeanTween.value(levelTransitionImg.gameObject, 0f, 1f, time).setOnUpdate(
        (float a) => {
            bgColor.a = a;
            levelTransitionImg.color = bgColor;
        }).setOnComplete(OnTweenEnd).setDelay(delay).setUseEstimatedTime(true);
    }

    /// <summary>
    /// Fades the overlay from opaque to clear, then deactivates it. This tween uses scaled time,
    /// which Start sets to 1 before calling here.
    /// </summary>
    void CircleTransitionOut(float time, float delay)
    {
        Color bgColor = levelTransitionImg.color;
        levelTransitionImg.gameObject.SetActive(true);

        LeanTween.value(levelTransitionImg.gameObject, 1f, 0f, time).setOnUpdate(
        (float a) => {
            bgColor.a = a;
            levelTransitionImg.color = bgColor;
        }).setOnComplete(() => {
            levelTransitionImg.gameObject.SetActive(false);
        }).setDelay(delay);
    }
}
