using UnityEngine;

public class RotateTransform : MonoBehaviour {
	
	public Vector3 direction;
	public bool bLocalRotation;
	
	public float fSpeed = 15;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The direction is multiplied by fSpeed to give degrees per second, around local or world
		// axes.
		if (bLocalRotation){
			transform.Rotate(direction * fSpeed * Time.deltaTime);
		}else{
			transform.Rotate(direction * fSpeed * Time.deltaTime,Space.World);
		}
	}
}
