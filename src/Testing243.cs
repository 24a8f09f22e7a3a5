/*
 * Chains short LeanTween sequences at start so that a cube grows in two steps while a light's
 * range pulses up and back down.
 */
using UnityEngine;

public class Testing243 : MonoBehaviour {
	
	public GameObject cube1;
	public Light light;
	public RectTransform imageRectTransform;

	// Use this for initialization
	void Start () {
		// Scales to 3 over 0.1 s, then to 5.6 over 0.2 s.
		LeanTween.sequence().append(LeanTween.scale(cube1, Vector3.one*3f, 0.1f)).append(LeanTween.scale(cube1, Vector3.one*5.6f, 0.2f));
		// The range goes from 8 to 12 in 0.1 s and back to 8 in 0.2 s, so it ends in step with the
		// cube, at 0.3 s.
		LeanTween.sequence().append(LeanTween.value ( light.gameObject, delegate(float f ){ light.range = f; }, 8f,12f,.1f)).append(LeanTween.value ( light.gameObject, delegate(float f ){ light.range = f; }, 12f,8f,.2f));
	}
	
	// Update is called once per frame
	void Update () {
	}
}
