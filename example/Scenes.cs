// The example host's scenes, built in code in place of Unity's scene files: only the objects and
// components that the game's scripts look up or are handed. Art is blank: a renderer is a material.
using UnityEngine;

/// <summary>
/// Each builder here runs inside Engine.LoadScene, after the old scene is cleared and before
/// OnEnable and Start reach the new objects. A script's fields set here are therefore in place when
/// its Start runs on the first frame.
/// </summary>
public static class Scenes {

	/// <summary>
	/// Must run before the first Engine.LoadScene, which looks the name up in this table. The order
	/// of the calls is the build order that Engine keeps in sceneNames. Act1 leads to Act2, and
	/// Act2 back to LevelSelect, through the Flag's next level. The endless scene returns before
	/// any Flag is made, so its empty act and next level are never used by one.
	/// </summary>
	public static void Register () {
		Engine.AddScene("LevelSelect", LevelSelect);
		Engine.AddScene("Act1", () => Level("1", "Act2", false));
		Engine.AddScene("Act2", () => Level("2", "LevelSelect", false));
		Engine.AddScene("ENDLESS", () => Level("", "", true));
	}

	/// <summary>
	/// SetParent with false keeps local values, so the position set next is relative to the parent.
	/// A HUD child at (0, 0.8, 3) under the camera at (0, 3, -8) sits at (0, 3.8, -5) while the
	/// camera is unrotated and unscaled. Without a parent the numbers are world coordinates.
	/// </summary>
	static GameObject Obj (string sName, float x, float y, float z, Transform parent = null) {
		GameObject go = new GameObject(sName);
		if (parent) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T> (GameObject go) where T : Component, new() { return go.AddComponent<T>(); }

	/// <summary>
	/// The size is the box's full extent on each axis, centred on the object unless the center is
	/// moved afterwards, as the legs and rolling objects do.
	/// </summary>
	static BoxCollider Box (GameObject go, float sx, float sy, float sz, bool bTrigger = false) {
		BoxCollider box = Add<BoxCollider>(go);
		box.size = new Vector3(sx, sy, sz);
		box.isTrigger = bTrigger;
		return box;
	}

	/// <summary>
	/// The Renderer is what Program.Print checks: a TextMesh whose renderer is disabled is left out
	/// of the printout while its object stays active, which the pause text and the medal notice
	/// rely on.
	/// </summary>
	static TextMesh Text (string sName, string sText, float x, float y, float z, Transform parent = null) {
		GameObject go = Obj(sName, x, y, z, parent);
		Add<Renderer>(go);
		TextMesh tm = Add<TextMesh>(go);
		tm.text = sText;
		return tm;
	}

	/// <summary>
	/// The label is the button's own name, so the printout lists each button by name. The
	/// BoxCollider is what Engine's mouse raycast from the main camera can hit, and OnMouseDown and
	/// OnMouseUp then go to the scripts on that object.
	/// </summary>
	static Button Btn (string sName, string sLevelID, float x, float y, float z, Transform parent, bool bIngame) {
		GameObject go = Text(sName, sName, x, y, z, parent).gameObject;
		Box(go, 2.5f, 0.8f, 0.2f);
		Add<AudioSource>(go);
		Button b = Add<Button>(go);
		b.sLevelID = sLevelID;
		b.bIngameButton = bIngame;
		return b;
	}

	/// <summary>
	/// Gravity is off for every body made here. Engine's physics step moves only non-kinematic
	/// bodies by their velocity, so a kinematic body stays put unless a script moves its transform.
	/// </summary>
	static Rigidbody Body (GameObject go, bool bKinematic) {
		Rigidbody rb = Add<Rigidbody>(go);
		rb.isKinematic = bKinematic;
		rb.useGravity = false;
		return rb;
	}

	/// <summary>
	/// In each Engine physics step, a joint puts its connected non-kinematic body on the joint's
	/// own position and zeroes its velocity.
	/// </summary>
	static Joint Hold (Joint joint, Rigidbody body) {
		joint.connectedBody = body;
		return joint;
	}

	/// <summary>
	/// Engine.Prefab takes the object and its children out of the scene list, so it gets no
	/// messages or physics and is not printed; it serves only as the source for Instantiate.
	/// </summary>
	static GameObject Sound (string sName) {
		GameObject go = Obj(sName, 0, 0, 0);
		Add<AudioSource>(go);
		return Engine.Prefab(go);
	}

	/// <summary>
	/// The MainCamera tag is how Camera.main finds this camera, and Flag, HandHold, Program and
	/// Engine's mouse handling all go through Camera.main.
	/// </summary>
	static Camera MainCamera (float x, float y, float z) {
		GameObject cam = Obj("Main Camera", x, y, z);
		cam.tag = "MainCamera";
		return Add<Camera>(cam);
	}

	/// <summary>
	/// The curtain starts raised at fUpY. An fSpeed of twice that makes the full drop to Curtain's
	/// default fDownY of 0 take 0.5 s: 4 units at 8 per second in an act, 12 at 24 on the menu.
	/// Curtain moves its local position, so in an act it travels with the camera it is parented to.
	/// GlobalLighting reads the Light on its own object in Start, and MusicPlayer plays the
	/// AudioSource beside it.
	/// </summary>
	static void Common (float fCurtainUp, float fCurtainZ, Transform parent) {
		Curtain curtain = Add<Curtain>(Obj("curtain", 0, fCurtainUp, fCurtainZ, parent));
		curtain.tag = "Curtain";
		curtain.fUpY = fCurtainUp;
		curtain.fSpeed = fCurtainUp * 2;
		Add<Renderer>(curtain.gameObject);
		GameObject light = Obj("GlobalLight", 0, 10, 0);
		light.tag = "GlobalLight";
		Add<Light>(light);
		Add<GlobalLighting>(light);
		GameObject music = Obj("MusicPlayer", 0, 0, 0);
		Add<AudioSource>(music);
		Add<MusicPlayer>(music);
	}

	/// <summary>An act (Controller on the main camera) or, with bEndless, the endless scene.</summary>
	static void Level (string sAct, string sNextLevel, bool bEndless) {
		// The pelvis starts at (0, 1, 0); adding the follow offset (0, 2, -8) gives (0, 3, -8),
		// the camera's own starting spot.
		Camera cam = MainCamera(0, 3, -8);
		Transform hud = cam.transform;
		Controller c = Add<Controller>(cam.gameObject);
		Add<TouchControl>(cam.gameObject);
		CameraLogic follow = Add<CameraLogic>(cam.gameObject);
		follow.offset = new Vector3(0, 2, -8);
		Common(4, 2.5f, hud);

		// The player rig: the kinematic feet carry the leg bodies, the left foot carries the pelvis and
		// the pelvis the hand, through joints; the grab's constraint pulls hand and pelvis to a hold.
		c.playerMat = new Material();
		c.foot_l = Foot("foot_l", -0.4f);
		c.foot_r = Foot("foot_r", 0.4f);
		GameObject pelvis = Obj("pelvis", 0, 1, 0);
		Rigidbody pelvisBody = Body(pelvis, false);
		pelvisBody.constraints = RigidbodyConstraints.FreezePositionZ;
		// The hip is a child of foot_l at local (0.4, 1, 0), so with the foot at x -0.4 it lies at
		// (0, 1, 0), the pelvis's start. Likewise, the shoulder at local (0.5, 1, 0) under the
		// pelvis lies at (0.5, 2, 0), the hand's start.
		Hold(Add<SpringJoint>(Obj("hip", 0.4f, 1, 0, c.foot_l)), pelvisBody);
		c.pelvisConstraint = pelvis;
		follow.target = pelvis.transform;
		GameObject hand = Obj("hand_r", 0.5f, 2, 0);
		Rigidbody handBody = Body(hand, false);
		Add<SphereCollider>(hand).radius = 0.2f;
		// Layer 2 is Unity's Ignore Raycast layer, which the legs are also given.
		hand.layer = 2;
		c.hand_r = hand.transform;
		Hold(Add<SpringJoint>(Obj("shoulder", 0.5f, 1, 0, pelvis.transform)), handBody);
		c.handConstraint = Obj("hand_constraint", 0.5f, 2, 0);
		Hold(Add<FixedJoint>(c.handConstraint), handBody);
		// pelvis_pull sits 1.5 below hand_constraint, so it draws the pelvis toward (0.5, 0.5, 0)
		// while the constraint is at its start.
		Hold(Add<SpringJoint>(Obj("pelvis_pull", 0, -1.5f, 0, c.handConstraint.transform)), pelvisBody);
		// The parts sit 60 below a torso at 63, so each starts at world y 3.
		GameObject torso = Obj("torso", 0, 63, 0);
		Add<SpringJoint>(torso);
		foreach (string sPart in new[] { "head", "body", "arm_l", "arm_r" }) {
			GameObject part = Obj(sPart, 0, -60, 0, torso.transform);
			Add<SpringJoint>(part);
			Add<Renderer>(part).material = c.playerMat;
		}
		c.torso = torso.transform;
		TutorialBubble bubble = Add<TutorialBubble>(Text("bubble", bEndless ? "Keep walking!" : "Hold a button to lift a foot", 0, 4, 0).gameObject);
		bubble.targetOffset = new Vector3(0, 1, 0);

		// The HUD, on the camera.
		c.ctrl_but_left = Control("ctrl_but_left", "Left", -2, true, hud);
		c.ctrl_but_right = Control("ctrl_but_right", "Right", 2, false, hud);
		c.ctrl_but_steps = Obj("hud_steps", -2, 1.4f, 3, hud);
		Add<Renderer>(c.ctrl_but_steps);
		c.steps = Text("steps", "", 0, 0, 0, c.ctrl_but_steps.transform);
		c.ctrl_but_time = Obj("hud_time", 2, 1.4f, 3, hud);
		Add<Renderer>(c.ctrl_but_time);
		c.time = Text("time", "", 0, 0, 0, c.ctrl_but_time.transform);
		c.go = Text("go", "", 0, 0.8f, 3, hud);
		// The pause text is hidden through its renderer rather than SetActive, so the object stays
		// active while the printout skips it.
		Text("pausemenu_text", "PAUSED", 0, 1, 3, hud).renderer.enabled = false;
		Button pause = Btn("button_pause_pause", "PauseMenu", 2.5f, 0.9f, 3, hud, true);
		Button resume = Btn("pause_resume", "PauseMenu_Exit", 0, 0.3f, 3, hud, true);
		Button restart = Btn("pause_restart", "PauseMenu_Restart", 0, -0.3f, 3, hud, true);
		Button exit = Btn("pause_exit", "PauseMenu_LevelSelect", 0, -0.9f, 3, hud, true);
		// Only pause and resume get references to all four pause-menu buttons; restart and exit
		// are given none.
		foreach (Button b in new[] { pause, resume }) {
			b.butPause_Pause = pause.gameObject;
			b.butPause_Resume = resume.gameObject;
			b.butPause_Exit = exit.gameObject;
			b.butPause_Restart = restart.gameObject;
		}
		// Of the pause menu, only the pause button shows at the start.
		foreach (Button b in new[] { resume, restart, exit }) b.gameObject.SetActive(false);

		c.fail = Text("fail", "", 0, 0.6f, 3, hud).gameObject;
		Text("fail_tip", "", 0, -0.4f, 0, c.fail.transform);
		c.fail.SetActive(false);
		c.fail_buttons = Obj("fail_buttons", 0, -0.6f, 3, hud);
		// Engine.LoadScene sets the scene name before it runs this builder, so the restart
		// button's level is the act being built.
		Btn("fail_restart", Application.loadedLevelName, -1.4f, 0, 0, c.fail_buttons.transform, false);
		Btn("fail_levelselect", "LevelSelect", 1.4f, 0, 0, c.fail_buttons.transform, false);
		c.fail_buttons.SetActive(false);

		// The three masks start inactive, inside a level-complete panel that is itself inactive.
		c.level_complete = Obj("level_complete", 0, -0.3f, 3, hud);
		Add<ScaleToSize>(c.level_complete);
		c.mask1 = Obj("mask1", -0.8f, 0.4f, 0, c.level_complete.transform);
		c.mask2 = Obj("mask2", 0, 0.4f, 0, c.level_complete.transform);
		c.mask3 = Obj("mask3", 0.8f, 0.4f, 0, c.level_complete.transform);
		foreach (GameObject mask in new[] { c.mask1, c.mask2, c.mask3 }) {
			Add<Renderer>(mask);
			mask.SetActive(false);
		}
		Btn("button_next", "LevelComplete_Next", 0, -0.5f, 0, c.level_complete.transform, true);
		c.level_complete.SetActive(false);

		// What Controller instantiates.
		c.audio_footstep = Sound("audio_footstep");
		c.audio_footraise = Sound("audio_footraise");
		c.audio_gasp = Sound("audio_gasp");
		c.audio_failure = Sound("audio_failure");
		c.audio_snap = Sound("audio_snap");
		c.audio_jump = Sound("audio_jump");
		c.audio_starget = Sound("audio_starget");
		// The snap particle is an empty prefab with no components.
		c.particle_snap = Engine.Prefab(Obj("particle_snap", 0, 0, 0));

		Add<SlidingPlatform>(Obj("platform", 0, -3, 30)).fStartupDelay = 0.5f;
		c.bEndlessMode = bEndless;
		if (bEndless) {
			// Endless gets one ground box 50 deep centred at z 0, spanning -25 to 25, plus four
			// obstacle prefabs. It returns before the act's name, hold and Flag are set.
			Box(Obj("ground", 0, -0.5f, 0), 6, 1, 50);
			Add<UVScroll>(Obj("belt", 0, -0.01f, 0)).gameObject.AddComponent<Renderer>();
			c.Tile = Obstacle("Tile");
			c.Pedestal = Obstacle("Pedestal");
			c.Barrel = Obstacle("Barrel");
			c.Sandbag = Obstacle("Sandbag");
			return;
		}
		c.iActName = sAct;

		// The act: ground (with a gap in act 2), a hold, the Flag, and act 1's scenery or act 2's trap.
		bool bAct1 = sAct == "1";
		// Act 1's ground spans z -7 to 23. In act 2, the ground spans -7 to 4 and ground_far spans
		// 6.5 to 23, leaving a 2.5-unit gap whose middle, 5.25, is where the hold hangs.
		Box(Obj("ground", 0, -0.5f, bAct1 ? 8 : -1.5f), 6, 1, bAct1 ? 30 : 11);
		if (!bAct1) Box(Obj("ground_far", 0, -0.5f, 14.75f), 6, 1, 16.5f);
		// HandHold passes this FixedJoint to Controller.HandHooked when a collider tagged
		// HandJoint enters the trigger. Engine raises that contact because the hand has a
		// Rigidbody.
		GameObject hold = Obj("hold", 0, 3.5f, bAct1 ? -1.5f : 5.25f);
		hold.layer = 9;
		hold.tag = "Hand";
		Box(hold, 0.6f, 0.6f, 0.6f, true);
		Add<FixedJoint>(hold);
		Add<AudioSource>(hold);
		Add<HandHold>(hold);
		// Flag ends the act on the first collider tagged Player, which here is a leg; its 6-wide
		// trigger spans the whole ground width.
		GameObject flag = Obj("flag", 0, 2, bAct1 ? 3 : 14);
		Box(flag, 6, 4, 0.5f, true);
		Add<Flag>(flag).sNextLevel = sNextLevel;
		if (!bAct1) {
			// The trap is a trigger strip across the path at z 1.5, before the gap.
			Box(Obj("trap", 0, 0.25f, 1.5f), 6, 0.5f, 0.5f, true).gameObject.AddComponent<SlipperyTrap>();
			return;
		}
		Rolling("log", 3, false);
		Rolling("boss", -3, true);
		Add<RotateTransform>(Obj("sun", 0, 10, 30)).direction = Vector3.up;
		Add<Sway>(Obj("sign", -2, 1, 2));
		Add<UVScroll>(Obj("water", 0, -2, 5)).gameObject.AddComponent<Renderer>();
		Add<ScaleObject>(Obj("gem", 2, 1, 6));
	}

	/// <summary>
	/// The foot is kinematic, so only scripts move it. The leg is a non-kinematic body that the
	/// foot's FixedJoint snaps onto the foot each physics step. The leg's trigger is 0.6 high and
	/// centred 0.3 up, so it spans y 0 to 0.6 above its origin. Its Player tag is what Flag looks
	/// for; foot_l yields leg_l.
	/// </summary>
	static Transform Foot (string sName, float x) {
		GameObject foot = Obj(sName, x, 0, 0);
		Body(foot, true);
		GameObject leg = Obj(sName.Replace("foot", "leg"), x, 0, 0);
		leg.tag = "Player";
		leg.layer = 2;
		Box(leg, 0.4f, 0.6f, 0.6f, true).center = new Vector3(0, 0.3f, 0);
		Hold(Add<FixedJoint>(foot), Body(leg, false));
		return foot.transform;
	}

	/// <summary>A control button, placed by TransformToEdgeOfScreen, with its touch collider on layer 9.</summary>
	static GameObject Control (string sName, string sTag, float x, bool bLeft, Transform hud) {
		// Program.ScreenPoint takes a control button's first child as its touch point, so the
		// touch object must stay the first child created here. The tag, Left or Right, and layer 9
		// go on the touch collider, not on the button.
		GameObject button = Obj(sName, x, -1.2f, 3, hud);
		Add<Renderer>(button);
		TransformToEdgeOfScreen edge = Add<TransformToEdgeOfScreen>(button);
		edge.bControlButtonLeft = bLeft;
		edge.bControlButtonRight = !bLeft;
		edge.bAlignToLeft = bLeft;
		edge.fOffSet = 0.15f;
		GameObject touch = Obj(sName + "_touch", 0, 0, 0, button.transform);
		touch.layer = 9;
		touch.tag = sTag;
		Box(touch, 1, 0.4f, 0.1f);
		return button;
	}

	/// <summary>An endless obstacle: a block that comes toward the player.</summary>
	static GameObject Obstacle (string sName) {
		// With a velocity of -3 along z and frames of 1/60 s, each copy moves 0.05 units toward
		// negative z per frame.
		GameObject go = Obj(sName, 0, 0, 0);
		Box(go, 4, 4, 4);
		Body(go, false).velocity = new Vector3(0, 0, -3);
		return Engine.Prefab(go);
	}

	/// <summary>A rolling object beside the path, whose trigger reaches across it.</summary>
	static void Rolling (string sName, float x, bool bBoss) {
		// The trigger's center is moved by -x, so its middle lands at world x 0 on the path: for
		// the log at x 3, the 2-wide box spans -1 to 1, while the sphere collider stays on the
		// object.
		GameObject go = Obj(sName, x, 0.5f, 1.5f);
		Body(go, false);
		Box(go, 2, 2, 1, true).center = new Vector3(-x, 0.5f, 0);
		Add<SphereCollider>(go);
		Add<RollingObject>(go).bBoss = bBoss;
	}

	/// <summary>The menu: level buttons, endless and its unlock dialog, options, shop, links and replays.</summary>
	static void LevelSelect () {
		// Here the curtain has no parent, so it moves in world coordinates, from 12 down to 0.
		MainCamera(0, 0, -10);
		Common(12, -1, null);
		Btn("Act1", "Act1", -6, 5, 0, null, false);
		Btn("Act2", "Act2", -3, 5, 0, null, false);
		Button endless = Btn("ENDLESS", "ENDLESS", 0, 5, 0, null, false);
		Add<ScaleObject>(endless.gameObject);
		Add<Scroller>(Box(Obj("level_list", 8, 4, 0), 2, 2, 0.2f).gameObject);

		// The notice is one object shared as endlessInvalidBuy by the yes button and every shop
		// button; it starts hidden through its renderer.
		GameObject notice = Text("notice", "not enough medals", 0, -1, 0).gameObject;
		notice.renderer.enabled = false;
		// The dialog starts inactive along with its yes and no buttons; ENDLESS, yes and no each
		// hold a reference to it.
		GameObject dialog = Obj("unlock_dialog", 0, 1.5f, 0);
		Text("unlock_text", "unlock endless for 10 medals?", 0, 0.8f, 0, dialog.transform);
		Button yes = Btn("Endless_Buy_Yes", "Endless_Buy_Yes", -1.5f, 0, 0, dialog.transform, false);
		yes.endlessInvalidBuy = notice;
		yes.unlockEndless = dialog;
		Btn("Endless_Buy_No", "Endless_Buy_No", 1.5f, 0, 0, dialog.transform, false).unlockEndless = dialog;
		endless.unlockEndless = dialog;
		dialog.SetActive(false);

		Btn("option_music", "Options_MusicToggle", -6, 3, 0, null, false);
		Btn("option_shadows", "Options_Shadows", -2, 3, 0, null, false);
		Btn("option_layout", "Options_ControlLayout", 3, 3, 0, null, false);

		GameObject model = Obj("model", -5.5f, -4.5f, 0);
		string[] accessories = { "acc_tophat", "acc_monocle", "acc_eyepatch", "acc_boxingglove_left", "acc_boxingglove_right" };
		foreach (string sAcc in accessories) Add<Renderer>(Obj(sAcc, 0, 0, 0, model.transform));
		string[] items = { "tophat", "monocle", "eyepatch", "boxingglove" };
		GameObject[] panels = new GameObject[4];
		// The four panels share one spot and each is left active; the prev and next buttons hold
		// all four. The level ids run from buy_item_00 to buy_item_03.
		for (int i = 0; i < 4; i++) {
			panels[i] = Obj("panel_" + items[i], -5.5f, -2, 0);
			Button buy = Btn("buy_" + items[i], "buy_item_0" + i, 0, 0, 0, panels[i].transform, false);
			buy.buttonText = buy.GetComponent<TextMesh>();
			buy.priceTag = Text("price_" + items[i], "5 medals", 0, -0.8f, 0, panels[i].transform).gameObject;
			buy.endlessInvalidBuy = notice;
		}
		foreach (string sId in new[] { "buy_item_prev", "buy_item_next" }) {
			// The prev button sits at x -8.5 and next at -2.5, three units either side of the
			// panels at -5.5.
			Button shop = Btn(sId == "buy_item_prev" ? "shop_prev" : "shop_next", sId, sId == "buy_item_prev" ? -8.5f : -2.5f, -2, 0, null, false);
			shop.accTopHat = panels[0];
			shop.accMonocle = panels[1];
			shop.accEyepatch = panels[2];
			shop.accBoxingGlove = panels[3];
		}

		Btn("url_twitter", "url_twitter", 1, -4, 0, null, false);
		Btn("url_musopen", "url_musopen", 4, -4, 0, null, false);
		Btn("url_facebook", "url_facebook", 7, -4, 0, null, false);
		Btn("url_ixvarix", "url_ixvarix", 7, -2.5f, 0, null, false);
		Button replays = Btn("replays", "SHOW_REPLAYS", 2, 0, 0, null, false);
		Add<Renderer>(Obj("replays_icon", 0, 0.5f, 0, replays.transform));
		Button last = Btn("last_replay", "SHOW_LAST_REPLAY", 5.5f, 0, 0, null, false);
		Add<ScaleObject>(replays.gameObject);
		Add<ScaleObject>(last.gameObject);
	}
}
