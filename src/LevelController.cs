/*
 * Sets up a level. It spawns the current car at the start point, links it to the camera and back
 * to this controller, and tracks the stars collected in this run. Both ways of ending, reaching
 * the finish or losing, merge the run's stars into the saved ones and bank the level's coins plus
 * the trick bonus.
 */
using UnityEngine;

public class LevelController : MonoBehaviour
{
    public CarsManager carsManager;

    public Transform startPosition;

    public CameraFollow cameraFollow;
    public LevelUIController levelUIController;

    public CarController carController;
    public bool[] collectedStars;
    public int nextStarID;

    public static bool isGameLost = false;

    private void Awake()
    {
        isGameLost = false;
        SetCar();
		collectedStars = new bool[3];
		nextStarID = 0;

        isGameLost = false;
    }

    private void SetCar()
    {
        int actualCarIndex = GameData.GetActualCarIndex();
        GameObject car = carsManager.GetCar(actualCarIndex);
        car.transform.position = startPosition.position;
        // The car at index 2 is placed 2.2 units higher than the others.
        if (actualCarIndex == 2)
        {
            car.transform.position += Vector3.up * 2.2f;
        }
        carController = car.GetComponent<CarController>();
        cameraFollow.carController = carController;
        // Must follow the carController assignment so the zoom threshold uses this car's maxSpeed.
        cameraFollow.CalculateSpeedToZoom();
        car.SetActive(true);

        carController.levelController = this;
    }

	/// <summary>
	/// Marks the slot at nextStarID. This method does not change nextStarID.
	/// </summary>
	public void AddCollectedStar()
	{
		collectedStars[nextStarID] = true;
		SaveCollectedStars();
	}

    public void CallResultScreen()
    {
        SaveCollectedStars();
		CoinsManager.AddMoney(CoinsManager.levelCoins + CoinsManager.levelTrickBonusCoins);
        // Unlocks the next level unless this one is the last. With 5 levels, index 4 gives 4+1 ==
        // 5, so nothing is unlocked.
        if ((GameData.GetActualLevel()+1) != GameData.GetNumberOfLevels())
        {
            GameData.UnlockLevel(GameData.GetActualLevel()+1);
        }
        levelUIController.CallResultScreen();
    }

    public void GameLost()
    {
        SaveCollectedStars();
		CoinsManager.AddMoney(CoinsManager.levelCoins + CoinsManager.levelTrickBonusCoins);
        isGameLost = true;
        levelUIController.CallGameLostScreen();
    }

    private void SaveCollectedStars()
    {
        // The merge only adds stars. A star saved earlier is never cleared by a run that missed
        // it.
        bool[] alreadyCollectedStars = GameData.GetCollectedStars(GameData.GetActualLevel());
		for (int i = 0; i < collectedStars.Length; i++)
        {
            if (collectedStars[i] && !alreadyCollectedStars[i])
            {
                alreadyCollectedStars[i] = true;
            }
        }

        GameData.SaveCollectedStars(GameData.GetActualLevel(), alreadyCollectedStars);
    }
}
