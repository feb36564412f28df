using UnityEngine;

public class MusicPlayer : MonoBehaviour {
	
	public static bool bEnabled = true;
	
	// Use this for initialization
	void Start () {
		// A stored 0 means on, as the music option writes it.
		bEnabled = PlayerPrefs.GetInt("music_enabled") == 0;
		SetMusic();
	}
	
	public void SetMusic(){
		if (bEnabled){
			if (!audio.isPlaying)
				audio.Play();
		}else{
			audio.Stop();
		}
	}
}
