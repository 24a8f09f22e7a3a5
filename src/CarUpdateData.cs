/// <summary>
/// The upgrades of one car: the type of each upgrade slot and, per slot, the stat values for every
/// upgrade level.
/// </summary>
public class CarUpdateData
{
    public enum UpdateType
    {
        Engine,
        Fuel,
        Grip,
        Suspension,
        Turbo
    }

    public UpdateType[] carUpdates;

    /// <summary>
    /// Indexed [slot][stat row, level]. Rows per type, in the order CarsManager.GetCar reads them:
    /// Engine motorPower, maxSpeed, forwardAcceleration; Fuel fuel; Grip friction; Suspension
    /// damping, frequency, height; Turbo maxTurbo, turboConsuptionCoef, turboAcceleration,
    /// maxTurboSpeed. Column 0 is the car as bought.
    /// </summary>
    public float[][,] updateData;
}
