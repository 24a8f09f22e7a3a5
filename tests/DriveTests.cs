/*
 * Plays a level through the host that GameTest starts fresh for each test. Each test enters a
 * level with Drive, sets the car's position, rigidbody velocities, fuel or turbo directly, and
 * steps the game with press, release and wait commands. It then reads controller fields, UI state
 * or the "show" dump. Within a test, order matters: a value set before a wait is what the
 * following frames act on, so each assertion reflects every step before it.
 */
using UnityEngine;
using Xunit;

/// <summary>Driving a level: start, pedals and fuel, pickups, flips and airtime, camera zoom.</summary>
public class DriveTests : GameTest
{
    /// <summary>
    /// Both indexes default to 0, the first level (scene Level1) and the first car; the car
    /// controller is reached through the LevelController that ToLevel returns.
    /// </summary>
    static CarController Drive(int level = 0, int car = 0) => ToLevel(level, car).carController;

    static LevelUIController UI(CarController c) => c.levelController.levelUIController;

    /// <summary>Puts the car upright at height y: 1 stands it on the ground, higher lifts its wheels off it.</summary>
    static void Lift(CarController c, float y)
    {
        // Resetting rotation to identity puts a flipped or tilted car back upright before it is
        // moved, so flip and airtime tests start level.
        c.transform.rotation = Quaternion.identity;
        // Only the height changes: x is kept, and the two-argument Vector3 constructor sets z to
        // 0.
        c.transform.position = new Vector3(c.transform.position.x, y);
    }

    static float Size() => Get<Camera>("MainCamera").orthographicSize;

    [Fact]
    public void ALevelStartsWithTheUpgradedCarFollowedByTheCameraAndItsDashboard()
    {
        // Two calls raise car 0's first upgrade by two levels before the level is entered, so the
        // start below is checked on an upgraded car.
        GameData.IncreaseCarUpdateLevel(0, 0);
        GameData.IncreaseCarUpdateLevel(0, 0);
        CarController c = Drive();
        // The dump lists the scene, then each dashboard element with its reading, in a fixed
        // order; these are the readings before any input.
        Assert.Equal("scene: Level1\nFuelHand: angle -90.0\nSpeedHand: angle 90.0\nTurboHand: angle 90.0\nDistanceBar: fill 0.00\nCoinText: 0\n", Run("show"));
        Assert.Equal("COINS", UI(c).levelTextController.lostWindowCoinsText.text);
        Assert.True(UI(c).levelMusicController.backgroundMusic.isPlaying);
        Assert.False(Active("LevelTransition") || UI(c).levelTransitionImg.color.a > 0f);
        // The car is placed at x 50 and given speed and a fast-spinning front wheel, so that
        // holding the gas for one second settles the engine pitch at a known value.
        c.transform.position = new Vector3(50f, 1f);
        c.carsRigidbody_RB2D.velocity = new Vector2(14f, 0f);
        c.wheelRigidbodies[0].angularVelocity = -1800f;
        Run("press GasPedal", "wait 1");
        Assert.Equal(1.65f, c.engineSound.pitch, 3);
        Vector3 d = Get<Transform>("MainCamera").position - c.transform.position;
        // The camera trails slightly behind in x, within 0.3 units, and sits 1 unit above the car
        // and 10 units back in z.
        Assert.InRange(d.x, -0.3f, 0f);
        Assert.Equal(new Vector2(1f, -10f), new Vector2(d.y, d.z));
        Assert.Equal(5f, Size());
    }

    [Fact]
    public void GasDrivesBrakeReversesAndFuelDrainsFasterDrivingThanCoasting()
    {
        CarController c = Drive();
        // Two seconds with no pedal leave fuel untouched at 100, so fuel drains only once the car
        // is driven.
        Run("wait 2");
        Assert.Equal(100f, c.fuelAmount);
        Run("press GasPedal", "wait 1");
        Assert.True(c.wheelJoints[1].useMotor);
        Assert.InRange(c.wheelJoints[1].motor.motorSpeed, -1400f, -1000f);
        // With precision 0 both values are rounded to whole numbers, so any fuel from 94.5 up to
        // 95.5 passes. One second of gas costs about 5, and the coasting second after it costs
        // about 1 more.
        Assert.Equal(95f, c.fuelAmount, 0);
        Run("release GasPedal", "wait 1");
        Assert.False(c.wheelJoints[1].useMotor);
        Assert.Equal(94f, c.fuelAmount, 0);
        Run("press BrakePedal", "wait 3");
        // Braking runs the motor at a positive speed, the opposite sign to the gas, which moves
        // the car in reverse.
        Assert.InRange(c.wheelJoints[1].motor.motorSpeed, 300f, 700f);
        // Jumping the car to x 500 at speed 7 gives the dashboard readings below: the distance bar
        // half full and the speed hand at 60 degrees.
        c.transform.position = new Vector3(500f, 1f);
        c.carsRigidbody_RB2D.velocity = new Vector2(7f, 0f);
        Run("wait 0.1");
        Assert.Contains("FuelHand: angle -50.9\nSpeedHand: angle 60.0\nTurboHand: angle 90.0\nDistanceBar: fill 0.50\n", Run("show"));
    }

    [Fact]
    public void RunningOutOfFuelSaysSoThenTheLostScreenCountsAndPaysTheCoins()
    {
        // The constructor already started the game in English, so the host is started again after
        // switching to German for the texts below.
        SetLanguage("de-DE");
        Host.Start();
        CarController c = Drive(4);
        CoinsManager.levelCoins = 120;
        CoinsManager.AddCoinToTrickBonus(CoinsManager.flipBonus);
        c.fuelAmount = 0.05f;
        // The 0.05 of fuel runs out within the 1.3 seconds of gas. Releasing and pressing the gas
        // again then checks that the pedal no longer drives the front wheel.
        Run("press GasPedal", "wait 1.3", "release GasPedal", "press GasPedal");
        Assert.Contains("TrickText1: KEIN KRAFTSTOFF MEHR\n", Run("show"));
        Assert.False(Active("LostWindow"));
        Run("wait 3");
        // Level index 4 shows as LEVEL 5. The flip bonus shows as 50, so the total is 120 + 50 =
        // 170, and that total is also paid into playerCoins.
        Assert.Contains("LostLevelText: LEVEL 5\nLostCoinsLabel: MÜNZEN\nLostCoinsValue: 120\nLostTrickBonusLabel: TRICKBONUS\nLostTrickBonusValue: 50\nLostTotalLabel: GESAMT\nLostTotalValue: 170\n", Run("show"));
        Assert.Equal(170, CoinsManager.playerCoins);
        Assert.False(c.wheelJoints[0].useMotor);
    }

    [Fact]
    public void PickupsTopUpFuelFillTurboLightAStarAndCountCoins()
    {
        CarController c = Drive();
        LevelUIController ui = UI(c);
        Run("press GasPedal", "wait 1");
        // Adding 500 fuel to a tank that has been driven for a second still leaves it at 100, so
        // top-ups stop at the full amount.
        c.AddFuel(500f);
        Assert.Equal(100f, c.fuelAmount);
        c.AddTurbo(500f);
        Run("wait 1");
        // One second after the turbo is filled it reads 80. While it runs, the front-wheel motor
        // is off and fuel stays at 100.
        Assert.Equal(80f, c.turboAmount, 0);
        Assert.False(c.wheelJoints[0].useMotor);
        Assert.True(c.turboParticleSystems.isPlaying);
        Assert.True(LeanTween.isTweening(ui.turboIndicator));
        Assert.Equal(100f, c.fuelAmount);
        Assert.Contains("TurboHand: angle -54.0\n", Run("show"));
        Run("wait 5");
        // After the turbo ends, the car is moving at about 20, its particles and the indicator
        // tween have stopped, and fuel drains again.
        Assert.Equal(20f, c.carsRigidbody_RB2D.velocity.x, 0);
        Assert.False(c.turboParticleSystems.isPlaying);
        Assert.False(LeanTween.isTweening(ui.turboIndicator));
        Assert.True(c.fuelAmount < 100f);
        // nextStarID must be set before AddCollectedStar. Index 2 lights the third star
        // (ShiningStar3) and is saved as the third entry for level 0.
        c.levelController.nextStarID = 2;
        c.levelController.AddCollectedStar();
        ui.AnimateDistanceBarStar(2);
        CoinsManager.levelCoins += 30;
        ui.UpdateCoinText();
        Run("wait 0.5");
        Assert.True(Active("ShiningStar3") && !Active("DefaultStar3"));
        Assert.Contains("CoinText: 30\n", Run("show"));
        Assert.Equal(new[] { false, false, true }, GameData.GetCollectedStars(0));
    }

    [Fact]
    public void FlipsInTheAirAndLongAirtimeShowTricksAndAddBonuses()
    {
        CarController c = Drive();
        // At height 5 the wheels stay off the ground. Gas spins the car one way for a backflip,
        // and the brake spins it the other way for a frontflip.
        Lift(c, 5f);
        Run("press GasPedal", "wait 2.05", "release GasPedal");
        Assert.Contains("TrickText1: BACKFLIP\n", Run("show"));
        Run("press BrakePedal", "wait 2.4", "release BrakePedal");
        Assert.Contains("TrickText1: FRONTFLIP\n", Run("show"));
        Lift(c, 1f);
        Run("wait 0.1");
        // The car was airborne for about 4.5 seconds (2.05 + 2.4 plus the dump), which shows as
        // AIR TIME 4s.
        Assert.Contains("TrickText2: AIR TIME 4s\n", Run("show"));
        // Two flips and one airtime give 2 × flipBonus + airTimeBonus.
        Assert.Equal(2 * CoinsManager.flipBonus + CoinsManager.airTimeBonus, CoinsManager.levelTrickBonusCoins);
    }

    [Fact]
    public void TheCameraZoomsOutAboveNinetyPercentOfMaxSpeedAndBackInBelow()
    {
        CarController c = Drive();
        // A speed of 13 is above the zoom threshold and a speed of 12 below it. The size moves
        // from 5 to about 6 at half a second and reaches 7 after a second.
        c.carsRigidbody_RB2D.velocity = new Vector2(13f, 0f);
        Run("wait 0.5");
        Assert.Equal(6f, Size(), 1);
        Run("wait 0.5");
        Assert.Equal(7f, Size());
        c.carsRigidbody_RB2D.velocity = new Vector2(12f, 0f);
        Run("wait 1");
        Assert.Equal(5f, Size());
    }

    [Fact]
    public void ACarDrivingOnlyItsRearWheelSeedsDrivesAndSwitchesOffThatMotor()
    {
        // Car index 1 drives only wheelJoints[1], the rear wheel. The motor speed is seeded from
        // that wheel's current angular velocity, as the ranges around -900 and 400 show.
        CarController c = Drive(0, 1);
        Rigidbody2D rear = c.wheelRigidbodies[1];
        rear.angularVelocity = -900f;
        Run("press GasPedal", "wait 0.1");
        Assert.InRange(c.wheelJoints[1].motor.motorSpeed, -1100f, -900f);
        rear.angularVelocity = 400f;
        Run("release GasPedal", "press BrakePedal", "wait 0.1");
        Assert.InRange(c.wheelJoints[1].motor.motorSpeed, 400f, 500f);
        // Starting the turbo turns that rear motor off.
        c.AddTurbo(10f);
        Assert.False(c.wheelJoints[1].useMotor);
    }

    [Fact]
    public void LowFuelWarnsOnceAndATopUpAboveTheWarningLevelStopsIt()
    {
        CarController c = Drive();
        LevelUIController ui = UI(c);
        AudioSource sound = ui.levelMusicController.lowFuelSound;
        // 15.1 drops below the warning level within 0.1 seconds of gas. The sound plays once:
        // after it is stopped by hand, it does not start again while fuel stays low.
        c.fuelAmount = 15.1f;
        Run("press GasPedal", "wait 0.1");
        Assert.True(sound.isPlaying && LeanTween.isTweening(ui.fuelIndicator));
        sound.Stop();
        Run("wait 0.5");
        Assert.False(sound.isPlaying);
        // One unit of fuel keeps the level under the warning, so the indicator keeps pulsing. Ten
        // units lift it above, which stops the tween and restores the indicator's scale to one.
        c.AddFuel(1f);
        Run("wait 0.5");
        Assert.True(LeanTween.isTweening(ui.fuelIndicator));
        c.AddFuel(10f);
        Run("wait 0.5");
        Assert.False(LeanTween.isTweening(ui.fuelIndicator));
        Assert.Equal(Vector3.one, ui.fuelIndicator.transform.localScale);
    }

    [Fact]
    public void DustFlowsOnlyFromAWheelSpinningFastOverGroundNotOverRocks()
    {
        CarController c = Drive();
        // At -200 the wheel spins too slowly for dust. At -900, with the car at x 310.5, the front
        // wheel emits 9 to 10 particles per second, the rear wheel emits none, and a lifted car
        // emits none.
        c.wheelRigidbodies[0].angularVelocity = -200f;
        Run("wait 0.1");
        Assert.Equal(0f, c.wheelParticleSystems[0].emission.rateOverTime.constant);
        c.wheelRigidbodies[0].angularVelocity = -900f;
        c.transform.position = new Vector3(310.5f, 1f);
        Run("wait 0.1");
        Assert.InRange(c.wheelParticleSystems[0].emission.rateOverTime.constant, 9f, 10f);
        Assert.Equal(0f, c.wheelParticleSystems[1].emission.rateOverTime.constant);
        Lift(c, 5f);
        Run("wait 0.1");
        Assert.Equal(0f, c.wheelParticleSystems[0].emission.rateOverTime.constant);
    }

    [Fact]
    public void AirtimeCountsWholeSecondsAndAtMostThreeTextsShow()
    {
        CarController c = Drive();
        Lift(c, 5f);
        // 0.9 seconds in the air is under a whole second, so landing shows no trick text.
        Run("wait 0.9");
        Lift(c, 1f);
        Run("wait 0.5");
        Assert.False(Active("TrickText1"));
        Lift(c, 5f);
        Run("wait 1.6");
        Lift(c, 1f);
        // Three more texts are requested after the AIR TIME 1s text. Only three text slots show,
        // so T3 is left out, and the bonus counts only the one airtime.
        for (int i = 1; i <= 3; i++)
        {
            Run("wait 0.1");
            UI(c).ShowText("T" + i, 1.5f);
        }
        Run("wait 0.1");
        Assert.Contains("TrickText1: AIR TIME 1s\nTrickText2: T1\nTrickText3: T2\n", Run("show"));
        Assert.Equal(CoinsManager.airTimeBonus, CoinsManager.levelTrickBonusCoins);
    }
}
