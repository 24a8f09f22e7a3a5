/*
 * Plays a tap bounce on a UI car: the car drops 20 units and eases back, while its shadow shrinks
 * to 95% and springs back once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarUIObject : MonoBehaviour {

    public RectTransform carRT;
    public GameObject shadow;

    public void AnimateCar() {
        // Ignores a tap while the car is still moving, so overlapping bounces can't push it away
        // from its resting height.
        if (LeanTween.isTweening(carRT)) return;
        LeanTween.moveY(carRT, carRT.anchoredPosition.y - 20f, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
            // The position is read when the drop finishes, so adding 20 returns the car to where
            // it started.
            LeanTween.moveY(carRT, carRT.anchoredPosition.y + 20f, 0.3f).setEaseOutBack();
        });
        Vector3 shadowScale = shadow.transform.localScale * 0.95f;
        LeanTween.scale(shadow, shadowScale, 0.2f).setLoopPingPong(1);
    }
}
