/*
 * Ends the level when a collider on the MOTORCYCLE layer enters this trigger. It marks the run as
 * finished and lost, stops the car, and then, after a 2-second tween and a further 2-second delay,
 * shows the result screen and turns off the engine sound.
 */
using UnityEngine;

public class Finish : MonoBehaviour
{
    private LevelController levelController;

    public static bool isFinished;


    void Start()
    {
        levelController = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();
        isFinished = false;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Setting both static flags prevents a second trigger or a later loss from ending the
        // level again.
        if (collision.gameObject.layer == (int)LAYERS.MOTORCYCLE && !isFinished && !LevelController.isGameLost)
        {
            LevelController.isGameLost = true;
            isFinished = true;

            levelController.carController.StopCar();

            SlowDownTime();
        }
    }

    void SlowDownTime()
    {
        // The update callback does nothing, so the tween only counts off the first two seconds.
        LeanTween.value(1, 0.4f, 2f).setOnUpdate((float a) =>
        {
        }).setOnComplete (() =>
        {
                LeanTween.delayedCall(2f, () =>
                  {
                      levelController.CallResultScreen();
                      levelController.carController.TurnOffEngineSound();
                  });
        });
    }
}
