// Runs the host's own scene and commands for a test, with progress kept in a file of the test's own.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameAnalyticsSDK;
using SA.Common.Pattern;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
	/// <summary>
	/// A new GUID per instance gives each test its own progress file, so no test reads progress
	/// saved by another.
	/// </summary>
	public readonly string Prefs = Path.Combine(Path.GetTempPath(), "deathrun-test-" + Guid.NewGuid().ToString("N") + ".prefs");
	public GameHost Host;

	/// <summary>Starts the game, with saved progress given as KEY=VALUE lines.</summary>
	public Play(params string[] saved)
	{
		// Reset before the host is built, because the host signs in and handles notifications
		// while it starts. Resetting later would leave the previous test's state in play.
		freshDevice();
		// With no lines, no file is written and the host starts with no saved progress.
		if (saved.Length > 0) File.WriteAllLines(Prefs, saved);
		Host = new GameHost(Prefs);
	}

	// The service stand-ins are static, as a device's services are; each test starts on a fresh device,
	// as a new app process would (signed out, no scores, no notifications, not recording).
	static void freshDevice()
	{
		typeof(GooglePlayConnection).GetProperty("State").SetValue(null, GPConnectionState.STATE_UNCONFIGURED);
		// Handlers left by an earlier test's host would otherwise still fire on the next
		// connection or board load.
		typeof(GooglePlayConnection).GetField("ActionConnectionResultReceived", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(GooglePlayManager).GetField("ActionLeaderboardsLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		foreach (var t in new[] { typeof(Singleton<GooglePlayManager>), typeof(Singleton<AndroidNotificationManager>) })
			t.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		foreach (var f in new[] { "recording", "paused" })
			typeof(Everyplay).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		GameAnalytics.Events.Clear();
		ShareSheet.Shared.Clear();
		ScreenCapture.Captured.Clear();
	}

	/// <summary>
	/// Outputs are joined in command order. No commands gives an empty string.
	/// </summary>
	public string Run(params string[] commands) { return string.Concat(commands.Select(c => Host.Execute(c))); }

	/// <summary>Quits and starts the game again on the same saved progress.</summary>
	public void Restart() { Host.Execute("quit"); Host = new GameHost(Prefs); }

	public T Find<T>(string name) { return GameHost.find(name).GetComponent<T>(); }

	/// <summary>
	/// File.Delete does not throw when the file was never written.
	/// </summary>
	public void Dispose() { File.Delete(Prefs); }
}
