// Runs the host's own scene and commands for a test, with progress kept in a file of the test's own.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
	public readonly string Prefs = Path.Combine(Path.GetTempPath(), "deathrun-test-" + Guid.NewGuid().ToString("N") + ".prefs");
	public GameHost Host;

	/// <summary>Starts the game, with saved progress given as KEY=VALUE lines.</summary>
	public Play(params string[] saved)
	{
		if (saved.Length > 0) File.WriteAllLines(Prefs, saved);
		Host = new GameHost(Prefs);
	}

	public string Run(params string[] commands) { return string.Concat(commands.Select(c => Host.Execute(c))); }

	/// <summary>Quits and starts the game again on the same saved progress.</summary>
	public void Restart() { Host.Execute("quit"); Host = new GameHost(Prefs); }

	public T Find<T>(string name) { return GameHost.find(name).GetComponent<T>(); }

	public void Dispose() { File.Delete(Prefs); }
}
