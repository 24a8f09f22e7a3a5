/*
 * Tweens a color from red to green over 1 s and logs each step together with a parameter array.
 */
using UnityEngine;

public class TestingColorTweening : MonoBehaviour {

	// Use this for initialization
	void Start () {
		LeanTween.value(gameObject,Color.red,Color.green,1f).setOnUpdate( OnTweenUpdate ).setOnUpdateParam(new object[]{"" + 2} );
	}
	
	void OnTweenUpdate(Color update, object obj){
		// The update parameter must be an object array; here its first element is the string "2".
		object[] objs =  obj as object[];
		Debug.Log("update:" + update + " obj:" + objs[0]);
	}
}
