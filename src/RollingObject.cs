/*
 * Rolls a rigidbody along the z axis once bAutostart is set, either in the inspector or by a
 * "Player"-tagged collider entering its trigger, and caps its speed each frame; bBoss reverses the
 * direction, halves the push and lowers the cap.
 */
using UnityEngine;

public class RollingObject : MonoBehaviour {
	
	public bool bAutostart;
	public bool bBoss;
	
	private float fRollSpeed= 5f;
	
	// Update is called once per frame
	void Update () {
		if (!bBoss){
			rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity,5.5f);
		}else{
			rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity,4.5f);
		}
	}
	
	void FixedUpdate(){
		if (bAutostart){
			if (!bBoss){
				rigidbody.AddForce(-Vector3.forward * fRollSpeed * Time.deltaTime,ForceMode.VelocityChange);
			}else{
				rigidbody.AddForce(Vector3.forward * (fRollSpeed / 2)  * Time.deltaTime,ForceMode.VelocityChange);
			}
		}
	}
	
	void OnTriggerEnter(Collider other){
		// Removing the collider and resetting the layer makes the trigger start the roll only
		// once.
		if (other.tag == "Player" && !bAutostart){
			bAutostart = true;
			if (gameObject.GetComponent<BoxCollider>() ){
				Destroy(gameObject.GetComponent<BoxCollider>() );
			}else if (gameObject.GetComponent<SphereCollider>() ){
				Destroy(gameObject.GetComponent<SphereCollider>() );
			}
			gameObject.layer = 0;
		}
	}
}
