// Stand-in for the Everyplay SDK: only the screen-recording state, each change logged (no video is made).
public static class Everyplay
{
	private static bool recording;
	private static bool paused;

	public static void StartRecording()
	{
		recording = true;
		paused = false;
		UnityEngine.Debug.Log("Everyplay recording started");
	}

	// True from StartRecording on, also while paused.
	public static bool IsRecording() { return recording; }

	public static bool IsPaused() { return paused; }

	public static void PauseRecording()
	{
		if (recording) paused = true;
		UnityEngine.Debug.Log("Everyplay recording paused");
	}

	public static void ResumeRecording()
	{
		paused = false;
		UnityEngine.Debug.Log("Everyplay recording resumed");
	}
}
