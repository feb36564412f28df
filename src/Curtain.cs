using UnityEngine;

public class Curtain : MonoBehaviour {
	
	public float fUpY = 6.0f;
	public float fDownY = 0.0f;
	public float fSpeed = 12.0f;
	
	private bool bDown;
	
	// Update is called once per frame
	void Update () {
		// Slides toward the chosen height; 6 units at 12 per second take 0.5 s, within the 1 s
		// that Button.StartDelay waits.
		float fTargetY = bDown ? fDownY : fUpY;
		transform.localPosition = new Vector3(transform.localPosition.x, Mathf.MoveTowards(transform.localPosition.y, fTargetY, fSpeed * Time.deltaTime), transform.localPosition.z);
	}
	
	public void PullDown(){
		bDown = true;
	}
	
	public void PullUp(){
		bDown = false;
	}
}
