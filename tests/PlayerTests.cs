// One short test for each thing the player does, started as a player starts it from the example host.
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class PlayerTests {

	[Fact]
	public void StepCountsAndPastTargetTurnsRed () {
		Controller c = Load("Act1");
		Run("press left", "wait 0.2");
		// A texture offset x of 0.5 marks the left button as held; after release and 0.4 s it is
		// back at 0.
		Assert.Equal(0.5f, Find("ctrl_but_left").renderer.material.GetTextureOffset("_MainTex").x);
		Run("release left", "wait 0.4");
		Assert.Equal(0f, Find("ctrl_but_left").renderer.material.GetTextureOffset("_MainTex").x);
		// The steps text reads steps taken over the target, here 1 of 10 after one press and
		// release.
		Assert.Equal("1 / 10", Text("steps"));
		Assert.True(c.foot_l.position.z > 0.3f);
		// Lowering the target to 1 lets the next step pass it, so the text reads 2 / 1 and turns
		// red (red 1, green 0).
		c.iTargetSteps = 1;
		Run("press right", "wait 0.25", "release right", "wait 0.4");
		Assert.Equal("2 / 1", Text("steps"));
		// Last picks the latest footstep sound clone in Engine.Objects, which sits at the right
		// foot's x after a right step.
		Assert.Equal(c.foot_r.position.x, Engine.Objects.Last(g => g.name == "audio_footstep(Clone)").transform.position.x);
		Assert.Equal(1f, Colour(Find("steps")).r);
		Assert.Equal(0f, Colour(Find("steps")).g);
	}

	[Fact]
	public void TimerReadsTimeAndTargetAndTurnsRed () {
		Controller c = Load("Act1");
		Run("wait 3");
		Assert.Equal("00:03 / 00:20", Text("time"));
		Assert.Equal(1f, Colour(Find("time")).g);
		// With 3 s already gone, a 2 s target is passed at once, so one more 0.1 s wait turns the
		// green to 0.
		c.iTargetSeconds = 2;
		Run("wait 0.1");
		Assert.Equal(0f, Colour(Find("time")).g);
	}

	[Fact]
	public void ReleaseEarlyInTheOtherStepJumpsAndLandingCountsOneStep () {
		Controller c = Load("Act1");
		// Both buttons are released after 0.05 s, inside the jump window; RuleTests releases after
		// 0.3 s and gets no jump.
		Run("press left", "press right", "wait 0.05", "release left", "release right");
		Assert.NotNull(Find("audio_jump(Clone)"));
		// In the air the feet are non-kinematic, so the stub Rigidbody moves them by their
		// velocity; landing makes them kinematic again and counts one step.
		Assert.False(c.foot_l.rigidbody.isKinematic);
		Run("wait 0.6");
		Assert.Equal("1 / 10", Text("steps"));
		Assert.True(c.foot_l.rigidbody.isKinematic);
	}

	[Fact]
	public void WideSplitGaspsAndFlickersThenTurnsWhite () {
		Controller c = Load("Act1");
		// Holding one foot forward for 0.65 s spreads the feet past 3.2, which sets danger, plays
		// a gasp and tints the player to green 0.3, checked to three decimals.
		Run("press left", "wait 0.65");
		Assert.True(Vector3.Distance(c.foot_l.position, c.foot_r.position) > 3.2f);
		Assert.NotNull(Find("audio_gasp(Clone)"));
		Assert.True(c.bDanger);
		Assert.Equal(0.3f, c.playerMat.color.g, 3);
		Run("release left", "wait 0.5");
		Assert.False(c.bDanger);
		Assert.False(c.bDead);
		Assert.Equal(Color.white, c.playerMat.color);
	}

	[Fact]
	public void WalkingIntoTheTrapDies () {
		Controller c = Load("Act2");
		Walk(c, 8);
		Assert.True(c.bDead);
		// Death comes with the trap less than 1 unit ahead of the torso in z.
		Assert.True(Find("trap").transform.position.z - c.torso.position.z < 1);
	}

	[Fact]
	public void DeathTakesThePlayerApartAndShowsTheFailScreen () {
		Controller c = Load("Act2");
		Walk(c, 8);
		Assert.True(c.bDead);
		Assert.False(Find("ctrl_but_left").renderer.enabled);
		Assert.False(Find("ctrl_but_right_touch").collider.enabled);
		Assert.Null(Find("button_pause_pause"));
		// A destroyed object compares equal to null through the stub's == operator, so this checks
		// that both feet are gone.
		Assert.True(c.foot_l == null && c.foot_r == null);
		Run("wait 0.2");
		// Parts keep coming off the torso over the next 0.2 s, and within 2 s more the torso
		// itself is destroyed.
		Assert.True(c.torso.childCount < 4);
		Run("wait 2");
		Assert.True(c.torso == null);
		// A curtain at local y 0 is down; the pause test finds it back at 4 once it is raised.
		Assert.Equal(0f, Find("curtain").transform.localPosition.y);
		Assert.Contains(Text("fail"), new[] { "TRY AGAIN!", "ALMOST THERE!", "ONE MORE TIME!", "KEEP TRYING!" });
		Assert.NotEqual("", Text("fail_tip"));
		Assert.Equal(1f, Colour(Find("fail")).a);
		Assert.Null(Find("bubble"));
		// Precision 1 compares after rounding to one decimal, so the platform only has to be near
		// -0.7.
		Assert.Equal(-0.7f, Find("platform").transform.localPosition.x, 1);
		Assert.NotNull(Find("fail_restart"));
		Assert.False(Everyplay.IsRecording());
	}

	[Fact]
	public void HangingHooksTheHandAndLandsSafelyOverGround () {
		Controller c = Load("Act1");
		// Holding the mouse on the hold hooks the right hand to it and leaves the feet
		// non-kinematic while the player hangs.
		Run("mouse hold", "wait 0.2");
		Assert.True(c.bHooked);
		Assert.Equal("HandJoint", c.hand_r.tag);
		Assert.Equal(Find("hold").transform.position, c.hand_r.position);
		Assert.False(c.foot_l.rigidbody.isKinematic);
		// Letting go over the ground in Act1 lands safely; the same release over a gap in Act2 is
		// fatal in RuleTests.
		Run("mouseup", "wait 0.2");
		Assert.False(c.bHooked);
		Assert.False(c.bDead);
		Assert.True(c.foot_l.rigidbody.isKinematic);
	}

	[Fact]
	public void ReachingTheFlagCompletesTheActAndCountsStars () {
		Controller c = Load("Act1");
		Walk(c, 10);
		Assert.Equal("ACT 1 COMPLETE!", Text("go"));
		Assert.False(Find("ctrl_but_left").renderer.enabled);
		// Read right after completion, the panel is still below full size and the buttons stay off
		// until the star count ends about 3 s later.
		Assert.True(Find("level_complete").transform.localScale.x < 1);
		Assert.False(Button.bEnabled);
		Assert.False(Everyplay.IsRecording());
		Run("wait 3");
		Assert.Equal(3, PlayerPrefs.GetInt("Act1_stars"));
		Assert.Equal(3, PlayerPrefs.GetInt("total_medals"));
		Assert.Equal(1, PlayerPrefs.GetInt("Act1_star_steps"));
		Assert.Equal(1, PlayerPrefs.GetInt("Act1_star_time"));
		Assert.NotNull(Find("mask1"));
		Assert.NotNull(Find("mask2"));
		Assert.NotNull(Find("mask3"));
		Assert.True(Button.bEnabled);
	}

	[Fact]
	public void SavedStarsDimTheirButtonAndDropTheTarget () {
		// Saved star flags dim both HUD icons to alpha 0.5 and drop the targets, so the texts show
		// only the count and the time.
		Load("Act1", Prefs("Act1_star_steps", 1, "Act1_star_time", 1));
		Run("wait 1");
		Assert.Equal(0.5f, Colour(Find("hud_steps")).a);
		Assert.Equal(0.5f, Colour(Find("hud_time")).a);
		Assert.Equal("0", Text("steps"));
		Assert.Equal("00:01", Text("time"));
	}

	[Fact]
	public void EndlessSpawnsObstaclesCarriesTheFeetAndSavesTheBestTime () {
		// Seeding Random makes the endless spawns repeat from run to run.
		UnityEngine.Random.InitState(1);
		Controller c = Load("ENDLESS");
		Assert.Equal("0", Text("steps"));
		float z = c.foot_l.position.z;
		Run("wait 1");
		Assert.True(c.foot_l.position.z < z - 0.5f);
		// Waits up to 60 s in 1 s steps and stops as soon as the player dies.
		for (int i = 0; i < 60 && !c.bDead; i++) Run("wait 1");
		Assert.True(c.bDead);
		Assert.True(PlayerPrefs.GetInt("best_local_time") > 0);
		Assert.EndsWith("\n00:00:00", Text("time"));
	}

	[Fact]
	public void ASceneButtonPullsTheCurtainAndLoadsTheScene () {
		Load("LevelSelect");
		// After 0.9 s the curtain is down but the old scene is still loaded; the switch comes
		// within the next 0.3 s.
		Run("click Act1", "wait 0.9");
		Assert.Equal(0f, Find("curtain").transform.position.y);
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Run("wait 0.3");
		Assert.Equal("Act1", Application.loadedLevelName);
		// The Controller sits on the main camera, which is how the test reaches the new act's
		// controller.
		Controller c = Camera.main.GetComponent<Controller>();
		Finish(c);
		Run("click button_next", "wait 0.1");
		Assert.Equal("Act2", Application.loadedLevelName);
	}

	[Fact]
	public void PauseFreezesTheLevelAndResumeBringsItBack () {
		Load("Act1");
		Run("click button_pause_pause", "wait 1.2");
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(Find("pause_resume"));
		Assert.NotNull(Find("pause_restart"));
		Assert.NotNull(Find("pause_exit"));
		Assert.False(Find("ctrl_but_left").renderer.enabled);
		Assert.True(Find("pausemenu_text").renderer.enabled);
		Assert.Equal(0f, Find("curtain").transform.localPosition.y);
		Run("click pause_resume", "wait 1.2");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(4f, Find("curtain").transform.localPosition.y);
		Assert.Null(Find("pause_resume"));
		Assert.True(Find("ctrl_but_left").renderer.enabled);
		Assert.True(Find("button_pause_pause").collider.enabled);
		Run("click button_pause_pause", "wait 1.2", "click pause_restart", "wait 0.5");
		Assert.Equal("Act1", Application.loadedLevelName);
		// Restart reloads the same act, so the time since load starts again below 0.5 s.
		Assert.True(Time.timeSinceLevelLoad < 0.5f);
		Run("click button_pause_pause", "wait 1.2", "click pause_exit", "wait 0.5");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
	}

	[Fact]
	public void OptionsToggleMusicShadowsAndTheControlLayout () {
		Load("LevelSelect");
		// One click each moves every option one step from its default: music off, shadows off,
		// layout align left.
		Run("click option_music", "click option_shadows", "click option_layout");
		Assert.Equal("music [disabled]", Text("option_music"));
		Assert.False(Find("MusicPlayer").audio.isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("music_enabled"));
		Assert.Equal("shadows [disabled]", Text("option_shadows"));
		Assert.Equal(LightShadows.None, Find("GlobalLight").GetComponent<Light>().shadows);
		Assert.Equal(1, PlayerPrefs.GetInt("shadows_enabled"));
		Assert.Equal("control layout [align left]", Text("option_layout"));
		Engine.LoadScene("Act1");
		Run("wait 0.1");
		Assert.False(Find("MusicPlayer").audio.isPlaying);
		Assert.Equal(LightShadows.None, Find("GlobalLight").GetComponent<Light>().shadows);
		foreach (string sSide in new[] { "left", "right" }) {
			Transform button = Find("ctrl_but_" + sSide).transform;
			// Align left scales both buttons to 0.6 and centres both at 0.15 of the viewport
			// width, as the stub camera measures it.
			Assert.Equal(0.6f, button.localScale.x, 3);
			Assert.Equal(0.15f, Camera.main.WorldToViewportPoint(button.position).x, 3);
		}
	}

	[Fact]
	public void ShopBuysAndTogglesAnAccessory () {
		Load("LevelSelect", Prefs("total_medals", 6));
		Assert.Null(Find("acc_tophat"));
		// Six medals minus the price leave 1, so the tophat costs 5; each click then moves its
		// label from BUY to ADD to REMOVE.
		Run("click buy_tophat", "wait 1.2");
		Assert.Equal(1, PlayerPrefs.GetInt("total_medals"));
		Assert.Equal(1, PlayerPrefs.GetInt("acc_unlocked_00"));
		Assert.Equal("ADD", Text("buy_tophat"));
		Run("click buy_tophat", "wait 1.2");
		Assert.Equal("REMOVE", Text("buy_tophat"));
		Assert.NotNull(Find("acc_tophat"));
		Run("click shop_prev", "wait 0.2");
		Assert.NotNull(Find("panel_boxingglove"));
		Assert.Null(Find("panel_tophat"));
		Run("wait 1", "click shop_next", "wait 0.2");
		Assert.NotNull(Find("panel_tophat"));
	}

	[Fact]
	public void EndlessUnlocksForTenMedalsThenLoads () {
		Load("LevelSelect", Prefs("total_medals", 10));
		Run("click ENDLESS", "wait 0.2");
		Assert.NotNull(Find("unlock_dialog"));
		Run("click Endless_Buy_Yes", "wait 0.2");
		Assert.Equal(0, PlayerPrefs.GetInt("total_medals"));
		Assert.Equal(1, PlayerPrefs.GetInt("endless_unlocked"));
		Assert.Null(Find("unlock_dialog"));
		Run("wait 1", "click ENDLESS", "wait 1.2");
		Assert.Equal("ENDLESS", Application.loadedLevelName);
	}

	[Fact]
	public void LinkButtonsOpenTheirUrls () {
		Load("LevelSelect");
		string sOut = Output(() => Run("click url_twitter", "click url_musopen", "click url_facebook", "click url_ixvarix", "wait 0.1"));
		// Splitting on the printed prefix and subtracting one counts the URLs opened, one for each
		// of the four buttons.
		Assert.Equal(4, sOut.Split("open URL: http").Length - 1);
	}

	[Fact]
	public void RecordingFollowsTheLevel () {
		string sOut = Output(() => Load("Act1"));
		Assert.Contains("recording started", sOut);
		sOut = Output(() => Run("click button_pause_pause", "wait 1.2", "click pause_resume", "wait 1.2"));
		Assert.Contains("recording paused", sOut);
		Assert.Contains("recording resumed", sOut);
		Load("LevelSelect");
		Assert.Equal(0.4f, Colour(Find("replays")).a);
		Assert.Equal(0.4f, Colour(Find("last_replay")).a);
		sOut = Output(() => Run("click replays", "click last_replay"));
		Assert.DoesNotContain("would", sOut);
	}

	[Fact]
	public void SceneryMoves () {
		Controller c = Load("Act1");
		Vector3 sun = Find("sun").transform.eulerAngles, gem = Find("gem").transform.localScale;
		Run("mouse hold", "wait 1");
		// While the player hangs, the camera stays 8 units behind the pelvis constraint in z and
		// the scenery animates.
		Assert.Equal(c.pelvisConstraint.transform.position.z - 8, Camera.main.transform.position.z, 1);
		Assert.NotEqual(sun, Find("sun").transform.eulerAngles);
		Assert.NotEqual(gem, Find("gem").transform.localScale);
		Assert.NotEqual(0f, Find("sign").transform.eulerAngles.z);
		Assert.Equal(1.5f, Find("water").renderer.material.GetTextureOffset("_MainTex").y, 1);
		Assert.True(Find("platform").transform.localPosition.x < 0);
		Run("mouseup");
		Walk(c, 12);
		// After the walk, the log rolls towards the player faster than the boss moves away.
		Assert.True(Find("log").rigidbody.velocity.z < -1);
		Assert.True(Find("boss").rigidbody.velocity.z > 0);
		Assert.True(Find("boss").rigidbody.velocity.z < -Find("log").rigidbody.velocity.z);
		// The bubble floats 1 unit above the head; Disappear shrinks it and removes it within 0.2
		// s.
		Assert.Equal(Find("head").transform.position.y + 1, Find("bubble").transform.position.y, 3);
		Find("bubble").GetComponent<TutorialBubble>().Disappear();
		Run("wait 0.1");
		Assert.True(Find("bubble").transform.localScale.x < 1);
		Run("wait 0.1");
		Assert.Null(Find("bubble"));
		Load("LevelSelect");
		Run("mouse level_list");
		// bGrabbed is private, so reflection reads whether pressing on the level list grabbed the
		// scroller.
		Assert.True((bool)typeof(Scroller).GetField("bGrabbed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Find("level_list").GetComponent<Scroller>()));
		Run("mouseup");
	}

	[Fact]
	public void PublicCallsHideTheHudAndEndRecording () {
		Controller c = Load("Act1");
		c.HideHUD();
		Assert.False(Find("steps").renderer.enabled);
		Assert.False(Find("time").renderer.enabled);
		c.EndRecording();
		Assert.False(Everyplay.IsRecording());
	}
}
