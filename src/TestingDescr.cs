/*
 * Starts a move tween, keeps its id, and later logs the descriptor and running state looked up by
 * that id.
 */
using UnityEngine;

public class TestingDescr : MonoBehaviour {

	private int tweenId;
	public GameObject go;

	
	public void startTween () {
		tweenId = LeanTween.moveX(go, 10f,1f).id;
		Debug.Log("tweenId:" + tweenId);
	}

	/// <summary>
	/// If startTween has not run, tweenId is still 0 when this looks it up.
	/// </summary>
	public void checkTweenDescr(){
		LTDescr d = LeanTween.descr( tweenId );
		Debug.Log("descr:" + d);
		Debug.Log("isTweening:" + LeanTween.isTweening(tweenId));
	}
	
}
