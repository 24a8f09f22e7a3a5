/*
 * Holds one car's tuning values, set in the Inspector; CarController.SetCarProperties copies them
 * onto itself, its wheel bodies and its wheel joints.
 */
using UnityEngine;

public class CarProperties : MonoBehaviour
{
    [Header("Turbo properties")] [Space(15)]
    public float maxTurbo;
    public float turboConsuptionCoef, turboAcceleration, maxTurboSpeed;

    [Header("Fuel properties")] [Space(15)]
    public float startFuel;
    public float maxFuel, driveFuelConsuptionCoef, neutralFuelConsuptionCoef;
    
    [Header("Tire Material")] [Space(15)]
    public PhysicsMaterial2D tireMaterial;
    [Header("Suspension properties")] [Space(15)]
    public float damping;
    /// <summary>
    /// height replaces the y of every wheel joint's anchor, and frequency with damping forms each
    /// joint's suspension.
    /// </summary>
    public float frequency, height;
    [Header("Engine properties")] [Space(15)]
    public float motorPower = 1400;
    public float maxSpeed = 14;
    public float decelerationSpeed = 0.3f;
    public float forwardAcceleration = 1.8f, backwardDeceleration = 4.5f, backwardAcceleration = 1.2f;

}
