// Stand-in for Unity's static services: Time, Input (set by the host), PlayerPrefs (kept in a file the
// host names), Debug, Application, Resources, Random, RenderSettings, ScreenCapture and SceneManager
// (runs the scene builders the host registers).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static float _time, _real, _delta, _unscaled;
		internal static bool inFixed;
		public static float timeScale = 1f;
		public static int frameCount;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return inFixed ? fixedDeltaTime * timeScale : _delta; } }
		public static float unscaledDeltaTime { get { return _unscaled; } }
		public static float time { get { return _time; } }
		public static float realtimeSinceStartup { get { return _real; } }
		internal static void advance(float dt) { frameCount++; _unscaled = dt; _delta = dt * timeScale; _time += _delta; _real += dt; }
		internal static void reset() { _time = _real = _delta = _unscaled = 0; timeScale = 1f; frameCount = 0; }
	}

	public enum KeyCode { None, Space, X, UpArrow, DownArrow, LeftArrow, RightArrow, D, S, Z }

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static string key(KeyCode k)
		{
			switch (k)
			{
				case KeyCode.UpArrow: return "up"; case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left"; case KeyCode.RightArrow: return "right";
				default: return k.ToString().ToLowerInvariant();
			}
		}
		/// <summary>Host: a key goes down or up (names as Unity's: "x", "space", "up", "left", ...).</summary>
		public static void SetKey(string name, bool pressed)
		{
			name = name.ToLowerInvariant();
			if (pressed && held.Add(name)) down.Add(name);
			if (!pressed && held.Remove(name)) up.Add(name);
		}
		internal static void endFrame() { down.Clear(); up.Clear(); }
		internal static void reset() { held.Clear(); endFrame(); }
		public static bool GetKey(KeyCode k) { return held.Contains(key(k)); }
		public static bool GetKey(string k) { return held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(key(k)); }
		public static bool GetKeyDown(string k) { return down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains(key(k)); }
		public static bool GetKeyUp(string k) { return up.Contains(k); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;
		/// <summary>Host: where the values are kept; they are read from it now and written on each change.</summary>
		public static string FilePath
		{
			get { return file; }
			set
			{
				file = value;
				values = new Dictionary<string, string>();
				if (file != null && File.Exists(file))
					foreach (var line in File.ReadAllLines(file))
					{
						int i = line.IndexOf('=');
						if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
					}
			}
		}
		public static void Save()
		{
			if (file != null) File.WriteAllLines(file, values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
		}
		static void set(string k, string v) { values[k] = v; Save(); }
		public static void SetInt(string k, int v) { set(k, v.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string k, float v) { set(k, v.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string k, string v) { set(k, v ?? ""); }
		public static int GetInt(string k) { return GetInt(k, 0); }
		public static int GetInt(string k, int d) { return values.TryGetValue(k, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : d; }
		public static string GetString(string k) { return GetString(k, ""); }
		public static string GetString(string k, string d) { return values.TryGetValue(k, out var v) ? v : d; }
		public static bool HasKey(string k) { return values.ContainsKey(k); }
		public static void DeleteAll() { values.Clear(); Save(); }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Warnings and errors come out as plain log lines with no LogType, unlike Unity, which
		/// marks them as warnings and errors.
		/// </summary>
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
	}

	public static class Resources
	{
		/// <summary>
		/// Returns an operation that is already done and unloads nothing, whereas Unity's call runs
		/// asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { progress = 1, isDone = true }; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static void InitState(int seed) { rng = new System.Random(seed); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// NextDouble stays below 1, so max itself is never returned, while Unity's float Range
		/// includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class RenderSettings
	{
		public static Color fogColor, ambientSkyColor, ambientEquatorColor, ambientGroundColor;
	}

	public static class ScreenCapture
	{
		/// <summary>The file names asked for; nothing is written.</summary>
		public static readonly List<string> Captured = new List<string>();
		public static void CaptureScreenshot(string filename, int superSize) { CaptureScreenshot(filename); }
		public static void CaptureScreenshot(string filename)
		{
			Captured.Add(filename);
			Debug.Log("Screenshot " + filename);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		/// <summary>Host: the code that builds the named scene, as its scene file would.</summary>
		public static void Register(string name, Action builder) { builders[name] = builder; }
		internal static void reset() { }

		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
		{
			// mode is never read, so Single keeps the scenes already loaded, unlike Unity, which
			// unloads them.
			var op = new AsyncOperation();
			// An unregistered name gives an operation that never finishes, while Unity logs an
			// error and returns null.
			if (!builders.TryGetValue(name, out var build)) { Debug.Log("Scene '" + name + "' couldn't be loaded"); return op; }
			Engine.pending.Add(() =>
			{
				Engine.BeginScene(name);
				try { build(); } finally { Engine.EndScene(); }
				op.progress = 1f;
				op.isDone = true;
			});
			return op;
		}
		public static bool UnloadScene(string name)
		{
			foreach (var go in Engine.roots.Where(g => g.scene == name).ToList()) go.destroyNow();
			return true;
		}
	}
}
