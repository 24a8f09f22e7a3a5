/*
 * Jumps a 10 s move tween to its midpoint and pauses it, then resumes it once after 5 real
 * seconds. Meanwhile it punches each scale axis of a second object.
 */
using UnityEngine;

public class TestingIssue2 : MonoBehaviour {
	
	public RectTransform rect;	

	public GameObject go;
	public GameObject go2;

    
    LTDescr descr;
    bool set = false;  // just used for testing

    void Start () {
        descr = LeanTween.move(go, new Vector3 (0f, 0f, 100f ), 10f);
        // Setting passed to 5 and calling updateNow applies the pose for 5 of the 10 seconds.
        descr.passed = 5f;
        descr.updateNow();
        descr.pause();

        // Targets come from the scale at start: a scale of 2 on an axis gives a target of 3.
        LeanTween.scaleX(go2, (go2.transform.localScale*1.5f).x , 15f ).setEase(LeanTweenType.punch);
        LeanTween.scaleY(go2, (go2.transform.localScale*1.5f).y , 15f ).setEase(LeanTweenType.punch);
        LeanTween.scaleZ(go2, (go2.transform.localScale*1.5f).z , 15f ).setEase(LeanTweenType.punch);
    }

    void Update () {
        // Unscaled time is used, so time scaling does not delay the check; the flag ensures only
        // one resume.
        if(Time.unscaledTime > 5f && !set ){
            set = true;
            descr.resume();
            Debug.Log("resuming");
        }
    }
}
