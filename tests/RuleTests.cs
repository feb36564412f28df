// The rules that play rests on: the star count's branches, the jump window, the death conditions,
// the option cycles, buying, the endless unlock, the endless speed-up and best time.
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class RuleTests {

	[Fact]
	public void Stars_MissedStepsEarnTheTimeStarInTheSecondSlot () {
		Controller c = Load("Act1");
		// No step count can meet a target of -1, so only the time star is earned and it fills the
		// second slot: 2 stars, 2 medals, mask1 shown, mask3 not.
		c.iTargetSteps = -1;
		Finish(c);
		Assert.Equal(2, PlayerPrefs.GetInt("Act1_stars"));
		Assert.Equal(2, PlayerPrefs.GetInt("total_medals"));
		Assert.Equal(0, PlayerPrefs.GetInt("Act1_star_steps"));
		Assert.Equal(1, PlayerPrefs.GetInt("Act1_star_time"));
		Assert.NotNull(Find("mask1"));
		Assert.Null(Find("mask3"));
		// A replay that misses the steps again earns nothing more.
		c = Load("Act1", Prefs("Act1_stars", 2, "Act1_star_time", 1, "total_medals", 2));
		c.iTargetSteps = -1;
		Finish(c);
		Assert.Equal(2, PlayerPrefs.GetInt("Act1_stars"));
		Assert.Equal(2, PlayerPrefs.GetInt("total_medals"));
	}

	[Fact]
	public void Stars_BothMissedEarnOnlyTheCompletionMedal () {
		Controller c = Load("Act1");
		c.iTargetSteps = -1;
		// With both targets at -1, only the completion medal is left: 1 star, 1 medal, and mask2
		// shows instead of mask1.
		c.iTargetSeconds = -1;
		Finish(c);
		Assert.Equal(1, PlayerPrefs.GetInt("Act1_stars"));
		Assert.Equal(1, PlayerPrefs.GetInt("total_medals"));
		Assert.NotNull(Find("mask2"));
		Assert.Null(Find("mask1"));
		Assert.True(Button.bEnabled);
	}

	[Fact]
	public void Stars_SavedStepsStarLeavesTheTimeStarForTheThirdSlot () {
		// The saved steps star holds the second slot, so the time star earned now is the third: 3
		// stars, but only 1 new medal.
		Controller c = Load("Act1", Prefs("Act1_stars", 2, "Act1_star_steps", 1));
		Finish(c);
		Assert.Equal(3, PlayerPrefs.GetInt("Act1_stars"));
		Assert.Equal(1, PlayerPrefs.GetInt("total_medals"));
		Assert.Equal(1, PlayerPrefs.GetInt("Act1_star_time"));
		Assert.NotNull(Find("mask3"));
	}

	[Fact]
	public void Stars_AllSavedAddNoMedalAndOpenTheGateAtOnce () {
		Controller c = Load("Act1", Prefs("Act1_stars", 3, "Act1_star_steps", 1, "Act1_star_time", 1));
		// Moving the flag to the start completes the act within 0.1 s; with every star already
		// saved, the buttons open at once and no medal is added.
		Find("flag").transform.position = new Vector3(0, 2, 0);
		Run("wait 0.1");
		Assert.True(Button.bEnabled);
		Assert.NotNull(Find("mask3"));
		Run("wait 3");
		Assert.Equal(0, PlayerPrefs.GetInt("total_medals"));
		Assert.Equal(3, PlayerPrefs.GetInt("Act1_stars"));
	}

	[Fact]
	public void Jump_ReleaseAfterTheWindowOnlyLowers () {
		Controller c = Load("Act1");
		// Released after 0.3 s, past the jump window, the feet only lower, with no jump sound, and
		// one step still counts.
		Run("press left", "press right", "wait 0.3", "release left", "release right");
		Assert.Null(Find("audio_jump(Clone)"));
		Run("wait 0.6");
		Assert.Equal("1 / 10", Text("steps"));
	}

	[Fact]
	public void Death_FeetOverThreePointEightApart () {
		Controller c = Load("Act1");
		// Putting the right foot 3.9 ahead in z spreads the feet past the 3.8 limit, which kills
		// within one 0.05 s wait.
		c.foot_r.position = new Vector3(0.4f, 0, 3.9f);
		Run("wait 0.05");
		Assert.True(c.bDead);
	}

	[Fact]
	public void Death_LeadingFootHeldPastThreePointThreeRunsOutOfStretchHealth () {
		Controller c = Load("Act1");
		// With the right foot 3 behind, left leads; at 0.3 s the feet are under 3.8 apart and the
		// player is alive, but by 0.8 s of holding the stretch runs out.
		c.foot_r.position = new Vector3(0.4f, 0, -3);
		Run("press left", "wait 0.3");
		Assert.False(c.bDead);
		Assert.True(Vector3.Distance(c.foot_l.position, c.foot_r.position) < 3.8f);
		Run("wait 0.5");
		Assert.True(c.bDead);
	}

	[Fact]
	public void Death_PlantedFootWithNoGroundBelow () {
		Controller c = Load("Act1");
		// Destroy takes effect at the end of the frame, after which the planted foot finds no
		// ground below.
		Object.Destroy(Find("ground"));
		Run("wait 0.05");
		Assert.True(c.bDead);
	}

	[Fact]
	public void Death_LettingGoOfAHoldOverAGap () {
		Controller c = Load("Act2");
		Run("mouse hold", "wait 0.3");
		Assert.True(c.bHooked);
		Assert.False(c.bDead);
		Run("mouseup", "wait 0.05");
		Assert.True(c.bDead);
	}

	[Fact]
	public void Options_CycleAndApplyWhatIsSaved () {
		// Saved values 1, 1 and 2 read as music off, shadows off and align right; one click each
		// turns them back, with the layout wrapping to classic and then to 1.
		Load("LevelSelect", Prefs("music_enabled", 1, "shadows_enabled", 1, "control_layout", 2));
		Assert.Equal("music [disabled]", Text("option_music"));
		Assert.False(Find("MusicPlayer").audio.isPlaying);
		Assert.Equal("shadows [disabled]", Text("option_shadows"));
		Assert.Equal("control layout [align right]", Text("option_layout"));
		Run("click option_music", "click option_shadows", "click option_layout", "wait 0.2");
		Assert.True(Find("MusicPlayer").audio.isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("music_enabled"));
		Assert.Equal(LightShadows.Soft, Find("GlobalLight").GetComponent<Light>().shadows);
		Assert.Equal("control layout [classic]", Text("option_layout"));
		Run("click option_layout");
		Assert.Equal(1, PlayerPrefs.GetInt("control_layout"));
	}

	[Fact]
	public void Shop_TooFewMedalsShowTheNoticeForOneSecond () {
		Load("LevelSelect", Prefs("total_medals", 4));
		// Four medals are short of the tophat's price of 5, so a notice shows for about a second
		// and nothing else changes.
		Run("click buy_tophat");
		Assert.True(Find("notice").renderer.enabled);
		Assert.Equal("BUY", Text("buy_tophat"));
		Run("wait 1.2");
		Assert.False(Find("notice").renderer.enabled);
		Assert.Equal(4, PlayerPrefs.GetInt("total_medals"));
	}

	[Fact]
	public void Shop_AnUnlockedItemStartsWithoutItsPrice () {
		Load("LevelSelect", Prefs("acc_unlocked_00", 1, "acc_enabled_00", 1));
		Run("wait 0.1");
		Assert.Equal("REMOVE", Text("buy_tophat"));
		Assert.Null(Find("price_tophat"));
		Assert.NotNull(Find("acc_tophat"));
	}

	[Fact]
	public void EndlessUnlock_TooFewMedalsShowTheNoticeForTwoSecondsAndNoCloses () {
		Load("LevelSelect", Prefs("total_medals", 9));
		// Nine medals are one short of the 10 the unlock costs; the notice lasts 2 s, No closes
		// the dialog, and ENDLESS still does not load.
		Run("click ENDLESS", "wait 0.2", "click Endless_Buy_Yes", "wait 0.2");
		Assert.True(Find("notice").renderer.enabled);
		Assert.NotNull(Find("unlock_dialog"));
		Run("wait 2");
		Assert.False(Find("notice").renderer.enabled);
		Run("click Endless_Buy_No", "wait 0.2");
		Assert.Null(Find("unlock_dialog"));
		Assert.Equal(0, PlayerPrefs.GetInt("endless_unlocked"));
		Run("wait 1", "click ENDLESS", "wait 1.2");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
	}

	[Fact]
	public void Endless_SpeedRisesAfterElevenSpawnsUpToTwoPointFive () {
		Controller c = Load("ENDLESS");
		// Starting at 2.45, the speed holds through 11 obstacles and is exactly 2.5 after the
		// 12th.
		c.fEndlessMovingSpeed = 2.45f;
		string[] obstacles = { "Tile(Clone)", "Barrel(Clone)", "Sandbag(Clone)", "Pedestal(Clone)" };
		for (int i = 0; i < 90 && Engine.Objects.Count(g => obstacles.Contains(g.name)) < 11; i++) Run("wait 1");
		Assert.Equal(2.45f, c.fEndlessMovingSpeed);
		for (int i = 0; i < 10 && Engine.Objects.Count(g => obstacles.Contains(g.name)) < 12; i++) Run("wait 1");
		Assert.Equal(2.5f, c.fEndlessMovingSpeed);
	}

	[Fact]
	public void Endless_ABetterSavedTimeIsKeptAndShown () {
		Controller c = Load("ENDLESS", Prefs("best_local_time", 1000));
		Run("wait 0.1");
		// A best of 1000 s shows as 00:16:40 (16 minutes 40 seconds); a quick death does not beat
		// it, so it stays saved.
		Assert.EndsWith("\n00:16:40", Text("time"));
		c.foot_r.position = new Vector3(0.4f, 0, 3.9f);
		Run("wait 0.1");
		Assert.True(c.bDead);
		Assert.Equal(1000, PlayerPrefs.GetInt("best_local_time"));
	}
}
