/*
 * Keeps the camera at a fixed offset from the car every physics step and tweens its orthographic
 * size out when the car's speed rises above a threshold, and back when the speed drops below it.
 * CalculateSpeedToZoom must run once carController is assigned, or the threshold stays zero.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public CarController carController;
    public Camera gameCamera;
    public Vector3 cameraOffset;
    public float cameraZoomOutSize;
    public float cameraZoomSpeed;

    private bool isZoomedOut;

    /// <summary>
    /// Set to 90% of the car's maxSpeed. For example, a maxSpeed of 20 gives a threshold of 18.
    /// </summary>
    private float speedToZoom;
    private float cameraZoomInSize;

    void Start()
    {
        // Stores the scene's starting size as the target that ZoomIn returns to.
        cameraZoomInSize = gameCamera.orthographicSize;
    }

    void FixedUpdate()
    {
        gameCamera.transform.position = carController.transform.position + cameraOffset;
		// Each zoom starts only on a change of state. A speed exactly equal to the threshold keeps
		// the current zoom.
		if (carController.carsRigidbody_RB2D.velocity.magnitude > speedToZoom && !isZoomedOut)
        {
            ZoomOut();
        }
        else if (isZoomedOut)
        {
            if (carController.carsRigidbody_RB2D.velocity.magnitude < speedToZoom)
            {
                ZoomIn();
            }
        }
    }

    public void CalculateSpeedToZoom()
    {
        speedToZoom = carController.carProperties.maxSpeed * 0.9f;
    }

    private void ZoomOut()
    {
        isZoomedOut = true;

        // Stops any running zoom tween on this object so two tweens don't fight over
        // orthographicSize.
        LeanTween.cancel(this.gameObject);

        float currentCameraSize = gameCamera.orthographicSize;
        LeanTween.value(this.gameObject, currentCameraSize, cameraZoomOutSize, cameraZoomSpeed).setOnUpdate((float size) =>
        {
            gameCamera.orthographicSize = size;
        });
    }

    private void ZoomIn()
    {
        isZoomedOut = false;

        LeanTween.cancel(this.gameObject);

        float currentCameraSize = gameCamera.orthographicSize;
        LeanTween.value(this.gameObject, currentCameraSize, cameraZoomInSize, cameraZoomSpeed).setOnUpdate((float size) =>
        {
            gameCamera.orthographicSize = size;
        });
    }
}
