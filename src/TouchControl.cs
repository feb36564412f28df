/*
 * Turns touches into leg commands: each touch is raycast against layer 9, hits tagged "Left" or
 * "Right" call the Controller on the main camera, and no touches lowers both legs.
 */
using UnityEngine;

public class TouchControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
	}
	
	// Update is called once per frame
	void Update () {
		if (Camera.main.GetComponent<Controller>()){
			int touchCount = Input.touchCount;
			
			for (int i = 0;i < touchCount;i++){
				int layerMask = 1 << 9;
				
				Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
				RaycastHit hit;
				// Untagged hits are ignored; several touches on one side call that foot once per
				// touch.
				if (Physics.Raycast(ray,out hit,Mathf.Infinity,layerMask) && hit.collider.tag != "Untagged"){
					if (hit.collider.tag == "Left"){
						Camera.main.GetComponent<Controller>().LeftFoot();
					}
					if (hit.collider.tag == "Right"){
						Camera.main.GetComponent<Controller>().RightFoot();
					}
				}
			}
			
			if (touchCount <= 0){
				Camera.main.GetComponent<Controller>().LowerLegLeft();
				Camera.main.GetComponent<Controller>().LowerLegRight();
			}
		}
	}
}
