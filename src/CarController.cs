/*
 * Drives a 2D physics car from pedal presses: GasDown, GasUp, BrakeDown and BrakeUp set direction
 * to 1, 0 or -1, and FixedUpdate turns that into one of three behaviours. While turbo lasts the
 * car is pushed forward, off the ground it is rotated by torque, and on the ground the driven
 * wheels' joint motors are set. A coroutine started in Start raycasts below every wheel once per
 * frame to set grounded, which also drives wheel dust and starts the airtime count on takeoff.
 * Fuel drains through UseFuel once the first press has set isStarted, and running dry marks the
 * level lost and shows the lost screen after a delay. The tuning fields stay zero until
 * SetCarProperties copies them from CarProperties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarController : MonoBehaviour
{
    [Space(15), Header("Audio sources"), Space(5)]
    public AudioSource engineSound;
    public AudioSource turboSound;

    [Space(15), Header("Turbo Particle System"), Space(5)]
    public ParticleSystem turboParticleSystems;

    [Space(15), Header("Wheel Particle Systems"), Space(5)]
    public Gradient[] dustGradients;
    public ParticleSystem[] wheelParticleSystems;

    [Space(15), Header("Center of Mass"), Space(5)]
    public Transform centerOfMass;

    [Space(15), Header("Wheels"), Space(5)]
    public WheelJoint2D[] wheelJoints;
    public Rigidbody2D[] wheelRigidbodies;
    /// <summary>
    /// One digit per driven wheel, each an index into wheelJoints, wheelJointMotors and
    /// wheelRigidbodies; Start parses every character separately, so "02" drives wheels 0 and 2 and
    /// an index above 9 cannot be written.
    /// </summary>
    [Space(5)] public string wheelsToDrive;

    [Space(15), Header("Car's rigidbody"), Space(5)]
    public Rigidbody2D carsRigidbody_RB2D;

    [Space(15), Header("Car properties"), Space(5)]
    public CarProperties carProperties;

    [Space(15), Header("Driver"), Space(5)]
    public Driver driver;

    [Space(15), Header("Other Publics"), Space(5)]

    public bool checkDistance;
    public LevelController levelController;
    /// <summary>
    /// Cleared when fuel runs out; the ground checker then counts no wheel as touching, so the car
    /// is handled as airborne from then on.
    /// </summary>
    private bool isEnoughFuel = true;

    float currentSpeed;
    /// <summary>
    /// Holds exactly -1, 0 or 1, and FixedUpdate and LateUpdate compare it against those values
    /// with ==.
    /// </summary>
    private float direction;
    private bool grounded;
    /// <summary>
    /// Set by AddTurbo and cleared in FixedUpdate once turboAmount is used up; while set, the air
    /// and ground branches of FixedUpdate are skipped and the pedal handlers do not reseed the
    /// motors.
    /// </summary>
    public bool isEnoughTurbo;
    public float carSpeed;
    float motorPower, decelerationSpeed, forwardAcceleration, backwardDeceleration, backwardAcceleration;
    public float maxSpeed;

    // Turbo
    public float turboAmount, maxTurbo;
    float turboConsuptionCoef, turboAcceleration, maxTurboSpeed;

    // Fuel
    public float fuelAmount, maxFuel;
    float driveFuelConsuptionCoef, neutralFuelConsuptionCoef;

    /// <summary>
    /// JointMotor2D is a struct, so these are copies of each joint's motor; a changed motorSpeed
    /// takes effect only once it is assigned back to the joint's motor property.
    /// </summary>
    JointMotor2D[] wheelJointMotors;
    CircleCollider2D[] wheelColliders;
    LayerMask raycastLayerMask;
    /// <summary>
    /// Length of each wheel's ground ray.
    /// </summary>
    float wheelSize;
    int[] wheelsToDriveIndexes;

    // Particle system variables
    ParticleSystem.EmissionModule[] wheelPSEmissionModules;
    /// <summary>
    /// Particle modules are structs that write through to their system, so caching them once in
    /// Start and setting fields on the copies changes the live turbo effect.
    /// </summary>
    ParticleSystem.ForceOverLifetimeModule turboPSForceOverLifetimeModule;
    ParticleSystem.EmissionModule turboPSEmissionModule;

    // Variables for fuel indicator
    float fuelAmountToBlink;
    /// <summary>
    /// Makes the low-fuel sound and indicator start once per drop below fuelAmountToBlink; AddFuel
    /// clears it when refuelling lifts fuel back above that level.
    /// </summary>
    private bool isFuelIndicatorBlinking = false;

    // Rotation force
    [Space(15), Header("Rotation force"), Space(5)]
    public float minRotationForce = 500;
    public float maxRotationForce = 3000;
    public float rotationAcceleration = 600;
    /// <summary>
    /// Grows from minRotationForce toward maxRotationForce while a pedal is held in the air, and
    /// falls back to the minimum when neither is held.
    /// </summary>
    float rotationForce;

    // Flipping
    float lastAngle, currentAngle, totalAngle;

    /// <summary>
    /// Stays false until the first gas or brake press, and UseFuel spends nothing until then.
    /// </summary>
    bool isStarted = false;

    bool seedGasMotor = true;
    bool seedBrakeMotor = true;

    /// <summary>
    /// Set on any collision enter and cleared on exit; AirtimeCounter stops counting while it is
    /// true.
    /// </summary>
    bool inCollision = false;

    private void Start()
    {
        wheelPSEmissionModules = new ParticleSystem.EmissionModule[wheelParticleSystems.Length];
        turboPSForceOverLifetimeModule = turboParticleSystems.forceOverLifetime;
        turboPSEmissionModule = turboParticleSystems.emission;

        for (int i = 0; i < wheelParticleSystems.Length; i++)
        {
            wheelPSEmissionModules[i] = wheelParticleSystems[i].emission;
        }

        // Trim removes only leading and trailing whitespace; any other non-digit character makes
        // int.Parse throw.
        wheelsToDrive = wheelsToDrive.Trim();

        wheelsToDriveIndexes = new int[wheelsToDrive.Length];

        for (int i = 0; i < wheelsToDrive.Length; i++)
        {
            // The char is turned into a one-character string before parsing, so "13" gives indexes
            // 1 and 3, not 13.
            wheelsToDriveIndexes[i] = int.Parse(wheelsToDrive[i] + "");
        }

        // Rigidbody2D.centerOfMass is given in the body's local space, which is why the marker's
        // localPosition is used.
        carsRigidbody_RB2D.centerOfMass = centerOfMass.transform.localPosition;

        wheelJointMotors = new JointMotor2D[wheelJoints.Length];

        for (int i = 0; i < wheelJoints.Length; i++)
        {
            wheelJointMotors[i] = wheelJoints[i].motor;
        }

        wheelColliders = new CircleCollider2D[wheelRigidbodies.Length];

        for (int i = 0; i < wheelRigidbodies.Length; i++)
        {
            wheelColliders[i] = wheelRigidbodies[i].GetComponent<CircleCollider2D>();
        }

        // Ray length is the first wheel's collider radius times the wheel's and the car's local x
        // scale, plus 20 percent; for example radius 0.5, wheel scale 1 and car scale 2 give 1.0,
        // then 1.2.
        wheelSize = wheelColliders[0].radius * wheelColliders[0].transform.localScale.x * transform.localScale.x;
        wheelSize *= 1.2f;

        raycastLayerMask = 262400;

        // The ground checker loops only while this is true, so it is set before the coroutine
        // starts.
        checkDistance = true;
        StartCoroutine(WheelGroundDistanceChecker());

        PlayEngineSound();

        rotationForce = minRotationForce;
    }

    /// <summary>
    /// Each step sets engine pitch, counts flips while airborne, then runs exactly one branch:
    /// turbo if it is active, otherwise air or ground.
    /// </summary>
    void FixedUpdate()
    {
        // Make car's engine sound by moving speed
        if (direction == 1)
        {
            // Pitch follows the first wheel's spin relative to motorPower: spinning at full motor
            // speed gives 1 × 0.65 + 1 = 1.65, standing still gives 1.
            engineSound.pitch = Mathf.Abs(wheelRigidbodies[0].angularVelocity / motorPower) * 0.65f + 1f;
        }
        else if (direction == -1)
        {
            // Reverse motor target is motorPower / 2, so the ratio is doubled to keep pitch on the
            // same scale; it is not wrapped in Abs, so its sign follows the wheel spin.
            engineSound.pitch = ((wheelRigidbodies[0].angularVelocity / motorPower) * 2) * 0.65f + 1f;
        }
        else
        {
            engineSound.pitch = 1f;
        }

        if (grounded == false)
        {
            currentAngle = this.transform.rotation.eulerAngles.z;
            // Adding DeltaAngle avoids the 0/360 wrap of euler angles: going from 350 to 10 adds
            // +20, not -340.
            totalAngle += Mathf.DeltaAngle(lastAngle, currentAngle);
            lastAngle = currentAngle;

            // A flip counts after 300 degrees rather than a full turn, and the total resets so
            // each further 300 degrees scores again; a positive total, from rotating toward
            // positive z, is shown as a back flip.
            if (Mathf.Abs(totalAngle) > 300)
            {
                if (totalAngle > 0f)
                { levelController.levelUIController.ShowText(TextManager.backFlipText, 1.5f); }
                else
                { levelController.levelUIController.ShowText(TextManager.frontFlipText, 1.5f); }

                totalAngle = 0;
                CoinsManager.AddCoinToTrickBonus(CoinsManager.flipBonus);
            }
        }

        // Turbo takes over both in the air and on the ground; on the ground it leaves the joint
        // motors untouched.
        if (isEnoughTurbo)
        {
            if (direction == 1 && grounded == false)
            {
                if (rotationForce < maxRotationForce)
                { rotationForce += rotationAcceleration * Time.deltaTime; }

                carsRigidbody_RB2D.AddTorque(rotationForce);
                // AddTorque queues torque for this step, and zeroing angularVelocity drops spin
                // carried over from earlier steps, so turning speed follows the held force instead
                // of building up.
                carsRigidbody_RB2D.angularVelocity = 0;
            }
            else if (direction == -1 && grounded == false)
            {
                if (rotationForce < maxRotationForce)
                { rotationForce += rotationAcceleration * Time.deltaTime; }

                carsRigidbody_RB2D.AddTorque(-rotationForce);
                carsRigidbody_RB2D.angularVelocity = 0;
            }
            else if (direction == 0)
            {
                rotationForce = minRotationForce;
            }

            // Turbo drains by time whether or not a pedal is held.
            turboAmount -= turboConsuptionCoef * Time.deltaTime;

            if (turboAmount > 0f)
            {
                Vector3 dir = transform.TransformDirection(Vector3.right);

                // Below a speed of 6 the turbo exhaust emits nothing and gets no force.
                if (carsRigidbody_RB2D.velocity.magnitude > 6)
                {
                    // Exhaust force points against the velocity and scales with speed squared:
                    // velocity (8, 0) gives x = -8 × 8 × 0.5 = -32.
                    turboPSForceOverLifetimeModule.x = -carsRigidbody_RB2D.velocity.x * carsRigidbody_RB2D.velocity.magnitude * .5f;
                    turboPSForceOverLifetimeModule.y = -carsRigidbody_RB2D.velocity.y * carsRigidbody_RB2D.velocity.magnitude * .5f;
                    // Speed is clamped to 15..30 and 5 is added, so emission stays between 20 and
                    // 35 particles per second.
                    turboPSEmissionModule.rateOverTime = Mathf.Clamp(carsRigidbody_RB2D.velocity.magnitude, 15, 30) + 5;
                }
                else
                {
                    turboPSEmissionModule.rateOverTime = 0;
                    turboPSForceOverLifetimeModule.x = 0;
                    turboPSForceOverLifetimeModule.y = 0;
                }

                // The push falls linearly from full at rest to nothing at maxTurboSpeed and is
                // floored at 0; speed 10 with maxTurboSpeed 20 gives 0.5, a force of
                // turboAcceleration × 5 along the car's right.
                float accCoef = 1 - (carsRigidbody_RB2D.velocity.magnitude / maxTurboSpeed);

                if (accCoef < 0)
                {
                    accCoef = 0;
                }

                carsRigidbody_RB2D.AddForce(dir * turboAcceleration * 10 * accCoef);
            }
            else
            {
                // Stopping happens once, and isEnoughTurbo is cleared so the next step falls
                // through to the air or ground branch.
                if (!turboParticleSystems.isStopped)
                {
                    turboParticleSystems.Stop();
                    levelController.levelUIController.StopTurboIndicatorAnimation();
                }

                isEnoughTurbo = false;
            }
        }
        // If car is not grounded
        else if (!grounded)
        {
            for (int i = 0; i < wheelsToDriveIndexes.Length; i++)
            {
                wheelJoints[wheelsToDriveIndexes[i]].useMotor = false;
                // Every driven wheel is eased toward zero from the first driven wheel's spin, so
                // all of them end up matching it; with deltaTime 0.02 and decelerationSpeed 0.3,
                // each step covers 0.0024 of the remaining spin.
                wheelRigidbodies[wheelsToDriveIndexes[i]].angularVelocity = Mathf.Lerp(wheelRigidbodies[wheelsToDriveIndexes[0]].angularVelocity, 0, Time.deltaTime * decelerationSpeed * .4f);
            }

            // Re-arming both flags each airborne step means the next pedal press seeds the motors
            // from the wheels' current spin.
            seedGasMotor = true;
            seedBrakeMotor = true;

            if (direction == 1)
            {
                if (rotationForce < maxRotationForce)
                { rotationForce += rotationAcceleration * Time.deltaTime; }

                carsRigidbody_RB2D.AddTorque(rotationForce);
                carsRigidbody_RB2D.angularVelocity = 0;
            }
            else if (direction == -1)
            {
                if (rotationForce < maxRotationForce)
                { rotationForce += rotationAcceleration * Time.deltaTime; }

                carsRigidbody_RB2D.AddTorque(-rotationForce);
                carsRigidbody_RB2D.angularVelocity = 0;
            }
            // if car is on the air and press no buttons
            else if (direction == 0)
            {
                rotationForce = minRotationForce;
            }

            UseFuel(neutralFuelConsuptionCoef);
        }

        else if (grounded)
        {
            if (direction == 0)
            {
                for (int i = 0; i < wheelsToDriveIndexes.Length; i++)
                {
                    wheelJoints[wheelsToDriveIndexes[i]].useMotor = false;
                    // Coasting on the ground uses factor 0.35, slightly gentler than the 0.4 used
                    // in the air.
                    wheelRigidbodies[wheelsToDriveIndexes[i]].angularVelocity = Mathf.Lerp(wheelRigidbodies[wheelsToDriveIndexes[0]].angularVelocity, 0, Time.deltaTime * decelerationSpeed * .35f);
                }

                UseFuel(neutralFuelConsuptionCoef);
            }
            else if (direction == 1)
            {
                for (int i = 0; i < wheelsToDriveIndexes.Length; i++)
                {
                    // Gas targets -motorPower and brake targets +motorPower/2, so the signs mark
                    // opposite spin. From motorSpeed 0 with deltaTime 0.02 and forwardAcceleration
                    // 1.8, one step moves 0.036 of the way, to -50.4 for motorPower 1400.
                    wheelJointMotors[wheelsToDriveIndexes[i]].motorSpeed = Mathf.Lerp(wheelJointMotors[wheelsToDriveIndexes[0]].motorSpeed, -motorPower, Time.deltaTime * forwardAcceleration);
                    wheelJoints[wheelsToDriveIndexes[i]].useMotor = true;
                    // Every driven joint is given the first driven wheel's motor, so all driven
                    // wheels share one speed.
                    wheelJoints[wheelsToDriveIndexes[i]].motor = wheelJointMotors[wheelsToDriveIndexes[0]];
                }

                UseFuel(driveFuelConsuptionCoef);
            }
            else if (direction == -1)
            {
                for (int i = 0; i < wheelsToDriveIndexes.Length; i++)
                {
                    wheelJointMotors[wheelsToDriveIndexes[i]].motorSpeed = Mathf.Lerp(wheelJointMotors[wheelsToDriveIndexes[0]].motorSpeed, motorPower / 2, Time.deltaTime * backwardAcceleration);
                    wheelJoints[wheelsToDriveIndexes[i]].useMotor = true;
                    wheelJoints[wheelsToDriveIndexes[i]].motor = wheelJointMotors[wheelsToDriveIndexes[0]];
                }

                UseFuel(driveFuelConsuptionCoef);
            }
        }
    }

    private void LateUpdate()
    {
        // The sign comes only from input: carSpeed is negative while brake is held, whichever way
        // the car actually travels.
        carSpeed = carsRigidbody_RB2D.velocity.magnitude;

        if (direction == -1)
        {
            carSpeed = -carSpeed;
        }
    }

    public void PlayEngineSound()
    {
        // Returns early when sounds are disabled, so the engine source never starts playing.
        if (!GameData.IsSoundsEnabled())
        { return; }

        engineSound.Play();
    }

    public void StopEngineSound()
    {
        engineSound.Stop();
    }

    public void StopCar()
    {
        // Only direction is cleared; the motor seed flags keep whatever they held.
        direction = 0;
    }

    public void TurnOffEngineSound()
    {
        if (!GameData.IsSoundsEnabled())
        { return; }

        // Fades volume from its current value to 0 over 0.6 seconds; skipped when sounds are
        // disabled.
        LeanTween.value(gameObject, engineSound.volume, 0f, .6f).setOnUpdate((volume) => { engineSound.volume = volume; });
    }

    /// <summary>
    /// Copies CarProperties onto this component, the wheel bodies and the wheel joints; fuel is
    /// reset to startFuel, while turboAmount is left as it was.
    /// </summary>
    public void SetCarProperties()
    {
        motorPower = carProperties.motorPower;
        maxSpeed = carProperties.maxSpeed;
        decelerationSpeed = carProperties.decelerationSpeed;
        forwardAcceleration = carProperties.forwardAcceleration;
        backwardAcceleration = carProperties.backwardAcceleration;
        backwardDeceleration = carProperties.backwardDeceleration;

        // Turbo
        maxTurbo = carProperties.maxTurbo;
        turboConsuptionCoef = carProperties.turboConsuptionCoef;
        turboAcceleration = carProperties.turboAcceleration;
        maxTurboSpeed = carProperties.maxTurboSpeed;

        // Fuel
        fuelAmount = carProperties.startFuel;
        maxFuel = carProperties.maxFuel;
        driveFuelConsuptionCoef = carProperties.driveFuelConsuptionCoef;
        neutralFuelConsuptionCoef = carProperties.neutralFuelConsuptionCoef;

        // Tire materials
        for (int i = 0; i < wheelRigidbodies.Length; i++)
        {
            wheelRigidbodies[i].sharedMaterial = carProperties.tireMaterial;
        }

        JointSuspension2D suspension = new JointSuspension2D()
        {
            dampingRatio = carProperties.damping,
            frequency = carProperties.frequency,
            angle = 90
        };

        for (int i = 0; i < wheelJoints.Length; i++)
        {
            wheelJoints[i].suspension = suspension;

            // anchor is returned as a copy, so it is edited and written back, replacing only its y
            // with height.
            Vector2 v = wheelJoints[i].anchor;
            v.y = carProperties.height;
            wheelJoints[i].anchor = v;
        }

        // The low-fuel warning starts at 15 percent of the tank, for example below 15 when maxFuel
        // is 100.
        fuelAmountToBlink = maxFuel * .15f;

        // Change dust colors by level
        ParticleSystem.MinMaxGradient pSMinMaxGradient;

        // Level 10 and above use dustGradients[1], lower levels dustGradients[0]; RandomColor mode
        // gives each particle a random colour along the gradient.
        if (GameData.GetActualLevel() >= 10)
        {
            pSMinMaxGradient = new ParticleSystem.MinMaxGradient(dustGradients[1]);
            pSMinMaxGradient.mode = ParticleSystemGradientMode.RandomColor;

            for (int i = 0; i < wheelParticleSystems.Length; i++)
            {
                // main is a module struct that writes through to the system, so setting startColor
                // on the local copy changes the live effect.
                var main = wheelParticleSystems[i].main;
                main.startColor = pSMinMaxGradient;
            }
        }
        else
        {
            pSMinMaxGradient = new ParticleSystem.MinMaxGradient(dustGradients[0]);
            pSMinMaxGradient.mode = ParticleSystemGradientMode.RandomColor;

            for (int i = 0; i < wheelParticleSystems.Length; i++)
            {
                var main = wheelParticleSystems[i].main;
                main.startColor = pSMinMaxGradient;
            }
        }
    }

    public void AddFuel(float fuelAmount)
    {
        // The total is capped at maxFuel: fuel 90 plus 20 with a maximum of 100 gives 100.
        if (this.fuelAmount + fuelAmount < maxFuel)
        {
            this.fuelAmount += fuelAmount;
        }
        else
        {
            this.fuelAmount = maxFuel;
        }

        // The warning stops only when fuel ends up above the threshold; a pickup that leaves it
        // below keeps blinking.
        if (this.fuelAmount > fuelAmountToBlink)
        {
            levelController.levelUIController.StopFuelIndicatorAnimation();
            isFuelIndicatorBlinking = false;
        }
    }

    public void AddTurbo(float turboAmount)
    {
        for (int i = 0; i < wheelsToDriveIndexes.Length; i++)
        {
            // The turbo branch of FixedUpdate never touches the joints, so a driven motor left on
            // would keep its last speed against the turbo push.
            wheelJoints[wheelsToDriveIndexes[i]].useMotor = false;
        }

        if (this.turboAmount + turboAmount < maxTurbo)
        {
            this.turboAmount += turboAmount;
        }
        else
        {
            this.turboAmount = maxTurbo;
        }

        isEnoughTurbo = true;
        
        // Effect and indicator start only if not already playing, so stacking pickups does not
        // restart them.
        if (!turboParticleSystems.isPlaying)
        {
            turboParticleSystems.Play();
            levelController.levelUIController.StartTurboIndicatorAnimation();
        }
    }

    private void UseFuel(float fuelConsuptionCoef)
    {
        // Nothing is spent before the first pedal press or after the level is lost or finished.
        if (LevelController.isGameLost || Finish.isFinished || !isStarted)
        { return; }

        if (fuelAmount > 0)
        {
            fuelAmount -= fuelConsuptionCoef * Time.deltaTime;
            if (fuelAmount < fuelAmountToBlink && !isFuelIndicatorBlinking)
            {
                levelController.levelUIController.levelMusicController.PlaySound(LevelMusicController.LevelSounds.LowFuel);
                isFuelIndicatorBlinking = true;
                levelController.levelUIController.StartFuelIndicatorAnimation();
            }
        }
        else
        {
            if (!LevelController.isGameLost && !Finish.isFinished)
            {
                isEnoughFuel = false;
                // Setting the lost flag at once makes the early return above stop any further run
                // of this branch, so the lost screen is scheduled only once.
                LevelController.isGameLost = true;
                direction = 0;
                levelController.levelUIController.ShowText(TextManager.outOfFuelText, 1.5f);
                StartCoroutine(WaitBeforeLostScreen());
            }
        }
    }

    IEnumerator WaitBeforeLostScreen()
    {
        float waitTime = 1.5f;
        float time = 0;

        // Time.deltaTime is scaled, so a reduced timeScale lengthens the wait; the loop exits once
        // just over 1.5 seconds have accumulated.
        while (time <= waitTime)
        {
            time += Time.deltaTime;
            yield return null;
        }

        levelController.GameLost();
        TurnOffEngineSound();
    }

    public void GasDown()
    {
        if (!isStarted)
        {
            isStarted = true;

            // The first press of either pedal releases every joint's motor, including undriven
            // wheels, and lets fuel be spent.
            for (int i = 0; i < wheelJoints.Length; i++)
            {
                wheelJoints[i].useMotor = false;
            }
        }

        // isStarted is set even after a loss; only direction and motor seeding are blocked.
        if (LevelController.isGameLost)
        { return; }

        direction = 1;

        // seedGasMotor makes the motor seed from current wheel spin only once per press, so the
        // Lerp starts from the real speed instead of a stale target.
        if (seedGasMotor && !isEnoughTurbo)
        {
            for (int i = 0; i < wheelsToDriveIndexes.Length; i++)
            {
                wheelJointMotors[wheelsToDriveIndexes[i]].motorSpeed = wheelRigidbodies[wheelsToDriveIndexes[i]].angularVelocity;
            }

            seedGasMotor = false;
        }
    }

    public void GasUp()
    {
        if (LevelController.isGameLost)
        { return; }

        direction = 0;
        // Both flags are re-armed so the next press of either pedal seeds the motors again.
        seedGasMotor = true;
        seedBrakeMotor = true;
    }

    public void BrakeDown()
    {
        if (!isStarted)
        {
            isStarted = true;

            for (int i = 0; i < wheelJoints.Length; i++)
            {
                wheelJoints[i].useMotor = false;
            }
        }

        if (LevelController.isGameLost)
        { return; }

        // Reverse works like GasDown, seeding the motors from current wheel spin once per press.
        direction = -1;

        if (seedBrakeMotor && !isEnoughTurbo)
        {
            for (int i = 0; i < wheelsToDriveIndexes.Length; i++)
            {
                wheelJointMotors[wheelsToDriveIndexes[i]].motorSpeed = wheelRigidbodies[wheelsToDriveIndexes[i]].angularVelocity;
            }

            seedBrakeMotor = false;
        }
    }

    public void BrakeUp()
    {
        if (LevelController.isGameLost)
        { return; }

        // Releasing brake sets direction to 0 even if gas is still held, and the same holds the
        // other way.
        direction = 0;
        seedGasMotor = true;
        seedBrakeMotor = true;
    }

    // Checks wheels distance to ground (is wheels on ground)
    IEnumerator WheelGroundDistanceChecker()
    {
        // These buffers are allocated once and reused on every pass.
        float[] distances = new float[wheelRigidbodies.Length];
        RaycastHit2D[] hits = new RaycastHit2D[wheelRigidbodies.Length];
        int wheelOnGround = 0;

        while (checkDistance)
        {
            // Checks run once per rendered frame, after rendering, not once per physics step.
            yield return new WaitForEndOfFrame();

            wheelOnGround = 0;

            for (int i = 0; i < wheelRigidbodies.Length; i++)
            {
                // Each ray starts at the wheel's centre and points down in the car's own frame, so
                // it tilts with the car.
                hits[i] = Physics2D.Raycast(wheelRigidbodies[i].transform.position, transform.TransformDirection(Vector3.down), wheelSize, raycastLayerMask);

                if (hits[i] && isEnoughFuel)
                {
                    wheelOnGround++;

                    // A hit on layer 18 still grounds the car but raises no dust.
                    if (hits[i].transform.gameObject.layer != 18)
                    {
                        if (Mathf.Abs(wheelRigidbodies[i].angularVelocity) > 250f)
                        {
                            // Dust appears only above 250 degrees per second of spin, at spin/90
                            // particles per second: 450 gives 5.
                            wheelPSEmissionModules[i].rateOverTime = Mathf.Abs(wheelRigidbodies[i].angularVelocity / 90);
                        }
                        else
                        {
                            wheelPSEmissionModules[i].rateOverTime = 0;
                        }
                    }
                    else
                    {
                        wheelPSEmissionModules[i].rateOverTime = 0;
                    }
                }
                else
                {
                    wheelPSEmissionModules[i].rateOverTime = 0;
                }
            }

            if (wheelOnGround > 0)
            {
                grounded = true;
            }
            else
            {
                // Only the grounded-to-airborne transition resets flip tracking and starts
                // AirtimeCounter, so one counter runs per jump.
                if (grounded)
                {
                    lastAngle = transform.eulerAngles.z;
                    totalAngle = 0;
                    grounded = false;

                    StartCoroutine(AirtimeCounter());
                }
            }

            wheelOnGround = 0;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        inCollision = true;
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        inCollision = false;
    }

    IEnumerator AirtimeCounter()
    {
        float airTime = 0;

        // Counting ends on landing or on any collision, whichever comes first.
        while (!grounded && !inCollision)
        {
            airTime += Time.deltaTime;
            yield return null;
        }

        // Time is floored to whole seconds: 2.7 seconds shows 2s, and under one second shows
        // nothing and adds no bonus.
        int airTimeInSec = (int)Mathf.Floor(airTime);
        if (airTimeInSec != 0)
        {
            levelController.levelUIController.ShowText(TextManager.airTimeText + " " + airTimeInSec + "s", 1.5f);
            CoinsManager.AddCoinToTrickBonus(CoinsManager.airTimeBonus);
        }
    }
}
