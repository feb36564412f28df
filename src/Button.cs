/*
 * Drives the clickable menu, shop and in-game buttons, choosing each button's behaviour from the
 * string in sLevelID. Start sets labels and visuals from PlayerPrefs, and OnMouseDown gates the
 * click. ButtonPressed does the immediate work and starts StartDelay, which shrinks the button for
 * 0.1 seconds, performs delayed actions, waits one more second and then finishes. Settings,
 * accessory ownership and the medal balance live in PlayerPrefs, while the static iAcc and
 * bEnabled are shared by all Button instances. An ID that no branch claims is treated as a scene
 * name and loaded.
 */
using UnityEngine;
using System.Collections;

public class Button : MonoBehaviour {
	/// <summary>
	/// Selects the branch in each method and, for an ID with no special handling, names the scene
	/// loaded after the press, so the default opens LevelSelect.
	/// </summary>
	public string sLevelID = "LevelSelect";
	
	/// <summary>
	/// When true, clicks are ignored unless the main camera has a Controller whose bDead is false.
	/// </summary>
	public bool bIngameButton = true;
	/// <summary>
	/// Static, so clearing it blocks clicks on all Button instances at once.
	/// </summary>
	public static bool bEnabled = true;
	
	/// <summary>
	/// Pause menu objects; each is null-checked before use, so any may be left unassigned.
	/// </summary>
	public GameObject butPause_Resume, butPause_Exit, butPause_Pause, butPause_Restart;
	
	/// <summary>
	/// Captured in Start so the press animation can shrink to 90% and then restore the exact size.
	/// </summary>
	private Vector3 origScale;
	
	public TextMesh buttonText;
	public GameObject accTopHat;
	public GameObject accMonocle;
	public GameObject accEyepatch;
	public GameObject accBoxingGlove;
	/// <summary>
	/// Highest carousel index; iAcc wraps between 0 and this value.
	/// </summary>
	private int iMaxAcc = 3;
	/// <summary>
	/// Static carousel position shared by the next and prev buttons so both step the same index;
	/// AccSwitch maps 0 to 3 onto the four accessory objects.
	/// </summary>
	public static int iAcc;
	
	/// <summary>
	/// Destroyed in Start once the item is owned, so a price shows only for items not yet bought.
	/// </summary>
	public GameObject priceTag;
	
	/// <summary>
	/// Looked up by name in Start, and only by the matching buy_item button; other IDs leave these
	/// null.
	/// </summary>
	private GameObject acc_TopHat;
	private GameObject acc_Monocle;
	private GameObject acc_Eyepatch;
	private GameObject acc_BoxingGlove_Left;
	private GameObject acc_BoxingGlove_Right;
	
	/// <summary>
	/// Confirmation panel for buying endless mode, opened by the ENDLESS button while that mode is
	/// locked.
	/// </summary>
	public GameObject unlockEndless;
	/// <summary>
	/// Failure message object, shown when a purchase lacks medals and hidden again by OnEnable or
	/// after a delay.
	/// </summary>
	public GameObject endlessInvalidBuy;
	
	void Start () {
		
		origScale = transform.localScale;
		
		// Time scale persists across scene loads, so this undoes a pause (timeScale 0) left over
		// from the previous scene.
		Time.timeScale = 1;
		
		
		if(sLevelID == "Options_MusicToggle"){
			// The stored flag is inverted: 0 means music on and 1 means off, and a missing key
			// reads as 0, so music defaults to on.
			if(PlayerPrefs.GetInt("music_enabled")==0)
			{
				MusicPlayer.bEnabled = true;
				gameObject.GetComponent<TextMesh>().text = "music [enabled]";
				GameObject.Find("MusicPlayer").GetComponent<MusicPlayer>().SetMusic();
			}else{
				MusicPlayer.bEnabled = false;
				gameObject.GetComponent<TextMesh>().text = "music [disabled]";
				GameObject.Find("MusicPlayer").GetComponent<MusicPlayer>().SetMusic();
			}
		}else if(sLevelID == "Options_Shadows"){
			// Uses the same inverted encoding as music: 0 or unset means shadows on;
			// GlobalLighting is asked to refresh in either case.
			if(PlayerPrefs.GetInt("shadows_enabled")==0)
			{
				gameObject.GetComponent<TextMesh>().text = "shadows [enabled]";
				GameObject.FindWithTag("GlobalLight").GetComponent<GlobalLighting>().UpdateLighting();
			}else{
				gameObject.GetComponent<TextMesh>().text = "shadows [disabled]";
				GameObject.FindWithTag("GlobalLight").GetComponent<GlobalLighting>().UpdateLighting();
			}
		}else if(sLevelID == "Options_ControlLayout"){
			// Layout values are 0 classic, 1 left and 2 right; any other stored value leaves the
			// label untouched.
			if(PlayerPrefs.GetInt("control_layout")==0)
			{
				gameObject.GetComponent<TextMesh>().text = "control layout [classic]";
			}else if(PlayerPrefs.GetInt("control_layout")==1){
				gameObject.GetComponent<TextMesh>().text = "control layout [align left]";
			}else if(PlayerPrefs.GetInt("control_layout")==2){
				gameObject.GetComponent<TextMesh>().text = "control layout [align right]";
			}
		}else if(sLevelID == "buy_item_next" || sLevelID == "buy_item_prev"){
			// The shop opens on its first panel, so the shared index starts there too.
			iAcc = 0;
		}else if(sLevelID == "buy_item_00"){
			
			// The accessory is found before it can be hidden, because GameObject.Find only returns
			// active objects.
			acc_TopHat = GameObject.Find("acc_tophat");
			
			// Three states: not owned shows BUY and hides the accessory, owned and worn shows
			// REMOVE, and owned but not worn shows ADD and hides it.
			if(PlayerPrefs.GetInt("acc_unlocked_00")==1)
			{
				Destroy(priceTag);
				if(PlayerPrefs.GetInt("acc_enabled_00")==1)
				{
					buttonText.text = "REMOVE";
				}else{
					buttonText.text = "ADD";
					acc_TopHat.SetActive(false);
				}
			}else{
				buttonText.text = "BUY";
				acc_TopHat.SetActive(false);
			}
		}else if(sLevelID == "buy_item_01"){
				acc_Monocle = GameObject.Find("acc_monocle");
			
			if(PlayerPrefs.GetInt("acc_unlocked_01")==1)
			{
				Destroy(priceTag);
				if(PlayerPrefs.GetInt("acc_enabled_01")==1)
				{
					buttonText.text = "REMOVE";
				}else{
					buttonText.text = "ADD";
					acc_Monocle.SetActive(false);
				}
			}else{
				buttonText.text = "BUY";
				acc_Monocle.SetActive(false);
			}
				// This button's parent is hidden, so of the four buy items only item 00's group
				// starts visible.
				gameObject.transform.parent.gameObject.SetActive(false);
		}else if(sLevelID == "buy_item_02"){
				acc_Eyepatch = GameObject.Find("acc_eyepatch");
			
			if(PlayerPrefs.GetInt("acc_unlocked_02")==1)
			{
				Destroy(priceTag);
				if(PlayerPrefs.GetInt("acc_enabled_02")==1)
				{
					buttonText.text = "REMOVE";
				}else{
					buttonText.text = "ADD";
					acc_Eyepatch.SetActive(false);
				}
			}else{
				buttonText.text = "BUY";
				acc_Eyepatch.SetActive(false);
			}
				gameObject.transform.parent.gameObject.SetActive(false);
		}else if(sLevelID == "buy_item_03"){
				// The boxing glove item covers two objects, left and right, which are shown and
				// hidden together.
				acc_BoxingGlove_Left = GameObject.Find("acc_boxingglove_left");
				acc_BoxingGlove_Right = GameObject.Find("acc_boxingglove_right");
			
			if(PlayerPrefs.GetInt("acc_unlocked_03")==1)
			{
				Destroy(priceTag);
				if(PlayerPrefs.GetInt("acc_enabled_03")==1)
				{
					buttonText.text = "REMOVE";
				}else{
					buttonText.text = "ADD";
					acc_BoxingGlove_Left.SetActive(false);
					acc_BoxingGlove_Right.SetActive(false);
				}
			}else{
				buttonText.text = "BUY";
				acc_BoxingGlove_Left.SetActive(false);
				acc_BoxingGlove_Right.SetActive(false);
			}
				gameObject.transform.parent.gameObject.SetActive(false);
		}else if(sLevelID == "SHOW_REPLAYS")
		{
			// Destroy is deferred to the end of the frame, so the colour changes below still run;
			// the result is a dimmed button with no collider, scaler or click handler.
			Destroy(gameObject.GetComponent<ScaleObject>());
			Destroy(collider);
			Destroy(this);
			// Keeps the material's RGB and sets alpha to 0.4.
			renderer.material.SetColor("_Color", new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, 0.4f));
			transform.GetChild(0).renderer.material.SetColor("_Color", new Color(0.7f, 0.7f, 0.7f, 0.4f));
		}else if(sLevelID == "SHOW_LAST_REPLAY")
		{
			Destroy(gameObject.GetComponent<ScaleObject>());
			Destroy(collider);
			Destroy(this);
			renderer.material.SetColor("_Color", new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, 0.4f));
		}
	}
	
	void OnEnable()
	{
		// Each time this object is activated, an earlier failure message is cleared and the button
		// becomes clickable again, because a failed attempt leaves its collider off until
		// StartDelay ends.
		if(sLevelID == "Endless_Buy_Yes"){
			endlessInvalidBuy.renderer.enabled = false;
			collider.enabled = true;
		}
		
	}
	
	void OnMouseDown()
	{
		
		if(bIngameButton){
			// The Controller presence check comes first, so bDead is never read from a missing
			// component.
			if(Camera.main.GetComponent<Controller>() && !Camera.main.GetComponent<Controller>().bDead && bEnabled){
				ButtonPressed();
			}	
		}else if(bEnabled){
			ButtonPressed();
		}
		
	}
	
	private void ButtonPressed()
	{
		
		
		// The collider is turned off to block repeat presses until StartDelay re-enables it or a
		// new scene loads.
		audio.Play();
		collider.enabled = false;
		// StartCoroutine runs StartDelay up to its first wait at once, so the button is already
		// shrunk when the branch below runs.
		StartCoroutine("StartDelay");
		
		// Pausing is split: here recording pauses, the curtain drops, the menu buttons appear and
		// the movement controls hide; StartDelay later enables Resume and freezes time.
		if(sLevelID == "PauseMenu"){
			if(Everyplay.IsSupported() && Everyplay.IsRecordingSupported() && Everyplay.IsRecording())
    		{
				Everyplay.PauseRecording();
			}
			
			GameObject.FindGameObjectWithTag("Curtain").GetComponent<Curtain>().PullDown();
			
			if(butPause_Resume)
				butPause_Resume.SetActive(true);
			
			if(butPause_Exit)
				butPause_Exit.SetActive(true);
			
			if(butPause_Restart)
				butPause_Restart.SetActive(true);
			
			
			GameObject.Find("ctrl_but_left").renderer.enabled = false;
			GameObject.Find("ctrl_but_right").renderer.enabled = false;
			
			GameObject.Find("pausemenu_text").renderer.enabled = true;
			
		}else if(sLevelID == "PauseMenu_Exit")
		{
			GameObject.FindGameObjectWithTag("Curtain").GetComponent<Curtain>().PullUp();
			// Time must be running before StartDelay's WaitForSeconds, which uses scaled time and
			// would never finish at timeScale 0; the next three IDs set it for the same reason.
			Time.timeScale = 1;
		}else if(sLevelID == "PauseMenu_Restart")
		{
			Time.timeScale = 1;
		}else if(sLevelID == "PauseMenu_LevelSelect")
		{
			Time.timeScale = 1;
		}else if(sLevelID == "LevelComplete_Next")
		{
			Time.timeScale = 1;
		}else if(sLevelID == "Options_MusicToggle"){
			// Toggles the inverted flag: reading 0 (on) writes 1 (off) and the reverse, then
			// updates the label and the player to match.
			if(PlayerPrefs.GetInt("music_enabled")==0)
			{
				MusicPlayer.bEnabled = false;
				PlayerPrefs.SetInt("music_enabled", 1);
				gameObject.GetComponent<TextMesh>().text = "music [disabled]";
				GameObject.Find("MusicPlayer").GetComponent<MusicPlayer>().SetMusic();
			}else{
				MusicPlayer.bEnabled = true;
				PlayerPrefs.SetInt("music_enabled", 0);
				gameObject.GetComponent<TextMesh>().text = "music [enabled]";
				GameObject.Find("MusicPlayer").GetComponent<MusicPlayer>().SetMusic();
			}
		}else if(sLevelID == "Options_Shadows"){
			if(PlayerPrefs.GetInt("shadows_enabled")==0)
			{
				PlayerPrefs.SetInt("shadows_enabled", 1);
				gameObject.GetComponent<TextMesh>().text = "shadows [disabled]";
				GameObject.FindWithTag("GlobalLight").GetComponent<GlobalLighting>().UpdateLighting();
			}else{
				PlayerPrefs.SetInt("shadows_enabled", 0);
				gameObject.GetComponent<TextMesh>().text = "shadows [enabled]";
				GameObject.FindWithTag("GlobalLight").GetComponent<GlobalLighting>().UpdateLighting();
			}
		}else if(sLevelID == "Options_ControlLayout"){
			// Advances the layout from 0 to 1 to 2 and back to 0; a stored value outside that
			// range is left as is.
			if(PlayerPrefs.GetInt("control_layout")==0)
			{
				PlayerPrefs.SetInt("control_layout", 1);
				gameObject.GetComponent<TextMesh>().text = "control layout [align left]";
			}else if(PlayerPrefs.GetInt("control_layout")==1){
				PlayerPrefs.SetInt("control_layout", 2);
				gameObject.GetComponent<TextMesh>().text = "control layout [align right]";
			}else if(PlayerPrefs.GetInt("control_layout")==2){
				PlayerPrefs.SetInt("control_layout", 0);
				gameObject.GetComponent<TextMesh>().text = "control layout [classic]";
			}
		}else if(sLevelID == "buy_item_00"){
			// Owned items toggle between worn and not worn. Unowned items cost 5 medals: with 7
			// medals the item is bought and 2 remain, while with 4 the failure message shows.
			// Buying only marks the item owned (label ADD) and does not equip it.
			if(PlayerPrefs.GetInt("acc_unlocked_00")==1)
			{
				if(PlayerPrefs.GetInt("acc_enabled_00")==1)
				{
					buttonText.text = "ADD";
					acc_TopHat.SetActive(false);
					PlayerPrefs.SetInt("acc_enabled_00", 0);
				}else{
					buttonText.text = "REMOVE";
					acc_TopHat.SetActive(true);
					PlayerPrefs.SetInt("acc_enabled_00", 1);
				}
			}else if(PlayerPrefs.GetInt("total_medals")>=5){
				PlayerPrefs.SetInt("total_medals", PlayerPrefs.GetInt("total_medals")-5);
				PlayerPrefs.SetInt("acc_unlocked_00", 1);
				buttonText.text = "ADD";
			}else{
				// StartDelay hides this again after its one-second wait.
				endlessInvalidBuy.renderer.enabled = true;
			}
		}else if(sLevelID == "buy_item_01"){
			if(PlayerPrefs.GetInt("acc_unlocked_01")==1)
			{
				if(PlayerPrefs.GetInt("acc_enabled_01")==1)
				{
					buttonText.text = "ADD";
					acc_Monocle.SetActive(false);
					PlayerPrefs.SetInt("acc_enabled_01", 0);
				}else{
					buttonText.text = "REMOVE";
					acc_Monocle.SetActive(true);
					PlayerPrefs.SetInt("acc_enabled_01", 1);
				}
			}else if(PlayerPrefs.GetInt("total_medals")>=5){
				PlayerPrefs.SetInt("total_medals", PlayerPrefs.GetInt("total_medals")-5);
				PlayerPrefs.SetInt("acc_unlocked_01", 1);
				buttonText.text = "ADD";
			}else{
				endlessInvalidBuy.renderer.enabled = true;
			}
		}else if(sLevelID == "buy_item_02"){
			if(PlayerPrefs.GetInt("acc_unlocked_02")==1)
			{
				if(PlayerPrefs.GetInt("acc_enabled_02")==1)
				{
					buttonText.text = "ADD";
					acc_Eyepatch.SetActive(false);
					PlayerPrefs.SetInt("acc_enabled_02", 0);
				}else{
					buttonText.text = "REMOVE";
					acc_Eyepatch.SetActive(true);
					PlayerPrefs.SetInt("acc_enabled_02", 1);
				}
			}else if(PlayerPrefs.GetInt("total_medals")>=5){
				PlayerPrefs.SetInt("total_medals", PlayerPrefs.GetInt("total_medals")-5);
				PlayerPrefs.SetInt("acc_unlocked_02", 1);
				buttonText.text = "ADD";
			}else{
				endlessInvalidBuy.renderer.enabled = true;
			}
		}else if(sLevelID == "buy_item_03"){
			if(PlayerPrefs.GetInt("acc_unlocked_03")==1)
			{
				if(PlayerPrefs.GetInt("acc_enabled_03")==1)
				{
					buttonText.text = "ADD";
					acc_BoxingGlove_Left.SetActive(false);
					acc_BoxingGlove_Right.SetActive(false);
					PlayerPrefs.SetInt("acc_enabled_03", 0);
				}else{
					buttonText.text = "REMOVE";
					acc_BoxingGlove_Left.SetActive(true);
					acc_BoxingGlove_Right.SetActive(true);
					PlayerPrefs.SetInt("acc_enabled_03", 1);
				}
			}else if(PlayerPrefs.GetInt("total_medals")>=5){
				PlayerPrefs.SetInt("total_medals", PlayerPrefs.GetInt("total_medals")-5);
				PlayerPrefs.SetInt("acc_unlocked_03", 1);
				buttonText.text = "ADD";
			}else{
				endlessInvalidBuy.renderer.enabled = true;
			}
		}
		else if(sLevelID == "buy_item_next" || sLevelID == "buy_item_prev" ){
			
		}
		else if(sLevelID == "url_twitter" || sLevelID == "url_musopen" || sLevelID == "url_facebook" || sLevelID == "url_ixvarix" ){
			
		}else if(sLevelID == "ENDLESS"){
			// Only an unlocked endless mode drops the curtain here; in the locked case StartDelay
			// opens the purchase panel instead.
			if(PlayerPrefs.GetInt("endless_unlocked")==1)
			{
				GameObject.FindGameObjectWithTag("Curtain").GetComponent<Curtain>().PullDown();
			}
		}else if(sLevelID == "Endless_Buy_Yes" ||sLevelID == "Endless_Buy_No"){
			
		}else if(sLevelID == "SHOW_REPLAYS" ||sLevelID == "SHOW_LAST_REPLAY"){
			
		}else{
			// Default path: the ID is treated as a scene name, the curtain drops now and
			// StartDelay loads the scene about 1.1 seconds later.
			GameObject.FindGameObjectWithTag("Curtain").GetComponent<Curtain>().PullDown();
		}
		
	}
	
	private void AccSwitch()
	{
		// Shows exactly one of the four accessory previews for iAcc; a value outside 0 to 3
		// changes nothing.
		if(iAcc==0){
				accTopHat.SetActive(true);
				accMonocle.SetActive(false);
				accEyepatch.SetActive(false);
				accBoxingGlove.SetActive(false);
		}else if(iAcc == 1){
				accTopHat.SetActive(false);
				accMonocle.SetActive(true);
				accEyepatch.SetActive(false);
				accBoxingGlove.SetActive(false);
		}else if(iAcc == 2){
				accTopHat.SetActive(false);
				accMonocle.SetActive(false);
				accEyepatch.SetActive(true);
				accBoxingGlove.SetActive(false);
		}else if(iAcc == 3){
				accTopHat.SetActive(false);
				accMonocle.SetActive(false);
				accEyepatch.SetActive(false);
				accBoxingGlove.SetActive(true);
		}
	}
	
	
	private IEnumerator StartDelay()
	{
		// Press feedback: the button stays at 90% size for 0.1 seconds of scaled time.
		transform.localScale = origScale * 0.9f;
		yield return new WaitForSeconds(0.1f);
		transform.localScale = origScale;
		
		
		
		// Recording is ended before the scene changes, and a further 0.2 seconds pass before
		// loading.
		if(sLevelID == "PauseMenu_LevelSelect"){
				Camera.main.GetComponent<Controller>().EndRecording();
			
			yield return new WaitForSeconds(0.2f);
			Application.LoadLevel("LevelSelect");
		}else if(sLevelID == "PauseMenu_Restart"){
				Camera.main.GetComponent<Controller>().EndRecording();
				
				yield return new WaitForSeconds(0.2f);
				Application.LoadLevel(Application.loadedLevel);
		}else if(sLevelID == "LevelComplete_Next"){
				Time.timeScale = 1;
				// Loads the scene stored in Flag.levelToLoad straight after the press animation,
				// skipping the one-second wait.
				Application.LoadLevel(Flag.levelToLoad);
		}else if(sLevelID == "Options_MusicToggle"){
			// Settings buttons become clickable again after 0.1 seconds and then stop at the yield
			// break further down.
			collider.enabled = true;
		}else if(sLevelID == "Options_Shadows"){
			collider.enabled = true;
		}else if(sLevelID == "Options_ControlLayout"){
			collider.enabled = true;
		}else if(sLevelID == "buy_item_00"){
			collider.enabled = true;
		}else if(sLevelID == "buy_item_01"){
			collider.enabled = true;
		}else if(sLevelID == "buy_item_02"){
			collider.enabled = true;
		}else if(sLevelID == "buy_item_03"){
			collider.enabled = true;
		}else if(sLevelID == "buy_item_next"){
			// Wraps forward: from 3, iAcc becomes 4, exceeds iMaxAcc and resets to 0.
			iAcc++;
			if(iAcc > iMaxAcc){
				iAcc = 0;
			}
			AccSwitch();
			collider.enabled = true;
		}else if(sLevelID == "buy_item_prev"){
			// Wraps backward: from 0, iAcc becomes -1 and is set to iMaxAcc, which is 3.
			iAcc--;
			if(iAcc < 0){
				iAcc = iMaxAcc;
			}
			AccSwitch();
			collider.enabled = true;
		}else if(sLevelID == "url_twitter"){
			collider.enabled = true;
			// Each link button re-enables itself before handing a fixed address to
			// Application.OpenURL.
			Application.OpenURL("http://twitter.com/exampledeveloper");
		}else if(sLevelID == "url_musopen"){
			collider.enabled = true;
			Application.OpenURL("https://musopen.org/music/performer/example-performer/");
		}else if(sLevelID == "url_facebook"){
			collider.enabled = true;
			Application.OpenURL("http://www.facebook.com/deadlybulletgame");
		}else if(sLevelID == "url_ixvarix"){
			collider.enabled = true;
			Application.OpenURL("http://www.developer.example");
		}else if(sLevelID == "ENDLESS"){
			// A locked endless mode opens the purchase panel instead of loading the scene.
			if(PlayerPrefs.GetInt("endless_unlocked")!=1)
			{
				unlockEndless.SetActive(true);
			}
		}else if(sLevelID == "Endless_Buy_Yes"){
			// Unlocking costs 10 medals: with 12, 2 remain and the panel closes; with 9, the
			// failure message shows for 2 seconds and the balance is unchanged.
			if(PlayerPrefs.GetInt("total_medals")>=10){
				PlayerPrefs.SetInt("total_medals", PlayerPrefs.GetInt("total_medals")-10);
				PlayerPrefs.SetInt("endless_unlocked", 1);
				unlockEndless.SetActive(false);
			}else{
				endlessInvalidBuy.renderer.enabled = true;
				yield return new WaitForSeconds(2);
				endlessInvalidBuy.renderer.enabled = false;
			}
		}else if(sLevelID == "Endless_Buy_No"){
			collider.enabled = true;
			unlockEndless.SetActive(false);
		}else if(sLevelID == "SHOW_REPLAYS"){
			
			collider.enabled = true;
			
			if(Everyplay.IsSupported()){
				Everyplay.Show();
				
			}else{
				endlessInvalidBuy.renderer.enabled = true;
			}
			
		}else if(sLevelID == "SHOW_LAST_REPLAY"){
			collider.enabled = true;
			if(Everyplay.IsSupported()){
				Everyplay.PlayLastRecording();
			}
		}
		
		// One more second of scaled time passes before each branch's final step.
		yield return new WaitForSeconds(1f);
		
		// Reverses the pause: the menu buttons hide, Pause becomes clickable again, the controls
		// return, the pause text hides and recording resumes.
		if(sLevelID == "PauseMenu_Exit")
		{
			if(butPause_Resume)
				butPause_Resume.SetActive(false);
			
			if(butPause_Exit)
				butPause_Exit.SetActive(false);
			
			if(butPause_Restart)
				butPause_Restart.SetActive(false);
			
			if(butPause_Pause){
				butPause_Pause.SetActive(true);
				butPause_Pause.collider.enabled = true;
			}
			
			if(GameObject.Find("ctrl_but_left"))
				GameObject.Find("ctrl_but_left").renderer.enabled = true;
			
			if(GameObject.Find("ctrl_but_right"))
				GameObject.Find("ctrl_but_right").renderer.enabled = true;
			
			if(GameObject.Find("pausemenu_text"))
				GameObject.Find("pausemenu_text").renderer.enabled = false;
			
			if(Everyplay.IsSupported() && Everyplay.IsRecordingSupported()){
				Everyplay.ResumeRecording();
			}
		}else if(sLevelID == "PauseMenu")
		{
			if(butPause_Resume)
				butPause_Resume.collider.enabled = true;
			
			// Time freezes only now, after the waits above have finished, because a zero time
			// scale would stall them.
			Time.timeScale = 0;
		}else if(sLevelID == "Options_MusicToggle"){
			// Settings buttons stop here so they don't fall through to the final branch, which
			// would load a scene named after the ID.
			yield break;
		}
		else if(sLevelID == "Options_Shadows"){
			yield break;
		}
		else if(sLevelID == "Options_ControlLayout"){
			yield break;
		}
		else if(sLevelID == "buy_item_00"){
			// Re-enables the button a second time and hides any failure message left by a failed
			// purchase.
			collider.enabled = true;
			endlessInvalidBuy.renderer.enabled = false;
		}
		else if(sLevelID == "buy_item_01"){
			collider.enabled = true;
			endlessInvalidBuy.renderer.enabled = false;
		}
		else if(sLevelID == "buy_item_02"){
			collider.enabled = true;
			endlessInvalidBuy.renderer.enabled = false;
		}
		else if(sLevelID == "buy_item_03"){
			collider.enabled = true;
			endlessInvalidBuy.renderer.enabled = false;
		}
		else if(sLevelID == "buy_item_next"){
			collider.enabled = true;
		}
		else if(sLevelID == "buy_item_prev"){
			collider.enabled = true;
		}
		else if(sLevelID == "url_twitter"){
			collider.enabled = true;
		}
		else if(sLevelID == "url_musopen"){
			collider.enabled = true;
		}
		else if(sLevelID == "url_facebook"){
			collider.enabled = true;
		}
		else if(sLevelID == "url_ixvarix"){
			collider.enabled = true;
		}else if(sLevelID == "ENDLESS"){
			// The unlock is checked again at this point; if it is set, the scene named ENDLESS is
			// loaded.
			if(PlayerPrefs.GetInt("endless_unlocked")==1)
			{
				if(GameObject.Find("pausemenu_text"))
					GameObject.Find("pausemenu_text").renderer.enabled = false;
				Application.LoadLevel(sLevelID);
			}else{
				collider.enabled = true;
			}
		}else if(sLevelID == "Endless_Buy_Yes"){
			collider.enabled = true;
		}else if(sLevelID == "Endless_Buy_No"){
			collider.enabled = true;
		}else if(sLevelID == "SHOW_REPLAYS"){
			collider.enabled = true;
			endlessInvalidBuy.renderer.enabled = false;
		}else if(sLevelID == "SHOW_LAST_REPLAY"){
			collider.enabled = true;
		}else{
			if(GameObject.Find("pausemenu_text"))
				GameObject.Find("pausemenu_text").renderer.enabled = false;
			// Final step of the default path started in ButtonPressed.
			Application.LoadLevel(sLevelID);
		}
		
	}
}
