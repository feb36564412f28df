/*
 * Keeps a text bubble at a target's height and depth plus targetOffset with x fixed at 0,
 * defaulting to the object named "head"; it is destroyed on death, and Disappear shrinks it before
 * destroying it after 0.15 seconds.
 */
using UnityEngine;

public class TutorialBubble : MonoBehaviour {
	
	public Transform targetTrans;
	public Vector3 targetOffset;
	public TextMesh textString;
	

	private bool bDisappeared;
	
	// Use this for initialization
	void Start () {
		if (targetTrans == null){
			targetTrans = GameObject.Find("head").transform;
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 targetPos = targetTrans.position + targetOffset;
		transform.position = new Vector3(0,targetPos.y,targetPos.z);
		
		if (Camera.main.GetComponent<Controller>().bDead){
			Destroy(gameObject);
		}
	}
	
	public void Disappear(){
		if (!bDisappeared){
			bDisappeared = true;
			Destroy(gameObject,0.15f);
			gameObject.AddComponent<ScaleToSize>();
			gameObject.GetComponent<ScaleToSize>().bShrink = true;
			gameObject.GetComponent<ScaleToSize>().fScaleSpeed = 25;
		}
	}
}
