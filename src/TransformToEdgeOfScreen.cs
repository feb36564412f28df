/*
 * Pins an object to a screen edge by converting its position to viewport space, setting x to
 * fOffSet from the left or right edge and converting back, keeping its viewport height and camera
 * depth. For control buttons, the saved "control_layout" preference first shrinks them and nudges
 * them vertically.
 */
using UnityEngine;

public class TransformToEdgeOfScreen : MonoBehaviour {
	
	public bool bControlButtonLeft;
	public bool bControlButtonRight;
	
	public bool bAlignToLeft = true;
	public  float fOffSet = 0.5f;
	
	void Start(){
		if (bControlButtonLeft){
			if (PlayerPrefs.GetInt("control_layout") == 1){
				transform.localScale *= 0.6f;
				transform.position = new Vector3(transform.position.x,transform.position.y+0.2f,transform.position.z);
			}else if (PlayerPrefs.GetInt("control_layout") == 2){
				transform.localScale *= 0.6f;
				// Layout 2 sends the left button to the right edge; layout 1 leaves its alignment
				// as set in the inspector.
				bAlignToLeft = false;
				transform.position = new Vector3(transform.position.x,transform.position.y+0.2f,transform.position.z);
			}
			
		}else if (bControlButtonRight){
			if (PlayerPrefs.GetInt("control_layout") == 1){
				transform.localScale *= 0.6f;
				bAlignToLeft = true;
				transform.position = new Vector3(transform.position.x,transform.position.y-0.03f,transform.position.z);
			}else if (PlayerPrefs.GetInt("control_layout") == 2){
				transform.localScale *= 0.6f;
				transform.position = new Vector3(transform.position.x,transform.position.y-0.03f,transform.position.z);
			}
		}
		
		
		Vector3 vPos = Camera.main.WorldToViewportPoint(transform.position);
		if (bAlignToLeft){
			vPos.x = fOffSet;
		}else{
			vPos.x = 1 - fOffSet;
		}
		transform.position = Camera.main.ViewportToWorldPoint(vPos);
	}
}
