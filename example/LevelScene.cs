/*
 * Assembles in code the objects a level's scripts need: the level controller with its car prefabs,
 * the camera, a canvas with the dashboard, pedals and windows, and the track pieces along the x
 * axis. Every helper creates objects through Kit and writes references straight into the public
 * fields of the scripts it builds, as a scene file's saved references would. World positions
 * assume the ground top is y 0, and UI positions are anchored offsets in canvas units. Every level
 * name registered in Scenes uses this one layout.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds a level scene (Level1..Level15, one layout for all) as its scene file would hold it: the
/// level controller with the three car prefabs, the track from x 0 to the finish at x 1000 on
/// ground whose top is y 0, the camera, the dashboard and windows, two bridges and water.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// Layer numbers given to colliders. The ground, both swing-bridge halves and the suspension
    /// segments share GroundLayer, and only the rock patch uses RockLayer.
    /// </summary>
    const int GroundLayer = 8, RockLayer = 18;
    /// <summary>
    /// MapLength is the finish's x and the divisor for the distance bar's star slots. OffScreen is
    /// the anchored y at which the pause, lost and result windows start, inactive.
    /// </summary>
    const float MapLength = 1000f, OffScreen = -1250f;
    /// <summary>
    /// Track x of each star pickup. Its length also sizes the distance bar's slot arrays, while
    /// ResultWindow builds a fixed three stars.
    /// </summary>
    static readonly float[] starX = { 250f, 500f, 750f };

    /// <summary>
    /// Order matters past the first line. Canvas must run before Track, because Track writes the
    /// map ends and star pickups into the LevelUIController that Canvas returns.
    /// </summary>
    public static void Build()
    {
        // LevelController comes first, so its Awake spawns the car before the other objects wake.
        var level = Kit.Add<LevelController>("LevelController", null);
        level.gameObject.tag = "LevelController";
        level.carsManager = Kit.Add<CarsManager>("CarsManager", null);
        var tires = new PhysicsMaterial2D { name = "TireMaterial", friction = 1f };
        // Car3 gets a lift of 2.2, which lowers its wheels by that amount relative to its body.
        // All three cars share one tyre material with friction 1.
        level.carsManager.cars = new[] { Car("Car1", 0f, "01", tires), Car("Car2", 0f, "1", tires), Car("Car3", 2.2f, "01", tires) };
        // A bare transform at (0, 1), the body height that Car's wheel placement is built around.
        level.startPosition = Point("StartPosition", null, 0f, 1f);
        level.cameraFollow = FollowCamera();
        level.levelUIController = Canvas();
        Track(level.levelUIController);
        SwingBridge();
        SuspensionBridge();
        Water();
    }

    /// <summary>
    /// Creates an object with the given components and sets its local position, so x and y are
    /// world coordinates only when parent is null.
    /// </summary>
    static Transform Point(string name, Transform parent, float x, float y, params Type[] types)
    {
        Transform t = Kit.Obj(name, parent, types).transform;
        t.localPosition = new Vector3(x, y);
        return t;
    }

    /// <summary>
    /// A box collider centred at (x, y). With width w and height h it spans x ± w/2 and y ± h/2,
    /// which is how the track pieces below line up with the ground top at 0.
    /// </summary>
    static BoxCollider2D Box(string name, Transform parent, float x, float y, float width, float height, int layer = 0, bool trigger = false)
    {
        var box = Point(name, parent, x, y, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        box.gameObject.layer = layer;
        return box;
    }

    /// <summary>
    /// A car prefab whose wheel centres rest 0.5 above the ground top when the body stands at the
    /// start position (y 1) raised by the lift LevelController gives it. Wheels are ordered
    /// [front, rear], so wheelsToDrive "1" drives the rear wheel only.
    /// </summary>
    static GameObject Car(string name, float lift, string wheelsToDrive, PhysicsMaterial2D tires)
    {
        GameObject car = Kit.Obj(name, null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(CarController), typeof(CarProperties));
        car.isAsset = true;
        // Set before the wheels are built, because Wheel copies the car's layer onto each wheel.
        car.layer = (int)LAYERS.MOTORCYCLE;
        Transform t = car.transform;
        car.GetComponent<BoxCollider2D>().size = new Vector2(3f, 1f);
        var body = car.GetComponent<Rigidbody2D>();
        body.mass = 10f;
        body.inertia = 8f;
        // Wheel centre relative to the body. Lift 0 gives -0.5, so a body at y 1 puts the wheel
        // centre at 0.5 and, with radius 0.5, its bottom on y 0. Lift 2.2 gives -2.7, so a body
        // raised to 3.2 lands the wheel at the same 0.5.
        float wheelY = -0.5f - lift;

        var properties = car.GetComponent<CarProperties>();
        properties.maxTurbo = 100f;
        properties.turboConsuptionCoef = 20f;
        properties.turboAcceleration = 60f;
        properties.maxTurboSpeed = 20f;
        // Fuel starts full: both values are 100.
        properties.startFuel = properties.maxFuel = 100f;
        properties.driveFuelConsuptionCoef = 5f;
        properties.neutralFuelConsuptionCoef = 1f;
        properties.tireMaterial = tires;
        properties.damping = 0.3f;
        properties.frequency = 3f;
        // The suspension height property gets the same offset used to place the wheels.
        properties.height = wheelY;

        var controller = car.GetComponent<CarController>();
        controller.carsRigidbody_RB2D = body;
        controller.carProperties = properties;
        // The centre of mass sits 0.3 below the body's centre.
        controller.centerOfMass = Point("CenterOfMass", t, 0f, -0.3f);
        controller.engineSound = Kit.Add<AudioSource>("EngineSound", t);
        controller.engineSound.loop = true;
        controller.turboSound = Kit.Add<AudioSource>("TurboSound", t);
        controller.turboParticleSystems = Point("TurboParticles", t, -1.6f, 0f, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        controller.dustGradients = new[] { new Gradient(), new Gradient() };
        // Front at x +1.2, then rear at x -1.2. wheelJoints and wheelParticleSystems follow the
        // same index order.
        controller.wheelRigidbodies = new[] { Wheel("FrontWheel", car, 1.2f, wheelY, tires), Wheel("RearWheel", car, -1.2f, wheelY, tires) };
        // One joint per wheel, each added to the car body itself, so index i of wheelJoints holds
        // wheel i.
        controller.wheelJoints = Array.ConvertAll(controller.wheelRigidbodies, wheel => Joint(car, wheel));
        // Each dust emitter sits at wheelY - 0.5, the bottom of its wheel, under that wheel's x.
        controller.wheelParticleSystems = new[]
        {
            Point("FrontDust", t, 1.2f, wheelY - 0.5f, typeof(ParticleSystem)).GetComponent<ParticleSystem>(),
            Point("RearDust", t, -1.2f, wheelY - 0.5f, typeof(ParticleSystem)).GetComponent<ParticleSystem>()
        };
        controller.wheelsToDrive = wheelsToDrive;
        controller.driver = DriverRig(t);

        // This is the car's bridge trigger, which the suspension bridge's trigger reacts to: a 3
        // by 0.5 box along the wheel line on the BRIDGETRIGGER layer.
        Box("BridgeTrigger", t, 0f, wheelY, 3f, 0.5f, (int)LAYERS.BRIDGETRIGGER, true);
        return car;
    }

    static Rigidbody2D Wheel(string name, GameObject car, float x, float y, PhysicsMaterial2D tires)
    {
        Transform wheel = Point(name, car.transform, x, y, typeof(Rigidbody2D), typeof(CircleCollider2D));
        wheel.gameObject.layer = car.layer;
        wheel.GetComponent<CircleCollider2D>().radius = 0.5f;
        var body = wheel.GetComponent<Rigidbody2D>();
        body.sharedMaterial = tires;
        return body;
    }

    /// <summary>A wheel joint on the body whose motor holds the wheel still until the first pedal press.</summary>
    static WheelJoint2D Joint(GameObject car, Rigidbody2D wheel)
    {
        var joint = car.AddComponent<WheelJoint2D>();
        joint.connectedBody = wheel;
        // The anchor is the wheel's offset in the body's local space, so the joint connects the
        // wheel where it was placed.
        joint.anchor = wheel.transform.localPosition;
        joint.useMotor = true;
        joint.motor = new JointMotor2D { motorSpeed = 0f, maxMotorTorque = 10000f };
        return joint;
    }

    /// <summary>The driver's rig: bones that only simulate as a ragdoll, the head "Driver" with the trigger.</summary>
    static Driver DriverRig(Transform car)
    {
        // The rig hangs 0.6 above the body centre and carries the spring manager. The head sits
        // 0.9 above the rig, and the torso and arm sit 0.3 above it.
        Transform rig = Point("DriverRig", car, -0.2f, 0.6f, typeof(UnityChan.SpringManager));
        Transform head = Point("Driver", rig, 0f, 0.9f, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Driver));
        head.GetComponent<CircleCollider2D>().radius = 0.3f;
        head.GetComponent<CircleCollider2D>().isTrigger = true;
        var driver = head.GetComponent<Driver>();
        driver.bonesRigidBodies = new[]
        {
            Point("DriverTorso", rig, 0f, 0.3f, typeof(Rigidbody2D)).GetComponent<Rigidbody2D>(),
            Point("DriverArm", rig, 0.3f, 0.3f, typeof(Rigidbody2D)).GetComponent<Rigidbody2D>(),
            head.GetComponent<Rigidbody2D>()
        };
        // All three bones, the head included, start with simulation off.
        foreach (Rigidbody2D bone in driver.bonesRigidBodies)
            bone.simulated = false;
        driver.IK = Kit.Obj("DriverIK", rig);
        driver.springManager = rig.GetComponent<UnityChan.SpringManager>();
        return driver;
    }

    static CameraFollow FollowCamera()
    {
        // Starts at (0, 2, -10), in front of the z 0 plane that the track lies in.
        GameObject camera = Kit.Obj("MainCamera", null, typeof(Camera), typeof(CameraFollow));
        camera.transform.position = new Vector3(0f, 2f, -10f);
        var follow = camera.GetComponent<CameraFollow>();
        follow.gameCamera = camera.GetComponent<Camera>();
        // An orthographic size of 5 shows 10 world units from bottom to top. A cameraZoomOutSize
        // of 7 would show 14.
        follow.gameCamera.orthographicSize = 5f;
        follow.cameraOffset = new Vector3(0f, 1f, -10f);
        follow.cameraZoomOutSize = 7f;
        follow.cameraZoomSpeed = 1f;
        return follow;
    }

    /// <summary>The ground under the whole track, a rock patch, the map ends, the finish and the star pickups.</summary>
    static void Track(LevelUIController ui)
    {
        // Centred at x 500, y -5 with size 1100 by 10, the ground spans x -50 to 1050 and y -10 to
        // 0. It reaches 50 past each map end, and its top is y 0.
        Box("Ground", null, 500f, -5f, 1100f, 10f, GroundLayer);
        // Spans x 300 to 310 and y 0 to 0.2, sitting on the ground top.
        Box("Rocks", null, 305f, 0.1f, 10f, 0.2f, RockLayer);
        ui.mapStart = Point("MapStart", null, 0f, 0f);
        ui.mapFinish = Point("MapFinish", null, MapLength, 0f);
        // A trigger at the finish x that spans y 0 to 10 above the ground.
        Box("Finish", null, MapLength, 5f, 1f, 10f, 0, true).gameObject.AddComponent<Finish>();
        ui.starPickups = new Transform[starX.Length];
        // Stars are bare transforms 1.5 above the ground, named Star1 to Star3 in starX order.
        for (int i = 0; i < starX.Length; i++)
            ui.starPickups[i] = Point("Star" + (i + 1), null, starX[i], 1.5f);
    }

    static LevelUIController Canvas()
    {
        // The canvas holds both controllers. Window labels are filed in LevelTextController, and
        // the value texts, icons and buttons in LevelUIController.
        GameObject canvas = Kit.Obj("Canvas", null, typeof(RectTransform), typeof(LevelUIController), typeof(LevelTextController));
        Transform c = canvas.transform;
        var ui = canvas.GetComponent<LevelUIController>();
        var texts = ui.levelTextController = canvas.GetComponent<LevelTextController>();
        ui.levelMusicController = Music(c);
        Dashboard(ui, c);
        DistanceBar(ui, c);
        ui.coinText = Kit.Text("CoinText", c, "0");
        ui.trickText1 = TrickText("TrickText1", c);
        ui.trickText2 = TrickText("TrickText2", c);
        ui.trickText3 = TrickText("TrickText3", c);
        // The brake pedal is at x -800 and the gas pedal at x 800. Host's press and release
        // commands reach them through PointerEvents.
        ui.brakePedalImg = Pedal("BrakePedal", c, -800f, ui.BrakePedalDown, ui.BrakePedalUp);
        ui.brakePedal = ui.brakePedalImg.gameObject;
        ui.gasPedalImg = Pedal("GasPedal", c, 800f, ui.GasPedalDown, ui.GasPedalUp);
        ui.gasPedal = ui.gasPedalImg.gameObject;
        Kit.Button("PauseButton", c, ui.PauseButtonPressed);
        // The fader starts inactive and fully transparent.
        ui.faderImg = Kit.Hidden("Fader", c);
        ui.faderImg.color = new Color(0f, 0f, 0f, 0f);
        PauseWindow(ui, texts, c);
        LostWindow(ui, texts, c);
        ResultWindow(ui, texts, c);
        // Created last, inactive and opaque black. Host refuses clicks while an active object
        // named LevelTransition exists, so showing this image blocks every button.
        ui.levelTransitionImg = Kit.Hidden("LevelTransition", c);
        ui.levelTransitionImg.color = new Color(0f, 0f, 0f, 1f);
        return ui;
    }

    static LevelMusicController Music(Transform parent)
    {
        var music = Kit.Add<LevelMusicController>("LevelMusic", parent);
        Transform m = music.transform;
        music.backgroundMusic = Kit.Add<AudioSource>("BackgroundMusic", m);
        music.backgroundMusic.loop = true;
        music.clickSound = Kit.Add<AudioSource>("ClickSound", m);
        music.lowFuelSound = Kit.Add<AudioSource>("LowFuelSound", m);
        music.star1Sound = Kit.Add<AudioSource>("Star1Sound", m);
        music.star2Sound = Kit.Add<AudioSource>("Star2Sound", m);
        music.star3Sound = Kit.Add<AudioSource>("Star3Sound", m);
        return music;
    }

    static void Dashboard(LevelUIController ui, Transform canvas)
    {
        // The three gauges sit 150 apart on a dashboard anchored 420 below centre.
        RectTransform dash = Kit.UI("Dashboard", canvas, 0f, -420f);
        ui.fuelHand = Kit.UI("FuelHand", dash, -150f, 0f);
        ui.speedHand = Kit.UI("SpeedHand", dash, 0f, 0f);
        ui.turboHand = Kit.UI("TurboHand", dash, 150f, 0f);
        ui.fuelIndicator = Kit.UI<Image>("FuelIndicator", dash, -150f, -60f).gameObject;
        ui.turboIndicator = Kit.UI<Image>("TurboIndicator", dash, 150f, -60f).gameObject;
        // Each hand's two end angles. A hand starts at 0, midway between them, and Host's show
        // prints nothing for it until it turns by more than 0.05 degrees.
        ui.fuelHandLeftRightAngle = new[] { 90f, -90f };
        ui.speedHandLeftRightAngle = new[] { 90f, -90f };
        ui.turboHandLeftRightAngle = new[] { 90f, -90f };
    }

    /// <summary>The bar fills with the distance driven; each star pickup has a slot at its place on the track.</summary>
    static void DistanceBar(LevelUIController ui, Transform canvas)
    {
        // A 600-wide bar near the top. It starts at fill 0, which Host's show prints as fill 0.00.
        ui.distanceBar = Kit.UI<Image>("DistanceBar", canvas, 0f, 480f);
        ui.distanceBar.rectTransform.sizeDelta = new Vector2(600f, 20f);
        ui.distanceBar.fillAmount = 0f;
        int n = starX.Length;
        ui.starImageParents = new RectTransform[n];
        ui.defaultStarGameObjects = new GameObject[n];
        ui.shiningStarGameObjects = new GameObject[n];
        for (int i = 0; i < n; i++)
        {
            string number = (i + 1).ToString();
            // The slot x maps track x onto the bar around its centre: 600 × (250/1000 − 0.5) =
            // −150, 500 gives 0 and 750 gives 150.
            RectTransform slot = ui.starImageParents[i] = Kit.UI("DistanceStar" + number, ui.distanceBar.transform, 600f * (starX[i] / MapLength - 0.5f));
            ui.defaultStarGameObjects[i] = Kit.UI<Image>("DefaultStar" + number, slot).gameObject;
            // Each slot has a visible default star and an inactive shining one.
            ui.shiningStarGameObjects[i] = Kit.Hidden("ShiningStar" + number, slot).gameObject;
        }
    }

    static TextMeshProUGUI TrickText(string name, Transform parent)
    {
        TextMeshProUGUI text = Kit.Text(name, parent);
        // The trick texts start hidden.
        text.gameObject.SetActive(false);
        return text;
    }

    static Image Pedal(string name, Transform parent, float x, UnityAction down, UnityAction up)
    {
        // Both pedals sit 400 below centre.
        var pedal = Kit.UI<Image>(name, parent, x, -400f);
        var events = pedal.gameObject.AddComponent<PointerEvents>();
        events.down.AddListener(down);
        events.up.AddListener(up);
        return pedal;
    }

    /// <summary>
    /// Builds a button with a label child and hands the label back through text, so callers can
    /// file it in LevelTextController and still use the button's transform.
    /// </summary>
    static Transform ButtonWithLabel(string name, Transform parent, UnityAction onClick, string label, out TextMeshProUGUI text)
    {
        Transform button = Kit.Button(name, parent, onClick).transform;
        text = Kit.Text(label, button);
        return button;
    }

    /// <summary>
    /// An inactive image on a button, used for the off and garage icons.
    /// </summary>
    static GameObject Icon(string name, Transform button) => Kit.Hidden(name, button).gameObject;

    static void PauseWindow(LevelUIController ui, LevelTextController texts, Transform canvas)
    {
        // All three windows start inactive at y OffScreen, 1250 below centre.
        RectTransform w = ui.pause_window = Kit.UI("PauseWindow", canvas, 0f, OffScreen, false);
        texts.pauseHeaderText = Kit.Text("PauseHeaderText", w);
        ui.pause_musicOffIcon = Icon("PauseMusicOffIcon", Kit.Button("PauseMusicButton", w, ui.MusicButtonPressed).transform);
        ui.pause_soundOffIcon = Icon("PauseSoundsOffIcon", Kit.Button("PauseSoundsButton", w, ui.SoundsButtonPressed).transform);
        Kit.Button("ResumeButton", w, ui.CloseActualWindow);
        ButtonWithLabel("PauseRestartButton", w, ui.RestartButtonPressed, "PauseRestartText", out texts.pauseWindowRestartButtonText);
        ButtonWithLabel("PauseGarageButton", w, ui.GarageButtonPressed, "PauseGarageText", out texts.pauseWindowGarageButtonText);
        Kit.Button("ExitButton", w, ui.ExitButtonPressed);
    }

    static void LostWindow(LevelUIController ui, LevelTextController texts, Transform canvas)
    {
        RectTransform w = ui.gameLost_window = Kit.UI("LostWindow", canvas, 0f, OffScreen, false);
        ui.gameLost_levelText = Kit.Text("LostLevelText", w);
        texts.lostWindowCoinsText = Kit.Text("LostCoinsLabel", w);
        ui.gameLost_coinsValueText = Kit.Text("LostCoinsValue", w, "0");
        texts.lostWindowTrickBonusText = Kit.Text("LostTrickBonusLabel", w);
        ui.gameLost_trickBonusValueText = Kit.Text("LostTrickBonusValue", w, "0");
        texts.lostWindowTotalText = Kit.Text("LostTotalLabel", w);
        ui.gameLost_totalCoinsValueText = Kit.Text("LostTotalValue", w, "0");
        ButtonWithLabel("LostRestartButton", w, ui.RestartButtonPressed, "LostRestartText", out texts.lostWindowRestartButtonText);
        Transform garage = ButtonWithLabel("LostGarageButton", w, ui.GarageButtonPressed, "LostGarageText", out texts.lostWindowGarageButtonText);
        ui.gameLost_garageBtnIcon = Icon("LostGarageIcon", garage);
    }

    static void ResultWindow(LevelUIController ui, LevelTextController texts, Transform canvas)
    {
        RectTransform w = ui.resultScreen_window = Kit.UI("ResultWindow", canvas, 0f, OffScreen, false);
        ui.resultScreen_collectedStarSprite = Kit.Sprite("CollectedStar");
        ui.resultScreen_defaultStarSprite = Kit.Sprite("DefaultStar");
        ui.resultScreen_starImgs = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            // Result stars sit at x -150, 0 and 150, each starting on the default sprite.
            ui.resultScreen_starImgs[i] = Kit.UI<Image>("ResultStar" + (i + 1), w, (i - 1) * 150f, 150f);
            ui.resultScreen_starImgs[i].sprite = ui.resultScreen_defaultStarSprite;
        }
        ui.resultScreen_levelText = Kit.Text("ResultLevelText", w);
        texts.resultScreenCoinsText = Kit.Text("ResultCoinsLabel", w);
        ui.resultScreen_coinsValueText = Kit.Text("ResultCoinsValue", w, "0");
        texts.resultScreenTrickBonusText = Kit.Text("ResultTrickBonusLabel", w);
        ui.resultScreen_trickBonusValueText = Kit.Text("ResultTrickBonusValue", w, "0");
        texts.resultScreenTotalText = Kit.Text("ResultTotalLabel", w);
        ui.resultScreen_totalCoinsValueText = Kit.Text("ResultTotalValue", w, "0");
        ButtonWithLabel("ResultRestartButton", w, ui.RestartButtonPressed, "ResultRestartText", out texts.resultScreenRestartButtonText);
        Transform garage = ButtonWithLabel("ResultGarageButton", w, ui.GarageButtonPressed, "ResultGarageText", out texts.resultScreenGarageButtonText);
        ui.resultScreen_garageBtnIcon = Icon("ResultGarageIcon", garage);
        // This is the one result button whose Button component is kept on the controller.
        ui.resultScreen_nextButton = ButtonWithLabel("NextButton", w, ui.NextButtonPressed, "NextText", out texts.resultScreenNextButtonText).GetComponent<Button>();
    }

    /// <summary>Two halves that swing open between the start and end triggers.</summary>
    static void SwingBridge()
    {
        // The bridge's pivot is at x 600. Each half is 6 wide and centred 3 to either side, so the
        // deck spans x 594 to 606, with its top at y 0 flush with the ground.
        var bridge = Point("SwingBridge", null, 600f, 0f, typeof(BridgeRotation)).GetComponent<BridgeRotation>();
        bridge.leftBridge = Box("LeftBridgeHalf", bridge.transform, -3f, -0.25f, 6f, 0.5f, GroundLayer).transform;
        bridge.rightBridge = Box("RightBridgeHalf", bridge.transform, 3f, -0.25f, 6f, 0.5f, GroundLayer).transform;
        // Triggers 15 to either side, at world x 585 and 615 and spanning y 0 to 6. The start
        // handler gets enableRotation true and the end handler false.
        BridgeHandler("BridgeStart", bridge, -15f, true);
        BridgeHandler("BridgeEnd", bridge, 15f, false);
    }

    static void BridgeHandler(string name, BridgeRotation bridge, float x, bool enableRotation)
    {
        var handler = Box(name, bridge.transform, x, 3f, 1f, 6f, 0, true).gameObject.AddComponent<BridgeRotationHandler>();
        handler.bridgeRotation = bridge;
        handler.enableRotation = enableRotation;
    }

    /// <summary>A trigger that shows the hidden bridge segments when the car's bridge trigger enters it.</summary>
    static void SuspensionBridge()
    {
        // The trigger stands at x 780 and spans y 0 to 6.
        var creator = Box("SuspensionBridge", null, 780f, 3f, 1f, 6f, 0, true).gameObject.AddComponent<SuspensionBridgeCreator>();
        // The segment parent is at local (10, -3), which is world (790, 0).
        creator.segments = Point("BridgeSegments", creator.transform, 10f, -3f).gameObject;
        // Five 2-wide segments at local x 1, 3, 5, 7 and 9 cover world x 790 to 800, with their
        // tops at y 0.
        for (int i = 0; i < 5; i++)
            Box("BridgeSegment" + (i + 1), creator.segments.transform, 2f * i + 1f, -0.1f, 2f, 0.2f, GroundLayer);
        // Deactivated only after all segments exist, so the whole set is hidden through this one
        // parent.
        creator.segments.SetActive(false);
    }

    /// <summary>The script sits by the front surface's renderer, which the engine tells when it is seen.</summary>
    static void Water()
    {
        // The water is centred at x 900, y -0.5.
        Transform water = Point("Water", null, 900f, -0.5f);
        Renderer back = WaterQuad("WaterBack", water);
        var surface = WaterQuad("WaterFront", water).gameObject.AddComponent<WaterSurface>();
        surface.backSurfaceRenderer = back;
        // The front renderer is the one on the same object as WaterSurface. The back renderer
        // comes from the other quad.
        surface.frontSurfaceRenderer = surface.GetComponent<Renderer>();
    }

    static Renderer WaterQuad(string name, Transform parent)
    {
        Transform quad = Point(name, parent, 0f, 0f, typeof(MeshFilter), typeof(MeshRenderer));
        // The unit quad is stretched to 20 wide, so each layer spans x 890 to 910 and y -1 to 0.
        quad.localScale = new Vector3(20f, 1f, 1f);
        quad.GetComponent<MeshFilter>().sharedMesh = new Mesh
        {
            name = name,
            vertices = new[] { new Vector3(-0.5f, -0.5f), new Vector3(0.5f, -0.5f), new Vector3(-0.5f, 0.5f), new Vector3(0.5f, 0.5f) }
        };
        var renderer = quad.GetComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material { name = name };
        return renderer;
    }
}
