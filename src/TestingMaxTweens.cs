/*
 * Creates 20 delayed cube move tweens while the time scale is held at 0, so that they run only on
 * estimated real time.
 */
using UnityEngine;

public class TestingMaxTweens : MonoBehaviour {

	private int tweenIter;


	void Awake () {
		// Limits the tween capacity to 20; this runs in Awake, before Update creates any tweens.
		LeanTween.init(20);
	}
	
	void Update () {
		if(tweenIter<20){
			GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube); Destroy(go.GetComponent(typeof(BoxCollider)));
			LeanTween.moveX( go, 100f, 2f ).setUseEstimatedTime(true).setOnComplete(()=>{ Debug.Log("finishes Time:" + Time.timeScale); }).setDelay(0.1f);
			tweenIter++;
		}

		// This is set every frame, so tweens that do not use estimated time would never advance.
		Time.timeScale = 0f;
	}

}
