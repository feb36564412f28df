using UnityEngine;

public class Flag : MonoBehaviour {
	
	/// <summary>
	/// Read by the LevelComplete_Next button.
	/// </summary>
	public static string levelToLoad;
	
	public string sNextLevel = "LevelSelect";
	
	private bool bReached;
	
	/// <summary>
	/// The player's first touch ends the act. The button gate stays closed until the star count ends.
	/// </summary>
	void OnTriggerEnter(Collider other){
		if (other.tag == "Player" && !bReached){
			bReached = true;
			levelToLoad = sNextLevel;
			Button.bEnabled = false;
			Camera.main.GetComponent<Controller>().LevelComplete();
		}
	}
}
