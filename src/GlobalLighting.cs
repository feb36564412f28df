using UnityEngine;

public class GlobalLighting : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		UpdateLighting();
	}
	
	public void UpdateLighting(){
		// A stored 0 means shadows on, as the shadows option writes it.
		if (PlayerPrefs.GetInt("shadows_enabled") == 0){
			GetComponent<Light>().shadows = LightShadows.Soft;
		}else{
			GetComponent<Light>().shadows = LightShadows.None;
		}
	}
}
