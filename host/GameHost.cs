// The Unity player's part: builds the main scene, registers the level scenes, runs 60 frames a second
// of game time and carries out the commands (tap, wait, key, enter, exit, collide, show, screen).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameHost
{
	/// <summary>
	/// One step of game time: Wait turns seconds into this many steps, so one second is 60 frames.
	/// </summary>
	public const float Frame = 1f / 60f;
	/// <summary>
	/// Engine log lines gathered between commands; Execute prints them and then clears them.
	/// </summary>
	readonly List<string> log = new List<string>();
	/// <summary>
	/// Each showing Text with its content as of the last Execute, so the next call prints only new
	/// or changed texts.
	/// </summary>
	Dictionary<Text, string> shown = new Dictionary<Text, string>();
	/// <summary>
	/// Set only by the quit command.
	/// </summary>
	public bool Quit;

	public GameHost(string prefsFile)
	{
		Engine.Reset();
		Engine.Logged += line => log.Add(line);
		PlayerPrefs.FilePath = prefsFile;
		// The level scenes are registered before the main scene builds, so their builders exist
		// before any load.
		SceneManager.Register("deathrun_world_levels", WorldScene.Build);
		SceneManager.Register("deathrun_endless_levels", EndlessScene.Build);
		Engine.BeginScene("main");
		MainScene.Build();
		Engine.EndScene();
		// The scene runs one second, 60 steps, before the first command.
		Wait(1f);
	}

	public void Wait(float seconds)
	{
		// Rounds to whole frames with a minimum of one: 0.5 s gives 30 frames, and 0.001 s still
		// gives one.
		int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
		for (int i = 0; i < frames; i++) Engine.Step(Frame);
	}

	/// <summary>Carries out one command line and returns what it printed.</summary>
	public string Execute(string line)
	{
		// Repeated spaces produce no empty arguments.
		var parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Blank and # lines return at once, so pending log lines wait for the next command.
		if (parts.Length == 0 || parts[0].StartsWith("#")) return "";
		var output = new StringBuilder();
		try
		{
			switch (parts[0])
			{
				case "tap":
					need(parts, 2);
					var target = find(parts[1]);
					// A hidden target is refused, not pressed.
					if (!target.activeInHierarchy) throw new ArgumentException(parts[1] + " is not showing");
					var button = target.GetComponent<SceneButton>();
					if (button == null) throw new ArgumentException(parts[1] + " is not a button or control");
					// The optional third word goes to Press, and the fourth sets the pointer,
					// defaulting to 0,0. One frame then runs.
					button.Press(parts.Length > 2 ? parts[2] : null, pointer(parts.Length > 3 ? parts[3] : "0,0")); Wait(Frame); break;
				case "wait": need(parts, 2); Wait(float.Parse(parts[1], CultureInfo.InvariantCulture)); break;
				case "key":
					need(parts, 3);
					if (parts[2] != "down" && parts[2] != "up") throw new ArgumentException("key KEY down|up");
					Input.SetKey(parts[1], parts[2] == "down"); Wait(Frame); break;
				case "enter": case "exit": case "collide":
					need(parts, 3);
					// Maps enter, exit and collide to the message sent between the two named
					// objects.
					string message = parts[0] == "enter" ? "OnTriggerEnter" : parts[0] == "exit" ? "OnTriggerExit" : "OnCollisionEnter";
					// A failed contact is reported as output, not thrown, and a frame still runs.
					if (!Engine.Contact(find(parts[1]), find(parts[2]), message)) output.AppendLine("no contact: an object is inactive or its collider is off");
					Wait(Frame); break;
				case "focus":
					// the app loses or regains focus (Android), or the iOS resign/activate messages
					need(parts, 2);
					if (parts[1] == "resign") Engine.Broadcast("OnApplicationWillResignActive", null);
					else if (parts[1] == "activate") Engine.Broadcast("OnApplicationDidBecomeActive", null);
					else Engine.Broadcast("OnApplicationFocus", bool.Parse(parts[1]));
					Wait(Frame); break;
				case "show": need(parts, 2); show(find(parts[1]), output); break;
				// Forgets what was shown, so every showing text prints at the end of this command.
				case "screen": shown.Clear(); break;
				// Saves prefs before quitting.
				case "quit": Quit = true; PlayerPrefs.Save(); break;
				default: throw new ArgumentException("unknown command " + parts[0] + " (tap, wait, key, enter, exit, collide, focus, show, screen, quit)");
			}
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException) { output.AppendLine("error: " + e.Message); }
		// Log lines and changed texts follow even after an error.
		foreach (var l in log) output.AppendLine("log: " + l);
		log.Clear();
		var now = showing().ToDictionary(t => t, t => t.text);
		// A text prints when new or changed; texts that vanished print nothing.
		foreach (var t in now) if (!shown.TryGetValue(t.Key, out var was) || was != t.Value) output.AppendLine(path(t.Key.gameObject) + ": " + flat(t.Value));
		shown = now;
		return output.ToString();
	}

	/// <summary>
	/// n counts the command word, so tap needs at least 2 parts.
	/// </summary>
	static void need(string[] parts, int n) { if (parts.Length < n) throw new ArgumentException("too few arguments for " + parts[0]); }
	static string flat(string s) { return (s ?? "").Replace("\n", " / "); }

	public static IEnumerable<Text> showing()
	{
		// Only enabled, non-empty Text on active objects counts, snapshotted by ToList.
		return Engine.All.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Text>()).Where(t => t.enabled && t.text != "").ToList();
	}

	public static string path(GameObject go)
	{
		string p = go.name;
		// Prefixes each ancestor in turn, giving Canvas/Menu/Play for Play under Menu under
		// Canvas.
		for (var t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
		return p;
	}

	/// <summary>A GameObject by name (an active one first) or by path.</summary>
	public static GameObject find(string name)
	{
		// Matches an object's own name or full path, or, when name has a slash, the end of a path
		// after a slash.
		var all = Engine.All.Where(g => g.name == name || path(g) == name || path(g).EndsWith("/" + name) && name.Contains("/")).ToList();
		var active = all.Where(g => g.activeInHierarchy).ToList();
		// Active matches win; inactive ones count only when none is active.
		var pick = active.Count > 0 ? active : all;
		if (pick.Count == 0) throw new ArgumentException("no object " + name + " in the scene");
		// Two or more candidates are an error listing at most four paths.
		if (pick.Count > 1) throw new ArgumentException(name + " is not unique: " + string.Join(", ", pick.Take(4).Select(path)));
		return pick[0];
	}

	/// <summary>The pointer of a control's event, at X,Y on the screen.</summary>
	static PointerEventData pointer(string xy)
	{
		// Y is optional: "5" gives (5, 0), and a non-number throws FormatException.
		var v = xy.Split(',').Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
		var at = new Vector2(v[0], v.Length > 1 ? v[1] : 0);
		return new PointerEventData { position = at, pressPosition = at };
	}

	static void show(GameObject go, StringBuilder output)
	{
		output.AppendLine(path(go) + (go.activeInHierarchy ? "" : " (inactive)") + " tag=" + go.tag + " position=" + go.transform.position);
		foreach (var c in go.GetComponents<Component>())
		{
			if (c is Transform) continue;
			output.AppendLine("  " + c.GetType().Name);
			foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				var v = f.GetValue(c);
				// Arrays print at most 12 elements, then ", ...".
				string s = v is Array a ? "[" + string.Join(", ", a.Cast<object>().Take(12).Select(describe)) + (a.Length > 12 ? ", ..." : "") + "]" : describe(v);
				output.AppendLine("    " + f.Name + " = " + s);
			}
			// A disabled Behaviour is marked after its fields.
			if (c is Behaviour b && !b.enabled) output.AppendLine("    (disabled)");
		}
	}
	static string describe(object v)
	{
		// Destroyed Unity objects compare equal to null, so they print as null too.
		if (v == null || v is UnityEngine.Object o && o == null) return "null";
		if (v is Text t) return "\"" + flat(t.text) + "\"";
		// Other components print only their GameObject's name.
		if (v is Component c) return c.gameObject.name;
		// Floats use up to three decimals in invariant culture: 1/60 prints as 0.017.
		if (v is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
		if (v is string s) return "\"" + flat(s) + "\"";
		return v.ToString();
	}
}
