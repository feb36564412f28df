/*
 * Slides a platform along its local x axis between fixed limits, pausing fSwitchDirDelay seconds
 * at each end before reversing; movement can wait fStartupDelay seconds at start. Once the
 * Controller on the main camera reports bDead, sliding stops and the platform is drawn back out
 * past fMinX.
 */
using UnityEngine;
using System.Collections;

public class SlidingPlatform : MonoBehaviour {
	
	private bool bInside;
	private bool bChangingDirection;
	
	public  float fStartupDelay;
	
	private bool bEnabled = true;
	
	void Start () {
		if (fStartupDelay > 0){
			bEnabled = false;
			StartCoroutine("StartupDelay");
		}
	}
	
	IEnumerator StartupDelay(){
		yield return new WaitForSeconds(fStartupDelay);
		bEnabled = true;
	}
	
	private float fMinX = -0.7f;
	private float fMaxX = 0.05f;
	
	public float fSpeed = 2f;
	public float fSwitchDirDelay = 3f;
	
	// Update is called once per frame
	void Update () {
		if (bEnabled){
		if (!bChangingDirection){
			if (!bInside) {
				transform.Translate(Vector3.left * fSpeed * Time.deltaTime);
				
				if (transform.localPosition.x < fMinX && !bChangingDirection){
					// The coroutine sets bChangingDirection at once, which stops Update from
					// moving or starting a second coroutine during the wait.
					StartCoroutine("ChangeDirection");
				}
			}else{
				transform.Translate(-Vector3.left * fSpeed * Time.deltaTime);
				
				if (transform.localPosition.x > fMaxX && !bChangingDirection){
					StartCoroutine("ChangeDirection");
				}
			}
		}
		}
		
		if (Camera.main.GetComponent<Controller>().bDead){
			bEnabled = false;
			if (transform.localPosition.x > fMinX)
				transform.Translate(Vector3.left * fSpeed * Time.deltaTime);
		}
	}
	
	IEnumerator ChangeDirection(){
		bChangingDirection = true;
		yield return new WaitForSeconds(fSwitchDirDelay);
		if (bInside){
			bInside = false;
		}else{
			bInside = true;
		}
		bChangingDirection = false;
	}
}
