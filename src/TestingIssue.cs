/*
 * Creates two opposing move tweens on one object and pauses both at once. Pressing A resumes the
 * move toward (100,100,100), and pressing D resumes the move back to the origin.
 */
using UnityEngine;

public class TestingIssue : MonoBehaviour {


	private LTDescr lt;
	private LTDescr ff;

	private int id;
	private int fid;

    void Start () {
		// Initialised before any tween is created.
		LeanTween.init();
		lt = LeanTween.move(gameObject, 100f * Vector3.one, 2f);
		id = lt.id;
		LeanTween.pause(id);

		ff = LeanTween.move(gameObject, Vector3.zero, 2f);
		fid = ff.id;
		LeanTween.pause(fid);
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.A)){
			LeanTween.resume(id);
		}

		if(Input.GetKeyDown(KeyCode.D)){
			LeanTween.resume(fid);
		}
	}
}
