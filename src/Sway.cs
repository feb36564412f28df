/*
 * Rocks an object by writing a swinging angle, between about -fRotRange and +fRotRange degrees,
 * straight into one Euler axis chosen by iAxis (0 z, 1 y, 2 x), leaving the other two angles
 * unchanged.
 */
using UnityEngine;

public class Sway : MonoBehaviour {
	
	private float fRotValue;
	private bool bRotUp = true;

	public  float fRotSpeed = 0.05f;
	public  float fRotRange = 0.05f;
	public  bool bRandomize;
	public  int iAxis;
	
	private float fOrigRotSpeed = 0.05f;
	private float fOrigRotRange = 0.02f;
	public  float fRandomizeRange = 0.01f;
	
	// Use this for initialization
	void Start () {
		
		fOrigRotRange = fRotRange;
		fOrigRotSpeed = fRotSpeed;
		
		if (bRandomize){
			RandomizeValues();
		
			// The integer Random.Range excludes its upper bound, so rndDir is 0 or 1 and half of
			// randomized objects start swinging downward.
			int rndDir = Random.Range(0,2);
			if (rndDir == 1){
				bRotUp = false;
			}
		}
		
	}
	
	void RandomizeValues(){
		fRotSpeed = fOrigRotSpeed + Random.Range(-fRandomizeRange,fRandomizeRange);
		fRotRange = fOrigRotRange + Random.Range(-fRandomizeRange,fRandomizeRange);
	}
	
	// Update is called once per frame
	void Update () {
		float fLastValue = fRotValue;
		if (bRotUp){
			fRotValue += fRotSpeed * Time.deltaTime;
		}else{
			fRotValue -= fRotSpeed * Time.deltaTime;
		}
		
		// The value is not clamped at the limits, so it overshoots by up to one frame's step
		// before turning back.
		if (fRotValue > fRotRange && bRotUp){
			bRotUp = false;
		}
		if (fRotValue < -fRotRange && !bRotUp){
			bRotUp = true;
		}
		
		// Re-randomizes each time the value crosses zero.
		if ((fLastValue < 0) != (fRotValue < 0) && bRandomize)
			RandomizeValues();
		
		if (iAxis == 0)
			transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,fRotValue);
		else if (iAxis == 1)
			transform.eulerAngles = new Vector3(transform.eulerAngles.x,fRotValue,transform.eulerAngles.z);
		else if (iAxis == 2)
			transform.eulerAngles = new Vector3(fRotValue,transform.eulerAngles.y,transform.eulerAngles.z);
		
	}
}
