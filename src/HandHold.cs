using UnityEngine;

public class HandHold : MonoBehaviour {
	
	/// <summary>
	/// The hand is tagged HandJoint while it grabs; on entering, it is hooked to this hold's joint.
	/// </summary>
	void OnTriggerEnter(Collider other){
		if (other.tag == "HandJoint"){
			Camera.main.GetComponent<Controller>().HandHooked(GetComponent<FixedJoint>());
		}
	}
}
