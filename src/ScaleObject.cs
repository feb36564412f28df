/*
 * Pulses an object's scale by adding a value that swings between -fScaleRange and +fScaleRange at
 * fScaleSpeed per second; with bRandomize, speed and range are redrawn around their inspector
 * values at each turn.
 */
using UnityEngine;

public class ScaleObject : MonoBehaviour {
	
	private float fScaleValue;
	private bool bScaleUp = true;

	public float fScaleSpeed = 0.05f;
	public float fScaleRange = 0.02f;
	public bool bRandomize;
	
	private float fOrigScaleSpeed = 0.05f;
	private float fOrigScaleRange = 0.02f;
	public  float fRandomizeRange = 0.01f;
	
	void Start () {
		fOrigScaleRange= fScaleRange;
		fOrigScaleSpeed = fScaleSpeed;
		
		if (bRandomize){
			RandomizeValues();
		}
	}
	
	void RandomizeValues(){
		fScaleSpeed= fOrigScaleSpeed + Random.Range(-fRandomizeRange,fRandomizeRange);
		fScaleRange= fOrigScaleRange + Random.Range(-fRandomizeRange,fRandomizeRange);
	}
	
	void Update () {
		if (bScaleUp){
			fScaleValue += fScaleSpeed * Time.deltaTime;
		}else{
			fScaleValue -= fScaleSpeed * Time.deltaTime;
		}
		
		if (fScaleValue > fScaleRange && bScaleUp){
			bScaleUp = false;
			fScaleValue = fScaleRange;
			if (bRandomize){
				RandomizeValues();
			}
		}else if (fScaleValue < -fScaleRange && !bScaleUp){
			bScaleUp = true;
			fScaleValue = -fScaleRange;
			if (bRandomize){
				RandomizeValues();
			}
		}
		
		// The value is added on top of the current scale each frame rather than to a stored base,
		// so scale follows the running sum; nothing is applied while paused.
		if (Time.timeScale > 0)
		transform.localScale = new Vector3(transform.localScale.x + fScaleValue,transform.localScale.y + fScaleValue,transform.localScale.z + fScaleValue);
	}
}
