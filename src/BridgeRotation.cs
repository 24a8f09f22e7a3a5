/*
 * Swings two bridge halves in opposite z directions and back again. RotateBridge records their
 * starting angles and starts endless ping-pong tweens. RotateBridgeToOriginalPosition cancels
 * those tweens and tweens both halves back to the recorded angles, so it relies on RotateBridge
 * having run first; otherwise the recorded angles are still the default zero vectors.
 */
using UnityEngine;

public class BridgeRotation : MonoBehaviour
{
    public Transform leftBridge;
    public Transform rightBridge;
    /// <summary>
    /// Passed to LeanTween as a duration in seconds, so a larger value means slower motion.
    /// </summary>
    public float speed = 2f;
    public float maxRotation = 92f;

    Vector3 leftBridgeOriginalRotation;
    Vector3 rightBridgeOriginalRotation;

    public void RotateBridge()
    {
        leftBridgeOriginalRotation = leftBridge.transform.rotation.eulerAngles;
        rightBridgeOriginalRotation = rightBridge.transform.rotation.eulerAngles;

        LeanTween.rotate(leftBridge.gameObject, new Vector3(0f, 0f, -maxRotation), speed).setLoopPingPong();
        LeanTween.rotate(rightBridge.gameObject, new Vector3(0f, 0f, maxRotation), speed).setLoopPingPong();
    }

    public void RotateBridgeToOriginalPosition()
    {
        // Ping-pong tweens loop forever, so they must be stopped first or they would fight the
        // return tweens.
        LeanTween.cancel(leftBridge.gameObject);
        LeanTween.cancel(rightBridge.gameObject);

        // calculate the speed ratio
        float ratio = rightBridge.transform.rotation.eulerAngles.z / maxRotation;

        // The return time scales with how far open the right half is: with z = 46 and maxRotation
        // 92 the ratio is 0.5, so a speed of 2 gives a 1 second return.
        LeanTween.rotate(leftBridge.gameObject, leftBridgeOriginalRotation, speed * ratio);
        LeanTween.rotate(rightBridge.gameObject, rightBridgeOriginalRotation, speed * ratio);
    }
}
