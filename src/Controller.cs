/*
 * Drives a two-legged character whose feet are moved by scripted translation and whose body hangs
 * from physics joints. On-screen buttons call LeftFoot/RightFoot to raise a foot and
 * LowerLegLeft/LowerLegRight on release. Each Update then runs the timer HUD, ControlBindings
 * (mouse-driven hand grab), FeetTranslation (foot motion), CheckGround (ground raycasts, landings,
 * falling deaths) and CheckState (leg-split danger, death, endless scrolling). These steps share a
 * set of boolean flags plus fFootTrans, which together decide which input is accepted. Death hands
 * off to the Restart coroutine, LevelComplete awards stars saved in PlayerPrefs, and endless mode
 * runs a self-restarting obstacle spawner.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Controller : MonoBehaviour
{

	/// <summary>
	/// Upward offset for each foot's ground ray, so the ray starts 1.7 units above the foot and can
	/// find ground slightly higher than the foot itself.
	/// </summary>
	private const float fTorsoTrans = 1.7f;

	public Transform foot_l;
	public Transform foot_r;
	public Transform torso;
	public Transform hand_r;
	public GameObject handConstraint;
	public GameObject pelvisConstraint;
	public Material playerMat;
	public GameObject ctrl_but_left;
	public GameObject ctrl_but_right;
	public GameObject level_complete;
	public GameObject mask1;
	public GameObject mask2;
	public GameObject mask3;
	public GameObject fail_buttons;
	public GameObject ctrl_but_steps;
	public GameObject ctrl_but_time;
	public GameObject audio_footstep;
	public GameObject audio_footraise;
	public GameObject audio_gasp;
	public GameObject audio_failure;
	public GameObject audio_snap;
	public GameObject audio_jump;
	public GameObject audio_starget;
	/// <summary>
	/// Set in Start when the step or time star for this level is already saved; the HUD then shows
	/// plain counts with no target and no red warning.
	/// </summary>
	private bool bStepsDone = false;
	private bool bTimeDone = false;
	public GameObject particle_snap; 
	public GameObject fail;

	public bool bMoveLeftLeg = false;
	public bool bMoveRightLeg = false;
	public bool bMoveLeftLegUp = false;
	public bool bMoveRightLegUp = false;
	/// <summary>
	/// True while the hand constraint is active; LeftFoot and RightFoot refuse input during that
	/// time.
	/// </summary>
	private bool bHandInUse = false;
	/// <summary>
	/// Recomputed every non-hooked frame in FeetTranslation: true when the left foot's z is ahead
	/// of the right foot's.
	/// </summary>
	private bool bLeftFirst = false;
	private float fDragTime;
	/// <summary>
	/// Ground heights found by CheckGround's raycasts, or -100 when nothing lies below that foot.
	/// </summary>
	private float fLeftFootGroundY;
	private float fRightFootGroundY;
	public TextMesh go;
	public TextMesh time;
	public TextMesh steps;
    public bool bDead = false;
	public bool bDanger = false;
	public bool bHooked = false;
	public bool bGasp = false;
	/// <summary>
	/// Makes each press count at most one step; the grounding methods set it and
	/// LowerLegLeft/LowerLegRight clear it.
	/// </summary>
	public bool bStepAdded = false;
	/// <summary>
	/// Set by LeftFoot/RightFoot and cleared on release, so a release can trigger Jump only after a
	/// matching press.
	/// </summary>
	public bool bLeftPressed = false;
	public bool bRightPressed = false;
	private bool bLeftDanger = false;
	private bool bRightDanger = false;
	private bool bJumping = false;
    private int iCurrentSteps = 0;

	/// <summary>
	/// Foot spacing measured at Start and again on each foot raise; it scales the forward stride in
	/// FeetTranslation.
	/// </summary>
	private float fDistanceBetweenLegs = 1.0f;
	/// <summary>
	/// Seconds since level load, refreshed each Update until death; the time star and the endless
	/// best time are judged from it.
	/// </summary>
	private float fCurrentTime = 10;
	/// <summary>
	/// Reset to 1 whenever the feet are under 3.3 apart and drained by 3.6 per second while an
	/// over-reached front leg is held. At zero CheckState kills the player, so straining lasts
	/// about 0.28 s.
	/// </summary>
	private float fStretchHealth = 1.0f;
	/// <summary>
	/// Stride multiplier. It sits at 1.0 when idle, grows by fFootTransIncrement per second while a
	/// leg moves, and is reset to 1.0 on landing. Foot input is only accepted at exactly 1.0. With
	/// the increment at 8 it passes 2.8, the jump cutoff, after about 0.23 s.
	/// </summary>
	private float fFootTrans = 1.0f;
	private float fFootTransIncrement = 8.0f;
	private float fFootRaiseSpeed = 4.6f;
	private float fFootLowerSpeed = 9.0f;
	/// <summary>
	/// Joint given by HandHooked. While hooked, FeetTranslation connects the hand to it every
	/// frame, and ControlBindings disconnects it on release.
	/// </summary>
	private FixedJoint hangingTarget;

	public int iTargetSteps = 10;
	public int iTargetSeconds = 20;

	public string iActName = ""; 

	/// <summary>
	/// Recomputed every hooked frame; false when nothing lies within 3 units below the right foot,
	/// and releasing the hand then kills the player.
	/// </summary>
	private bool bSafeHangLand = true;

	public bool bEndlessMode = false;
	public float fEndlessMovingSpeed = 1.0f;
	public GameObject Tile;
    public GameObject Pedestal;
    public GameObject Flag;
    public GameObject Barrel;
	public GameObject Sandbag;
	/// <summary>
	/// Spawns since the last speed increase in endless mode.
	/// </summary>
	private int iSpawnedObjects;
	private int iBestLocalTime = 0;

	void Start(){

		// Measures the starting stride before any input arrives.
		fDistanceBetweenLegs = Vector3.Distance(foot_l.position, foot_r.position);

		if (!bEndlessMode) {
			// An already-earned star dims its button to half alpha, greys its child, and switches
			// the step HUD to a plain count.
			if (PlayerPrefs.GetInt (Application.loadedLevelName + "_star_steps") == 1) {
				ctrl_but_steps.renderer.material.SetColor ("_Color", new Color (ctrl_but_steps.renderer.material.color.r, ctrl_but_steps.renderer.material.color.g, ctrl_but_steps.renderer.material.color.b, 0.5f));
				ctrl_but_steps.transform.GetChild (0).renderer.material.SetColor ("_Color", new Color (0.7f, 0.7f, 0.7f, 0.5f));
				bStepsDone = true;
			}
		
			if (PlayerPrefs.GetInt (Application.loadedLevelName + "_star_time") == 1) {
				ctrl_but_time.renderer.material.SetColor ("_Color", new Color (ctrl_but_time.renderer.material.color.r, ctrl_but_time.renderer.material.color.g, ctrl_but_time.renderer.material.color.b, 0.5f));
				ctrl_but_time.transform.GetChild (0).renderer.material.SetColor ("_Color", new Color (0.7f, 0.7f, 0.7f, 0.5f));
				bTimeDone = true;
			}

			if (!bStepsDone) {
				steps.text = iCurrentSteps.ToString () + " / " + iTargetSteps.ToString ();
			} else {
				steps.text = iCurrentSteps.ToString ();
			}


		} else {

			// Endless mode has no step target, speeds up feet and stride growth, loads the saved
			// best time, and starts the spawn loop.
			steps.text = "" + iCurrentSteps.ToString();
			fFootTransIncrement = 10.0f;
			fFootRaiseSpeed = 5.3f;
			iBestLocalTime = PlayerPrefs.GetInt("best_local_time");
			StartCoroutine("EndlessRandomObstacle");
		
		}

		// Starts a recording only when the platform supports it and none is running.
		if (Everyplay.IsSupported () && Everyplay.IsRecordingSupported () && !Everyplay.IsRecording ()) {
			Everyplay.StartRecording ();
		}

		go.renderer.enabled = false;

		playerMat.SetColor ("_Color", Color.white);
		handConstraint.SetActive (false);
		// Runs once so both ground heights hold real raycast values before the first Update lowers
		// the feet toward them.
		CheckGround ();

	}

	IEnumerator EndlessRandomObstacle(){
		Quaternion rot = new Quaternion();
		// Integer Range excludes the upper bound, so this yields 0 to 3. Value 3 picks a tile at a
		// random height, 0 a barrel, 1 a sandbag and 2 a pedestal, all spawned at z 15.
		int iRandomObj = UnityEngine.Random.Range(0, 4);

		if (iRandomObj > 2) {
			rot.eulerAngles = new Vector3 (270, 90, 0);	
			float fRandomY = UnityEngine.Random.Range (0.7f,1.3f);
			Instantiate (Tile, new Vector3 (-2, fRandomY, 15), rot);
		
		} else if (iRandomObj == 0) {
			rot.eulerAngles = new Vector3 (0, 90, 270);	
			Instantiate (Barrel, new Vector3 (-1.6f, 3.0f, 15), rot);
		} else if (iRandomObj == 1) {
			rot.eulerAngles = new Vector3 (270, 90, 0);	
			Instantiate (Sandbag, new Vector3 (0, 16.5f, 15), rot);
		} else if (iRandomObj == 2) {
			rot.eulerAngles = new Vector3 (-90, 0, 0);	
			float fRandomY = UnityEngine.Random.Range (1f,1.5f);

			Instantiate (Pedestal, new Vector3 (0.9f, fRandomY, 15), rot);
		}

		iSpawnedObjects++;

		// The wait shrinks as speed rises. At speed 1.0 it is 4 to 7 s; at the 2.5 cap it is 2.5
		// to 5.5 s.
		yield return new WaitForSeconds(5.0f + UnityEngine.Random.Range(0.0f, 3.0f) - fEndlessMovingSpeed);

		// Increment speed once more than 10 objects have spawned (max 2.5f)
		if (iSpawnedObjects > 10) {
			// The counter resets once it passes 10, so every 11th spawn adds 0.1 to the speed.
			// Going from 1.0 to the cap takes 15 such increases.
			iSpawnedObjects = 0;
			fEndlessMovingSpeed += 0.1f;
			if (fEndlessMovingSpeed > 2.5f) {
				fEndlessMovingSpeed = 2.5f;
			}
		}

		// Instead of looping, the coroutine starts a fresh copy of itself by name after each
		// spawn.
		StartCoroutine("EndlessRandomObstacle");
	}

	public void HideHUD(){
		steps.renderer.enabled = false;
		time.renderer.enabled = false;

	}

	public void EndRecording(){
		if (Everyplay.IsSupported () && Everyplay.IsRecordingSupported ()) {
			Everyplay.StopRecording ();
		}
	}

	public void LeftFoot(){
		// A 0.5 texture offset shows the pressed half of the button texture; LowerLegLeft restores
		// offset 0.
		ctrl_but_left.renderer.material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, 0));
		bLeftPressed = true;

		// Accepts a new step only when both legs are idle, the hand is free, the player is not
		// hooked, jumping or dead, and fFootTrans is back at its resting 1.0.
		if (!bMoveLeftLeg && !bMoveRightLeg && !bHandInUse && !bHooked && !bDead && !bJumping &&  !bLeftDanger && fFootTrans == 1.0f) {
			bRightDanger = false;
			Instantiate (audio_footraise, foot_l.position, transform.rotation);

			// Spacing is re-measured so this stride scales with where the feet stand now.
			fDistanceBetweenLegs = Vector3.Distance (foot_l.position, foot_r.position);
			bMoveLeftLeg = true;
			bMoveLeftLegUp = true;	
			
			fFootTrans = 1.0f;
		}
	}

	public void RightFoot(){
		ctrl_but_right.renderer.material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, 0));
		bRightPressed = true;

		// Mirror of the LeftFoot guard for the right leg.
		if (!bMoveLeftLeg && !bMoveRightLeg && !bHandInUse && !bHooked && !bDead && !bJumping && !bRightDanger && fFootTrans == 1.0f) {
			bLeftDanger = false;
			Instantiate (audio_footraise, foot_r.position, transform.rotation);

			fDistanceBetweenLegs = Vector3.Distance (foot_l.position, foot_r.position);
			bMoveRightLeg = true;
			bMoveRightLegUp = true;	
			
			fFootTrans = 1.0f;
		}
	
	}

	public void Jump(){
		
		if (!bJumping && !bDead) {

			// Clears every movement flag so FeetTranslation stops steering the feet while physics
			// takes over.
			bMoveLeftLeg = false;
			bMoveRightLeg = false;
			bMoveLeftLegUp = false;
			bMoveRightLegUp = false;

			Instantiate (audio_jump, transform.position, transform.rotation);
			// Impulses lift the hand and pelvis. Making the feet non-kinematic lets physics carry
			// them, and the opposite forward impulses on the foot joints' bodies push the right
			// foot ahead and the left behind.
			hand_r.rigidbody.AddForce (Vector3.up * 25, ForceMode.Impulse);
			
			pelvisConstraint.rigidbody.AddForce (Vector3.up * 80.0f, ForceMode.Impulse);
			pelvisConstraint.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			foot_r.rigidbody.isKinematic = false;
			foot_l.rigidbody.isKinematic = false;

			foot_r.GetComponent<FixedJoint> ().connectedBody.AddForce (Vector3.forward * 30.0f, ForceMode.Impulse);
			foot_l.GetComponent<FixedJoint> ().connectedBody.AddForce (-Vector3.forward * 30.0f, ForceMode.Impulse);
			// JumpDuration runs synchronously up to its first yield, so bJumping is already true
			// when Jump returns.
			StartCoroutine("JumpDuration");

		}
	}

	IEnumerator JumpDuration(){
		bJumping = true;
		yield return new WaitForSeconds(0.5f);
		// After 0.5 s both legs count as moving again, which CheckGround requires before
		// LeftGrounded/RightGrounded can end the jump on landing.
		bMoveLeftLeg = true;
		bMoveRightLeg = true;
	}

	void LeftGrounded(){
		// Acts only for a leg that was moving. Resetting fFootTrans here is what re-opens foot
		// input.
		if (bMoveLeftLeg || bMoveLeftLegUp) {

			bMoveLeftLeg = false;
			bMoveLeftLegUp = false;
			fFootTrans = 1.0f;

			// Landing from a jump restores kinematic feet and the Z-only pelvis constraint.
			// Whichever foot lands first clears bJumping for both.
			if (bJumping) {
				bJumping = false;
				foot_l.rigidbody.isKinematic = true;
				foot_r.rigidbody.isKinematic = true;
				pelvisConstraint.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
			}

			// Add to player step count
			if (!bStepAdded) {
				bStepAdded = true;
				Instantiate(audio_footstep, foot_l.position, transform.rotation);
				AddStep();					
			}
		}
	}

	void RightGrounded(){
		if (bMoveRightLeg || bMoveRightLegUp) {
			bMoveRightLeg = false;
			bMoveRightLegUp = false;
			fFootTrans = 1.0f;

			if (bJumping) {
				bJumping = false;
				foot_r.rigidbody.isKinematic = true;
				foot_l.rigidbody.isKinematic = true;
				pelvisConstraint.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
				
			}
			
			// Add to player step count
			if (!bStepAdded) {
				bStepAdded = true;
				Instantiate(audio_footstep, foot_r.position, transform.rotation);
				AddStep();
									
			}
		}
	}

	void AddStep(){
		iCurrentSteps++;

		if (!bEndlessMode) {
			// Past the target the step HUD turns red; with a target of 10 this happens on the 11th
			// step.
			if (iCurrentSteps > iTargetSteps && !bStepsDone) {
				steps.renderer.material.SetColor ("_Color", new Color (1.0f, 0, 0, 0.5f));
			}

			if (!bStepsDone) {
				steps.text = iCurrentSteps.ToString () + " / " + iTargetSteps.ToString ();
			} else {
				steps.text = iCurrentSteps.ToString ();
			}
		} else {
			steps.text = "" + iCurrentSteps.ToString();
		}
	}

	public void HandHooked(FixedJoint targetJoint){
		// The first hook wins; later calls are ignored until release clears bHooked.
		if (!bHooked) {
			hangingTarget = targetJoint;
			bHooked = true;
		}
	}

	public void LowerLegLeft(){
		ctrl_but_left.renderer.material.SetTextureOffset ("_MainTex", new Vector2 (0, 0));
		
		// Only call jump if player has let go of button
		if (bLeftPressed) {
            // Releasing left while the right leg is mid-step and its stride factor is still under
            // 2.8 turns the step into a jump, so a quick tap of the opposite button jumps.
            if (bMoveRightLeg && fFootTrans < 2.8f)
            {
                Jump();
            }
            bLeftPressed = false;
		}

        // Ending the raise lets FeetTranslation start lowering the moving left foot.
        if (bMoveLeftLeg){
            bMoveLeftLegUp = false;
        }


		bLeftDanger = false;
		// Clearing bStepAdded allows the next landing to count a step.
		bStepAdded = false;
	}

	public void LowerLegRight(){
	
		ctrl_but_right.renderer.material.SetTextureOffset ("_MainTex", new Vector2 (0, 0));

        // Only call jump if player has let go of button
        if (bRightPressed) {
			// Mirror of the left-release jump check.
			if (bMoveLeftLeg && fFootTrans < 2.8f)
            {
                Jump();
			}
			bRightPressed = false;
        }

        if (bMoveRightLeg){
            bMoveRightLegUp = false;
        }

		bRightDanger = false;
		bStepAdded = false;

	}

	void CheckGround()
	{
		// Check for ground from foothight

		Ray ray;
		RaycastHit hit;
	
		// The ray starts 1.7 above the foot and 0.05 ahead of it; any collider counts as ground.
		ray = new Ray(new Vector3(foot_l.position.x, foot_l.position.y + fTorsoTrans, foot_l.position.z + 0.05f), Vector3.down);
		if (Physics.Raycast(ray, out hit))
		{
			fLeftFootGroundY = hit.point.y;		
		}else{
			fLeftFootGroundY = -100.0f;
		}

		ray = new Ray(new Vector3(foot_r.position.x, foot_r.position.y + fTorsoTrans, foot_r.position.z + 0.05f), Vector3.down);
		if (Physics.Raycast(ray, out hit))
		{
			fRightFootGroundY = hit.point.y;		
		}else{
			fRightFootGroundY = -100.0f;
		}

		//  Make sure the player isnt currently raising this leg, if so
		// sends them to the groundy abyss.
		if (!bMoveLeftLeg && !bMoveLeftLegUp && !bHooked && !bJumping){			
			if(foot_l.position.y - fLeftFootGroundY > 10.0f){
				Death();				
			}
		}

		if (!bMoveRightLeg && !bMoveRightLegUp && !bHooked && !bJumping){			
			if(foot_r.position.y - fRightFootGroundY > 10.0f){
				Death();
			}
		}

		// Check for terrain collision (for endless mode) (causes death)
		if (bEndlessMode) {

			ray = new Ray (new Vector3 (foot_r.position.x, foot_r.position.y + 0.2f, foot_r.position.z + 0.5f), Vector3.forward);
				if (Physics.Raycast (ray, 0.1f) && !bHooked) {
					Death ();
				}
		

			ray = new Ray (new Vector3 (foot_l.position.x, foot_l.position.y + 0.2f, foot_l.position.z + 0.5f), Vector3.forward);
				if (Physics.Raycast (ray, 0.1f) && !bHooked) {
					Death ();
				}
		
		}

		// A moving foot at or below its ground height has landed.
		if (foot_l.position.y <= fLeftFootGroundY && bMoveLeftLeg){
			LeftGrounded();
		}

		if (foot_r.position.y <= fRightFootGroundY && bMoveRightLeg){
			RightGrounded();
		}

		// Each call moves a foot halfway toward a clamped position: y between its ground and 100,
		// and z within -4.5 to 1000 normally or -20 to 20 in endless mode.
		if (!bEndlessMode) {					
			foot_r.position = Vector3.Lerp (foot_r.position, new Vector3 (foot_r.position.x, Mathf.Clamp (foot_r.position.y, fRightFootGroundY, 100.0f), Mathf.Clamp (foot_r.position.z, -4.5f, 1000.0f)), 0.5f);
			foot_l.position = Vector3.Lerp (foot_l.position, new Vector3 (foot_l.position.x, Mathf.Clamp (foot_l.position.y, fLeftFootGroundY, 100.0f), Mathf.Clamp (foot_l.position.z, -4.5f, 1000.0f)), 0.5f);
		} else {
			foot_r.position = Vector3.Lerp (foot_r.position, new Vector3 (foot_r.position.x, Mathf.Clamp (foot_r.position.y, fRightFootGroundY, 100.0f), Mathf.Clamp(foot_r.position.z, -20.0f, 20.0f)), 0.5f);
			foot_l.position = Vector3.Lerp (foot_l.position, new Vector3 (foot_l.position.x, Mathf.Clamp (foot_l.position.y, fLeftFootGroundY, 100.0f), Mathf.Clamp(foot_l.position.z, -20.0f, 20.0f)), 0.5f);
		}

	}

	void ControlBindings() {

		// Hand grabbing and release only run while the player is alive and no leg or jump is in
		// progress.
		if (!bJumping && !bMoveLeftLeg && !bMoveLeftLegUp && !bMoveRightLeg && !bMoveRightLegUp && !bDead) {
			
			//Hand hanging.
			if (Input.GetMouseButton (0)) {
				
				// Restricts the mouse ray to layer 9 only.
				int layerMask = 1 << 9;

				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition); 
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask)) {

					if (hit.collider.tag != "Untagged") {
						if (hit.collider.tag == "Hand") {
							fDragTime += Time.deltaTime;
							// On first contact the constraint is placed at the hand before being
							// moved, and the hand is retagged while held.
							if (!handConstraint.activeSelf) {
								handConstraint.SetActive (true);
								handConstraint.transform.position = hand_r.position;
								hand_r.tag = "HandJoint";
								bHandInUse = true;
							}
						
							// This constrains the hand to the location where you select it on the rock
						
							handConstraint.transform.position = hit.point;
							// Keeps the grab point near the body: y from the pelvis height up to 3
							// above it, z within 2.5 of the pelvis. For example, with the pelvis
							// at y 1, z 0, a hit at y 6, z 4 becomes y 4, z 2.5.
							handConstraint.transform.position = new Vector3 (handConstraint.transform.position.x, Mathf.Clamp (handConstraint.transform.position.y, pelvisConstraint.transform.position.y, pelvisConstraint.transform.position.y + 3.0f), Mathf.Clamp (handConstraint.transform.position.z, pelvisConstraint.transform.position.z - 2.5f, pelvisConstraint.transform.position.z + 2.5f));


						}
				
					}
				}
			}
		
			// Hand released
			if (Input.GetMouseButtonUp (0) && handConstraint.activeSelf) {
				// Release plays the hanging target's audio, puts the feet back under scripted
				// control with zero rotation, and disconnects the hanging joint.
				bHandInUse = false;
				if (hangingTarget) {
					hangingTarget.gameObject.audio.Play ();
				}
				handConstraint.transform.position = hand_r.position;
				handConstraint.SetActive (false);
		
				foot_l.gameObject.GetComponent<Rigidbody> ().isKinematic = true;
				foot_l.gameObject.GetComponent<Rigidbody> ().useGravity = false;
				foot_r.gameObject.GetComponent<Rigidbody> ().isKinematic = true;
				foot_r.gameObject.GetComponent<Rigidbody> ().useGravity = false;
				foot_l.eulerAngles = new Vector3 (0, 0, 0);
				foot_r.eulerAngles = new Vector3 (0, 0, 0);

				if (hangingTarget) {
					hangingTarget.connectedBody = null;
				}
		
				hand_r.tag = "Untagged";
		
				bHooked = false;
				fDragTime = 0;
				// Letting go with no ground within 3 units under the right foot kills the player.
				if (!bSafeHangLand) {
					Death ();
				}		
			}
		}
	}

	void FeetTranslation() {

		if (!bHooked) {		
			if (!bDead && !bJumping) {
				
				if (foot_l.transform.position.z > foot_r.transform.position.z) {
					bLeftFirst = true;
				}else{
					bLeftFirst = false;
				}
			
				// Feet closer than 3.3 restore full stretch health; at 3.3 or more an
				// over-reaching front leg stops and drains health instead.
				float distance = Vector3.Distance (foot_l.transform.position, foot_r.transform.position);
			
				if (distance < 3.3f) {
					fStretchHealth = 1.0f;
				}

				// Left leg
				if (bMoveLeftLeg) {
				
					// Left foot first, move right foot first.
					if (!bLeftFirst) {
						fFootTrans += fFootTransIncrement * Time.deltaTime;
					
						if (bMoveLeftLegUp) {
							float fLeftRaiseResists = fFootRaiseSpeed;						

							// If the feet are too close together, the feet want to move up at a slower rate, this gives extra height on the step.
							if (foot_l.transform.position.z - pelvisConstraint.transform.position.z < 0) {
								// A foot behind the pelvis loses 1.5 units of raise speed per unit
								// it lags. At 0.4 behind the speed drops from 4.6 to 4.0, and more
								// than about 3.07 behind makes it negative.
								fLeftRaiseResists = fFootRaiseSpeed - (foot_l.transform.position.z - pelvisConstraint.transform.position.z) * -1.0f * 1.5f;
							}

							foot_l.Translate (Vector3.up * fLeftRaiseResists * Time.deltaTime);
							// Forward speed is fFootTrans times 0.85 of the spacing while raising.
							// With spacing 2 and fFootTrans 2 that is 3.4 units per second; once
							// lowering, the factor is 0.5.
							foot_l.Translate (Vector3.forward * (fFootTrans * (fDistanceBetweenLegs * 0.85f)) * Time.deltaTime);

							
						} else {
							foot_l.Translate (Vector3.forward * (fFootTrans * (fDistanceBetweenLegs * 0.5f)) * Time.deltaTime);
						}
					
					} else {
						if (distance < 3.3f) {
							fFootTrans += fFootTransIncrement * Time.deltaTime;
						
							if (bMoveLeftLegUp) {
								float fLeftRaiseResists = fFootRaiseSpeed;
								if (foot_l.transform.position.z - pelvisConstraint.transform.position.z < 0) {
									fLeftRaiseResists = fFootRaiseSpeed - (foot_l.transform.position.z - pelvisConstraint.transform.position.z) * -1.0f * 1.5f;
								}
								foot_l.Translate (Vector3.up * fLeftRaiseResists * Time.deltaTime);
								foot_l.Translate (Vector3.forward * (fFootTrans * (fDistanceBetweenLegs * 0.85f)) * Time.deltaTime);



							} else {
								foot_l.Translate (Vector3.forward * (fFootTrans * (fDistanceBetweenLegs * 0.5f)) * Time.deltaTime);
							}
						} else {
							// Over-reaching stops the raise, so the foot starts dropping while
							// health drains.
							bMoveLeftLegUp = false;
							fStretchHealth -= 3.6f * Time.deltaTime;

						}
					}
				
				}


				// Right leg
				if (bMoveRightLeg) {
					// Mirror of the left-leg logic, with the leader test reversed.
					if (bLeftFirst) {
						fFootTrans += fFootTransIncrement * Time.deltaTime;
					
						if (bMoveRightLegUp) {
							float fRightRaiseResists = fFootRaiseSpeed;
							// If the feet are too close together, the feet want to move up at a slower rate, this gives extra height on the step.
							if (foot_r.transform.position.z - pelvisConstraint.transform.position.z < 0) {
								fRightRaiseResists = fFootRaiseSpeed - (foot_r.transform.position.z - pelvisConstraint.transform.position.z) * -1.0f * 1.5f;
							}
							foot_r.Translate (Vector3.up * fRightRaiseResists * Time.deltaTime);
							foot_r.Translate (Vector3.forward * (fFootTrans * (fDistanceBetweenLegs * 0.85f)) * Time.deltaTime);

			
						} else {
							foot_r.Translate (Vector3.forward * (fFootTrans * (fDistanceBetweenLegs * 0.5f)) * Time.deltaTime);
						}
					
					} else {
						if (distance < 3.3f) {
							fFootTrans += fFootTransIncrement * Time.deltaTime;
						
							if (bMoveRightLegUp) {
								float fRightRaiseResists = fFootRaiseSpeed;
							// If the feet are too close together, the feet want to move up at a slower rate, this gives extra height on the step.
							if (foot_r.transform.position.z - pelvisConstraint.transform.position.z < 0) {
								fRightRaiseResists = fFootRaiseSpeed - (foot_r.transform.position.z - pelvisConstraint.transform.position.z) * -1.0f * 1.5f;
							}
							foot_r.Translate (Vector3.up * fRightRaiseResists * Time.deltaTime);
							foot_r.Translate (Vector3.forward * (fFootTrans * (fDistanceBetweenLegs * 0.85f)) * Time.deltaTime);

						
						} else {
							foot_r.Translate (Vector3.forward * (fFootTrans * (fDistanceBetweenLegs * 0.5f)) * Time.deltaTime);
						}
						} else {
							bMoveRightLegUp = false;
							fStretchHealth -= 3.6f * Time.deltaTime;

						}
					}
				
				}
			}
		}else{
			// While hooked, the feet become gravity-driven physics bodies aligned in z with the
			// pelvis. HandHooked sets hangingTarget whenever it sets bHooked, so the joint is
			// present here.
			foot_l.gameObject.GetComponent<Rigidbody>().isKinematic = false;
			foot_l.gameObject.GetComponent<Rigidbody>().useGravity = true;
			foot_r.gameObject.GetComponent<Rigidbody>().isKinematic = false;
			foot_r.gameObject.GetComponent<Rigidbody>().useGravity = true;
			foot_r.position =  new Vector3(foot_r.position.x, foot_r.position.y, pelvisConstraint.transform.position.z);
			foot_l.position =  new Vector3(foot_l.position.x, foot_l.position.y, pelvisConstraint.transform.position.z);

			hangingTarget.connectedBody = hand_r.GetComponent<Rigidbody> ();
			
			// Make sure player doesn't grab onto the ground, it's not fun.
			Ray ray = new Ray (new Vector3 (foot_r.position.x, foot_r.position.y + 0.2f, foot_r.position.z), Vector3.down);
			if (Physics.Raycast (ray, 3.0f)) {				
				bSafeHangLand = true;
			} else {
				bSafeHangLand = false;
			}
		}
		// Any foot not being raised drops at fFootLowerSpeed until it reaches its ground height,
		// and CheckGround then clamps it.
		if (!bMoveRightLegUp) {
			if (foot_r.position.y > fRightFootGroundY){
				foot_r.Translate(-Vector3.up * fFootLowerSpeed * Time.deltaTime);
			}
		}
		if (!bMoveLeftLegUp) {
			if (foot_l.position.y > fLeftFootGroundY){
				foot_l.Translate(-Vector3.up * fFootLowerSpeed * Time.deltaTime);
			}
		}
		// The torso follows the pelvis: 62 units above it, at the same z.
		torso.position = new Vector3(torso.position.x, pelvisConstraint.transform.position.y + 62.0f, pelvisConstraint.transform.position.z);
	} 

    void Update()
    {
        // After Death destroys the feet and Restart destroys the torso, this check stops all
        // per-frame logic.
        if (torso && foot_l && foot_r)
        {

			// Timer
			if (time && !bDead) {
				if (!bEndlessMode) {
					fCurrentTime = Time.timeSinceLevelLoad;
					TimeSpan timeSpan = TimeSpan.FromSeconds (fCurrentTime);

					// The timer turns red once the time target is passed, unless the time star is
					// already saved.
					if (fCurrentTime > iTargetSeconds && !bTimeDone) {
						time.renderer.material.SetColor ("_Color", new Color (1.0f, 0, 0, 0.5f));
					}

					if (!bTimeDone) {
						// Only minutes and seconds are shown. The target uses a digit pattern, so
						// 20 shows as 00:20.
						time.text = string.Format ("{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds) + " / " + iTargetSeconds.ToString ("00:00");
					} else {
						time.text = string.Format ("{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
					}
				}else{
					fCurrentTime = Time.timeSinceLevelLoad;
					TimeSpan timeSpan = TimeSpan.FromSeconds (fCurrentTime);
					TimeSpan timeSpan2 = TimeSpan.FromSeconds(iBestLocalTime);
					// Endless mode shows the current run and the saved best, both as
					// hours:minutes:seconds.
					time.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds) + "\n" + string.Format ("{0:D2}:{1:D2}:{2:D2}", timeSpan2.Hours, timeSpan2.Minutes, timeSpan2.Seconds);
				}

			}

			// Order matters: input first, then foot motion, then ground clamping and landing, and
			// finally danger and death checks on the settled positions.
			ControlBindings();
			FeetTranslation();
			CheckGround();
			CheckState();
        }
    }

    void CheckState(){
		// Check if player is in danger (distance between feet over 3.2)

		float distance = Vector3.Distance(foot_l.position, foot_r.position);

		// bGasp plays the gasp once per danger spell; State_Normal clears it when the feet come
		// back within 3.2.
		if (distance > 3.2f && !bDead) {
			if (!bGasp) {
				bGasp = true;
				Instantiate (audio_gasp, transform.position, transform.rotation);
				State_Danger ();
			}
		}else{
			State_Normal();
		}

		// Split feet more than 3.8f for instant death.
		if (distance > 3.8f && !bDead) {
			Death ();
		}

		// Out of health death
		if (fStretchHealth <= 0f && !bDead) {
			Death ();
		}

		if (bEndlessMode) {
			// Move Boxes
			foot_l.transform.Translate (-Vector3.forward * fEndlessMovingSpeed * Time.deltaTime);
			foot_r.transform.Translate (-Vector3.forward * fEndlessMovingSpeed * Time.deltaTime);

			// Disable foot colliders when not touching a box
			if (!bMoveLeftLeg && !bMoveLeftLegUp && !bDead) {
				foot_l.GetComponent<FixedJoint>().connectedBody.gameObject.GetComponent<BoxCollider>().enabled = false;
			}else{
				foot_l.GetComponent<FixedJoint>().connectedBody.gameObject.GetComponent<BoxCollider>().enabled = true;
			}
			if (!bMoveRightLeg && !bMoveRightLegUp && !bDead) {
				foot_r.GetComponent<FixedJoint>().connectedBody.gameObject.GetComponent<BoxCollider>().enabled = false;
			}else{
				foot_r.GetComponent<FixedJoint>().connectedBody.gameObject.GetComponent<BoxCollider>().enabled = true;
			}
		}
    }

	void FixedUpdate() {
		if (!bHooked && !bJumping && !bDead) {

			// Each physics step eases each foot joint's connected body 10% of the way toward a
			// point 0.35 above and 0.25 ahead of the foot.
			foot_l.GetComponent<FixedJoint>().connectedBody.gameObject.transform.position = Vector3.Lerp (foot_l.GetComponent<FixedJoint>().connectedBody.gameObject.transform.position, new Vector3 (foot_l.transform.position.x, foot_l.transform.position.y + 0.35f, foot_l.transform.position.z + 0.25f), 0.1f);
			foot_r.GetComponent<FixedJoint>().connectedBody.gameObject.transform.position = Vector3.Lerp (foot_r.GetComponent<FixedJoint>().connectedBody.gameObject.transform.position, new Vector3 (foot_r.transform.position.x, foot_r.transform.position.y + 0.35f, foot_r.transform.position.z + 0.25f), 0.1f);
		}
	}

	void State_Normal(){
		if (bDanger) {
			bGasp = false;
			bDanger = false;
			playerMat.SetColor ("_Color", Color.white);
			// Stopping by name ends the self-restarting flicker loop.
			StopCoroutine ("Danger_Flicker");
		}
	}

	void State_Danger(){
		if (!bDanger) {
			bDanger = true;
			StartCoroutine ("Danger_Flicker");
		}
	}

	IEnumerator Danger_Flicker(){

		float fFlickerSpeed = 0.2f;

		// Each cycle shows red for twice fFlickerSpeed, then white for once. With bGasp set, that
		// is 0.2 s red and 0.1 s white, repeating while bDanger holds.
		if (bGasp) {
			fFlickerSpeed = 0.1f;
		}
		playerMat.SetColor ("_Color", new Color (0.7f, 0.3f, 0.3f, 1));
        yield return new WaitForSeconds(fFlickerSpeed * 2);
		playerMat.SetColor ("_Color", Color.white);
		yield return new WaitForSeconds (fFlickerSpeed);

		if (bDanger) {
			StartCoroutine("Danger_Flicker");
		}
	}

	public void LevelComplete(){

		// Removes the pause button and disables both foot buttons and their child colliders so no
		// input follows completion.
		Destroy(GameObject.Find("button_pause_pause"));
		ctrl_but_left.renderer.enabled = false;
		ctrl_but_right.renderer.enabled = false;
		ctrl_but_left.transform.GetChild (0).collider.enabled = false;
		ctrl_but_right.transform.GetChild (0).collider.enabled = false;
		go.renderer.enabled = true;
		go.text = "ACT " + iActName + " COMPLETE!";
		go.gameObject.AddComponent<MaterialFade>();
		go.gameObject.GetComponent<MaterialFade>().FadeIn(8, go.renderer.material.color);


		level_complete.SetActive (true);
		// Stops any raise so the feet settle.
		bMoveRightLegUp = false;
		bMoveLeftLegUp = false;

		EndRecording ();

		StartCoroutine ("LevelCompleteDelay");

	}

	IEnumerator LevelCompleteDelay(){

		// Completing counts as one star. A saved count replaces that, so the total never starts
		// below what was earned before.
		int iStarsGot = 1;
		bool bGotSteps = false;

		if (PlayerPrefs.GetInt (Application.loadedLevelName + "_stars") != 0) {
			iStarsGot = PlayerPrefs.GetInt (Application.loadedLevelName + "_stars");
		}

		// The masks for stars already saved are revealed before new ones are animated in.
		if (PlayerPrefs.GetInt (Application.loadedLevelName + "_stars") > 0) {
			mask2.SetActive (true);
		}
		if (PlayerPrefs.GetInt (Application.loadedLevelName + "_stars") > 1) {
			mask1.SetActive (true);
		}
		if (PlayerPrefs.GetInt (Application.loadedLevelName + "_stars") > 2) {
			mask3.SetActive (true);
			Button.bEnabled = true;
		}

		yield return new WaitForSeconds (1.5f);

		// A first completion adds one medal.
		if (PlayerPrefs.GetInt (Application.loadedLevelName + "_stars") == 0) {
			
			PlayerPrefs.SetInt ("total_medals", PlayerPrefs.GetInt("total_medals") + 1);

			mask2.SetActive (true);
			
			Instantiate (audio_starget, transform.position, transform.rotation);
		}
		// Earns the step star when it isn't saved yet and steps are within the target; failing
		// that, it tries the time star instead.
		if (PlayerPrefs.GetInt (Application.loadedLevelName + "_star_steps") != 1) {
			if (iCurrentSteps <= iTargetSteps) {
			
				yield return new WaitForSeconds (0.25f);

				PlayerPrefs.SetInt ("total_medals", PlayerPrefs.GetInt("total_medals") + 1);

				bGotSteps = true;

				// The step star uses mask3 when the time star was saved earlier and mask1
				// otherwise.
				if (PlayerPrefs.GetInt (Application.loadedLevelName + "_star_time") == 1) {
					mask3.SetActive (true);
				} else {
					mask1.SetActive (true);
				}
				iStarsGot++;

				Instantiate (audio_starget, transform.position, transform.rotation);

				PlayerPrefs.SetInt (Application.loadedLevelName + "_star_steps", 1);
			
			} else if (PlayerPrefs.GetInt (Application.loadedLevelName + "_star_time") != 1 && fCurrentTime <= iTargetSeconds) {
			
				yield return new WaitForSeconds (0.25f);

				PlayerPrefs.SetInt ("total_medals", PlayerPrefs.GetInt("total_medals") + 1);

				mask1.SetActive (true);
				iStarsGot++;

				Instantiate (audio_starget, transform.position, transform.rotation);


				PlayerPrefs.SetInt (Application.loadedLevelName + "_star_time", 1);
			
			} 
		} else if (PlayerPrefs.GetInt (Application.loadedLevelName + "_star_time") != 1 && !bGotSteps && fCurrentTime <= iTargetSeconds) {

			yield return new WaitForSeconds (0.25f);

			PlayerPrefs.SetInt ("total_medals", PlayerPrefs.GetInt("total_medals") + 1);
		
			mask3.SetActive (true);


			iStarsGot++;

			Instantiate (audio_starget, transform.position, transform.rotation);

			PlayerPrefs.SetInt (Application.loadedLevelName + "_star_time", 1);
		
		} 
	
		yield return new WaitForSeconds (0.25f);

		// After a newly earned step star, the time star can follow in the same run. For example,
		// on a first play with 9 of 10 steps in 18 of 20 seconds, the count goes 1, 2, 3, three
		// medals are added, and 3 is saved.
		if (bGotSteps && PlayerPrefs.GetInt (Application.loadedLevelName + "_star_time") != 1 && fCurrentTime <= iTargetSeconds) {

			PlayerPrefs.SetInt ("total_medals", PlayerPrefs.GetInt("total_medals") + 1);
		
			mask3.SetActive (true);

			iStarsGot++;
			
			Instantiate (audio_starget, transform.position, transform.rotation);
			PlayerPrefs.SetInt (Application.loadedLevelName + "_star_time", 1);

		}

		// The saved star count only ever rises.
		if (PlayerPrefs.GetInt (Application.loadedLevelName + "_stars") < iStarsGot) {
			PlayerPrefs.SetInt (Application.loadedLevelName + "_stars", iStarsGot);
		}
		
		Button.bEnabled = true;

	}

	public void Death() {
		// Runs once; later calls are ignored.
		if (!bDead) {
			bDanger = false;
			Instantiate (audio_failure, transform.position, transform.rotation);
			playerMat.SetColor ("_Color", Color.white);
			ctrl_but_left.renderer.enabled = false;
			ctrl_but_left.transform.GetChild (0).collider.enabled = false;
			ctrl_but_right.renderer.enabled = false;
			ctrl_but_right.transform.GetChild (0).collider.enabled = false;
			Destroy(GameObject.Find("button_pause_pause"));

			//  Release players feet
			foot_l.GetComponent<FixedJoint>().connectedBody.constraints = RigidbodyConstraints.None;
			foot_r.GetComponent<FixedJoint>().connectedBody.constraints = RigidbodyConstraints.None;

			// If in endless mode, allow raycast down to check landings
			if (bEndlessMode) {
				foot_l.GetComponent<FixedJoint> ().connectedBody.gameObject.GetComponent<BoxCollider> ().enabled = true;
				foot_r.GetComponent<FixedJoint> ().connectedBody.gameObject.GetComponent<BoxCollider> ().enabled = true;
				// The best endless time is stored as whole seconds, so 73.9 s saves as 73, and
				// only a larger value replaces it.
				if ((int)fCurrentTime > PlayerPrefs.GetInt ("best_local_time")) {
					PlayerPrefs.SetInt ("best_local_time", (int)fCurrentTime);
				}
			}

			foot_l.GetComponent<FixedJoint>().connectedBody.gameObject.GetComponent<BoxCollider>().isTrigger = false;
			foot_r.GetComponent<FixedJoint>().connectedBody.gameObject.GetComponent<BoxCollider>().isTrigger = false;
			bDead = true;
			// Destroying the feet makes Update's guard fail and ends per-frame control.
			Destroy(foot_l.gameObject);
			Destroy(foot_r.gameObject);
			StartCoroutine("Restart");
		}
	}

	IEnumerator Restart(){

		// Removes the spring joints from the torso and its first four children so the parts come
		// apart.
		Destroy(torso.gameObject.GetComponent<SpringJoint>());
		Destroy(torso.transform.GetChild (0).gameObject.GetComponent<SpringJoint>());
		Destroy(torso.transform.GetChild (1).gameObject.GetComponent<SpringJoint>());
		Destroy(torso.transform.GetChild (2).gameObject.GetComponent<SpringJoint>());
		Destroy(torso.transform.GetChild (3).gameObject.GetComponent<SpringJoint>());


		// Unity's Destroy is deferred, and each wait lets it finish, so every pass removes
		// whichever child is first at that moment. That comes to four children, each with a snap
		// sound and particles.
		for (int i = 0; i < 4; i++){
			Instantiate (audio_snap, transform.position, transform.rotation);
			Instantiate(particle_snap, pelvisConstraint.transform.position + new Vector3(0, 4.0f, 0), transform.rotation);
			Destroy(torso.transform.GetChild (0).gameObject);
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.08f, 0.2f));
		}

		Instantiate (audio_snap, transform.position, transform.rotation);
		Instantiate(particle_snap, pelvisConstraint.transform.position + new Vector3(0, 4.0f, 0), transform.rotation);
		Destroy(torso.gameObject);

		// Calls PullDown on the Curtain component of the object tagged Curtain.
		GameObject.FindWithTag ("Curtain").GetComponent<Curtain> ().PullDown ();

		yield return new WaitForSeconds(0.2f);
		fail.SetActive (true);

		fail.gameObject.AddComponent<MaterialFade>();
		fail.gameObject.GetComponent<MaterialFade>().FadeIn(6, fail.renderer.material.color);
		// Range(0, 4) gives 0 to 3, so exactly one of the four headings is chosen; a second draw
		// picks the tip shown in the child text.
		int iRandQuote =  UnityEngine.Random.Range(0, 4);

		if (iRandQuote == 0) {
			fail.gameObject.GetComponent<TextMesh>().text = "TRY AGAIN!";
		} else if (iRandQuote == 1) {
			fail.gameObject.GetComponent<TextMesh>().text = "ALMOST THERE!";
		} else if (iRandQuote == 2) {
			fail.gameObject.GetComponent<TextMesh>().text = "ONE MORE TIME!";
		} else if (iRandQuote == 3) {
			fail.gameObject.GetComponent<TextMesh>().text = "KEEP TRYING!";
		}

		iRandQuote =  UnityEngine.Random.Range(0, 4);
		if (iRandQuote == 0) {
			fail.gameObject.transform.GetChild(0).GetComponent<TextMesh>().text = "Don't get greedy, take one step at a time!";
		} else if (iRandQuote == 1) {
			fail.gameObject.transform.GetChild(0).GetComponent<TextMesh>().text = "The longer the step, the harder the fall!";
		} else if (iRandQuote == 2) {
			fail.gameObject.transform.GetChild(0).GetComponent<TextMesh>().text = "Take your time, speed will follow.";
		} else if (iRandQuote == 3) {
			fail.gameObject.transform.GetChild(0).GetComponent<TextMesh>().text = "Patience is the key to success!";
		}

		fail_buttons.SetActive (true);

		// Recording stops 0.6 s after the fail buttons appear.
		yield return new WaitForSeconds(0.6f);

		EndRecording ();

	}
}
