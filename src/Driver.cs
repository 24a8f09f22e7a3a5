using UnityEngine;

public class Driver : MonoBehaviour
{
    public Rigidbody2D[] bonesRigidBodies;
    public GameObject IK;
    public UnityChan.SpringManager springManager;

    private LevelController levelController;
    private bool isGameOver = false;

    private void Start()
    {
        levelController = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Layers 8 and 18 are the layers whose contact with the driver trigger ends the run.
        if (collision.gameObject.layer == 8 || collision.gameObject.layer == 18)
        {
            // Both flags stop a second hit or an out-of-fuel loss from triggering the ragdoll
            // again. The loss is marked at once, as running out of fuel does, so the finish no
            // longer counts during the delay before the lost screen.
            if (!isGameOver && !LevelController.isGameLost)
            {
                LevelController.isGameLost = true;
                levelController.carController.StopCar();
                ApplyRagdoll();
                SlowDownTime();
            }
        }
    }

    private void SlowDownTime()
    {
        // The tweened value goes unused; the tween acts as a 3-second delay before the lost
        // screen.
        LeanTween.value(1f, .4f, 3).setOnUpdate((float a) =>
        {
        }).setOnComplete(() =>
        {
            levelController.GameLost();
            levelController.carController.TurnOffEngineSound();
        });
    }

    public void ApplyRagdoll()
    {
        isGameOver = true;

        // Spring and IK animation are turned off first so they do not fight the simulated bones.
        springManager.enabled = false;
        IK.SetActive(false);
        for (int i = 0; i < bonesRigidBodies.Length; i++)
        {
            bonesRigidBodies[i].simulated = true;
        }
    }
}
