/*
 * Moves this object to x = 5 over 2 s and passes the string "hi" to tweenFinished when the move
 * ends.
 */
using UnityEngine;

public class Testing246 : MonoBehaviour {
	private float nextElapsed;
	public GameObject tweenAlpha;
	public float gameScale = 1f;
	
	// Testing tweenFinished with fake obj value
	void Start () {
		object testObj = "hi";
		LeanTween.moveX(gameObject, 5f, 2f).setOnComplete(tweenFinished, testObj );
	}

	void tweenFinished( object obj ){
		// The "as" cast gives null if the passed object is not a string.
		string val = obj as string;
	}
	
}
