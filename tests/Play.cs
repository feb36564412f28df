// The tests' helper: loads the example host's scenes and runs its commands, from cleared PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play {

	static Play () {
		Scenes.Register();
	}

	/// <summary>Starts a scene as the host does, after its first frame.</summary>
	public static Controller Load (string sScene, Dictionary<string, int> prefs = null) {
		Run("release left", "release right");
		PlayerPrefs.DeleteAll();
		if (prefs != null)
			foreach (var p in prefs) PlayerPrefs.SetInt(p.Key, p.Value);
		if (Everyplay.IsRecording()) Everyplay.StopRecording();
		Time.timeScale = 1;
		Button.bEnabled = true;
		Button.iAcc = 0;
		Engine.LoadScene(sScene);
		Run("wait 0.01");
		return Camera.main.GetComponent<Controller>();
	}

	public static void Run (params string[] commands) {
		foreach (string sCommand in commands) Program.Run(sCommand);
	}

	/// <summary>Steps left, right, left ... each held 0.25 s, for n steps or until the act ends.</summary>
	public static void Walk (Controller c, int n) {
		for (int i = 0; i < n && !c.bDead && !c.level_complete.activeSelf; i++) {
			string sSide = i % 2 == 0 ? "left" : "right";
			Run("press " + sSide, "wait 0.25", "release " + sSide, "wait 0.4");
		}
	}

	/// <summary>Brings the act's Flag to the player and lets the star count end.</summary>
	public static void Finish (Controller c) {
		Find("flag").transform.position = new Vector3(0, 2, c.foot_l.position.z);
		Run("wait 3");
	}

	public static string Output (Action action) {
		TextWriter old = Console.Out;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		try {
			action();
		} finally {
			Console.SetOut(old);
		}
		return writer.ToString();
	}

	public static GameObject Find (string sName) { return GameObject.Find(sName); }
	public static string Text (string sName) { return Find(sName).GetComponent<TextMesh>().text; }
	public static Color Colour (GameObject go) { return go.renderer.material.color; }
	public static Dictionary<string, int> Prefs (params object[] kv) {
		var d = new Dictionary<string, int>();
		for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = (int)kv[i + 1];
		return d;
	}
}
