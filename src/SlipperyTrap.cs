using UnityEngine;

public class SlipperyTrap : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Any collider entering the trigger calls Death, not only the player.
	/// </summary>
	void OnTriggerEnter(){
		Camera.main.GetComponent<Controller>().Death();
	}
}
