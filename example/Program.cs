// The example host: it does the engine's part. It builds the scene named by its argument (LevelSelect
// when none), runs the frames, and reads a player's input from standard input, one command a line:
//   press left|right, release left|right   a touch held on that control button, or let go
//   mouse NAME, mouseup                       the mouse pressed and held over the named object, or let go
//   click NAME                                pressed over it, released the next frame
//   wait SECONDS                              frames of 1/60 s
// After each command it prints the scene's name, each visible TextMesh and the PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program {

	static readonly Dictionary<string, Vector2> held = new Dictionary<string, Vector2>();

	public static void Main (string[] args) {
		Scenes.Register();
		Engine.LoadScene(args.Length > 0 ? args[0] : "LevelSelect");
		Engine.Frame();
		Print();
		string sLine;
		while ((sLine = Console.ReadLine()) != null) {
			if (sLine.Trim().Length == 0) continue;
			Run(sLine);
			Print();
		}
	}

	/// <summary>Runs one command and the frames that it takes.</summary>
	public static void Run (string sLine) {
		string[] words = sLine.Trim().Split(new[] { ' ' }, 2);
		string sArg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0]) {
			case "press":
				held[sArg] = ScreenPoint("ctrl_but_" + sArg);
				break;
			case "release":
				held.Remove(sArg);
				break;
			case "mouse":
				Engine.MouseDown(ScreenPoint(sArg));
				break;
			case "mouseup":
				Engine.MouseUp();
				break;
			case "click":
				Engine.MouseDown(ScreenPoint(sArg));
				Frame();
				Engine.MouseUp();
				break;
			case "wait":
				for (int i = (int)Math.Round(float.Parse(sArg) * 60); i > 1; i--) Frame();
				break;
			default:
				Console.WriteLine("unknown command: " + sLine);
				return;
		}
		Frame();
	}

	static void Frame () {
		Engine.touches.Clear();
		Engine.touches.AddRange(held.Values);
		string sScene = Application.loadedLevelName;
		Engine.Frame();
		if (Application.loadedLevelName != sScene) held.Clear();
	}

	/// <summary>Where the named object (a control button: its touch collider) shows on the screen.</summary>
	static Vector2 ScreenPoint (string sName) {
		GameObject go = GameObject.Find(sName);
		if (go == null) {
			Console.WriteLine("no object " + sName);
			return new Vector2(-1, -1);
		}
		Transform t = sName.StartsWith("ctrl_but_") ? go.transform.GetChild(0) : go.transform;
		Vector3 p = Camera.main.WorldToScreenPoint(t.position);
		return new Vector2(p.x, p.y);
	}

	public static void Print () {
		Console.WriteLine("scene: " + Application.loadedLevelName);
		foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponent<TextMesh>() && (!g.renderer || g.renderer.enabled)))
			Console.WriteLine("  " + go.name + ": " + go.GetComponent<TextMesh>().text.Replace("\n", " | "));
		Console.WriteLine("  prefs: " + string.Join(", ", Engine.Prefs.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value)));
	}
}
