// A plain stand-in for the Everyplay replay-recording SDK: it keeps the recording state that
// IsRecording reads and prints what it did, or what it would show. Written here from the game's
// calls; not the SDK's code.
using System;

public static class Everyplay {
	static bool bRecording;

	public static bool IsSupported () { return true; }
	public static bool IsRecordingSupported () { return true; }
	public static bool IsRecording () { return bRecording; }

	public static void StartRecording () { bRecording = true; Console.WriteLine("Everyplay: recording started"); }
	public static void StopRecording () { bRecording = false; Console.WriteLine("Everyplay: recording stopped"); }
	public static void PauseRecording () { Console.WriteLine("Everyplay: recording paused"); }
	public static void ResumeRecording () { Console.WriteLine("Everyplay: recording resumed"); }

	public static void Show () { Console.WriteLine("Everyplay: would show the replays"); }
	public static void PlayLastRecording () { Console.WriteLine("Everyplay: would play the last recording"); }
}
