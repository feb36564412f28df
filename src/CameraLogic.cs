/*
 * Follows the target in y and z at a fixed offset while x stays at offset.x, either snapping each
 * frame or easing a tenth of the way.
 */
using UnityEngine;

public class CameraLogic : MonoBehaviour {
	
	public Transform target;
	public Vector3 offset;
	
	public bool bSmoothCamera = true;
	
	void Start () {
		
		
	
	}
	
	void Update () {
		
		if(bSmoothCamera){
			transform.position = Vector3.Lerp(transform.position, new Vector3(offset.x, target.position.y+offset.y, target.position.z+offset.z), 0.1f);
		}else{
			transform.position = new Vector3(offset.x, target.position.y+offset.y, target.position.z+offset.z);
		}
	
	}
}
