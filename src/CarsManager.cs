/*
 * Creates a car from its prefab and writes the saved upgrade levels into its CarProperties before
 * the controller reads them. GameData supplies each upgrade slot's type and current level. The
 * level picks a column in that slot's value table, and the row depends on the type.
 */
using UnityEngine;

public class CarsManager : MonoBehaviour
{
    public GameObject[] cars;

    public GameObject GetCar(int carIdx)
    {
        GameObject car = Instantiate(cars[carIdx]);
        CarProperties carProperties = car.GetComponent<CarProperties>();

        CarUpdateData carUpdateData = GameData.GetCarUpdate(carIdx);
        // For example, an Engine slot at level 2 sets motorPower from [0,2], maxSpeed from [1,2]
        // and forwardAcceleration from [2,2]. Turbo is the only type that uses four rows.
        for (int i = 0; i < carUpdateData.carUpdates.Length; i++)
        {
            int updateLevel = GameData.GetCarUpgradeLevel(carIdx, i);
            if (carUpdateData.carUpdates[i].Equals(CarUpdateData.UpdateType.Engine))
            {
                carProperties.motorPower = carUpdateData.updateData[i][0, updateLevel];
                carProperties.maxSpeed = carUpdateData.updateData[i][1, updateLevel];
                carProperties.forwardAcceleration = carUpdateData.updateData[i][2, updateLevel];
            }
            else if (carUpdateData.carUpdates[i].Equals(CarUpdateData.UpdateType.Fuel))
            {
                carProperties.startFuel = carUpdateData.updateData[i][0, updateLevel];
                // Start fuel and max fuel come from the same cell, so the car starts with a full
                // tank.
                carProperties.maxFuel = carUpdateData.updateData[i][0, updateLevel];
            }
            else if (carUpdateData.carUpdates[i].Equals(CarUpdateData.UpdateType.Grip))
            {
                carProperties.tireMaterial.friction = carUpdateData.updateData[i][0, updateLevel];
            }
            else if (carUpdateData.carUpdates[i].Equals(CarUpdateData.UpdateType.Suspension))
            {
                carProperties.damping = carUpdateData.updateData[i][0, updateLevel];
                carProperties.frequency = carUpdateData.updateData[i][1, updateLevel];
                carProperties.height = carUpdateData.updateData[i][2, updateLevel];
            }
            else if (carUpdateData.carUpdates[i].Equals(CarUpdateData.UpdateType.Turbo))
            {
                carProperties.maxTurbo = carUpdateData.updateData[i][0, updateLevel];
                carProperties.turboConsuptionCoef = carUpdateData.updateData[i][1, updateLevel];
                carProperties.turboAcceleration = carUpdateData.updateData[i][2, updateLevel];
                carProperties.maxTurboSpeed = carUpdateData.updateData[i][3, updateLevel];
            }
        }

        // Runs only after every upgrade has been written, so the controller sees the final values.
        CarController carController = car.GetComponent<CarController>();
		carController.SetCarProperties();

        return car;
    }
}
