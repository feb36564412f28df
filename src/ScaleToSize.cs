/*
 * Grows an object from zero to its starting scale, or with bShrink shrinks it to zero, changing
 * all three axes by fScaleSpeed per second, then removes only this component.
 */
using UnityEngine;

public class ScaleToSize : MonoBehaviour {
	
	private Vector3 origScale;
	public  bool bShrink;
	public float fScaleSpeed = 1;
	

	// Use this for initialization
	void Start () {
		origScale = transform.localScale;
		if (!bShrink){
			transform.localScale = Vector3.zero;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!bShrink){
			// Only the x axis is tested, so the last step can overshoot the target by up to one
			// frame's increment.
			if (transform.localScale.x < origScale.x){
				float scaleCalc = Time.deltaTime * fScaleSpeed;
				
				transform.localScale = new Vector3(transform.localScale.x + scaleCalc,
					transform.localScale.y + scaleCalc,
					transform.localScale.z + scaleCalc);
			}else{
				Destroy(this);
			}
		}else{
			if (transform.localScale.x  > 0){
				float scaleCalc = Time.deltaTime * fScaleSpeed;
				
				transform.localScale = new Vector3(transform.localScale.x - scaleCalc,
					transform.localScale.y - scaleCalc,
					transform.localScale.z - scaleCalc);
			}else{
				Destroy(this);
			}
		}
	}
}
