// Blank placeholders for what the scene file would have held as art and UI leaves: every public field of
// an engine type that the scene code left empty gets a blank object (a child named after the field),
// sprite, clip with a length, or an array of them. Game classes are never made up here: the scenes wire them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public static class Placeholders
{
	/// <summary>Array lengths the scripts index up to, where the default is too short.</summary>
	static readonly Dictionary<string, int> lengths = new Dictionary<string, int>
	{
		{ "audioLib", 45 }, { "uiLib", 12 }, { "progressTexts", 12 }, { "new_colors", 5 }, { "hangar_colors", 5 },
		{ "forest_colors", 5 }, { "hh_colors", 5 }, { "finishParticles", 9 }, { "particles_pos", 9 }, { "starAnimator", 3 },
	};
	const int defaultLength = 8;

	/// <summary>Fills every component under root (root included).</summary>
	public static void Fill(GameObject root)
	{
		foreach (var go in descendants(root.transform).Select(t => t.gameObject).ToList())
			foreach (var c in go.GetComponents<MonoBehaviour>().ToList()) Fill(c);
	}

	public static void Fill(Component c)
	{
		foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			object v = f.GetValue(c);
			if (t.IsArray)
			{
				Type e = t.GetElementType();
				if (v == null && typeof(Component).IsAssignableFrom(e) && !fillable(e)) { f.SetValue(c, Array.CreateInstance(e, 0)); continue; }
				if (!fillable(e) || v is Array a && a.Length > 0) continue;
				int n = lengths.TryGetValue(f.Name, out var l) ? l : defaultLength;
				var arr = Array.CreateInstance(e, n);
				for (int i = 0; i < n; i++) arr.SetValue(make(e, f.Name + "_" + i, c), i);
				f.SetValue(c, arr);
			}
			else if (fillable(t) && (v == null || v is UnityEngine.Object o && o == null))
				f.SetValue(c, make(t, f.Name, c));
		}
	}

	static bool fillable(Type t)
	{
		return t == typeof(Color) || t == typeof(GameObject) || t.Assembly == typeof(GameObject).Assembly && typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsAbstract;
	}

	static object make(Type t, string name, Component owner)
	{
		if (t == typeof(Color)) return Color.white;
		if (t == typeof(GameObject))
		{
			// a blank object: inactive until the scripts show it, with the animator and particles they ask it for
			var g = new GameObject(name, typeof(Animator), typeof(ParticleSystem));
			g.transform.SetParent(owner.transform, false);
			g.SetActive(false);
			return g;
		}
		if (t == typeof(Transform) || t == typeof(RectTransform)) return child(owner, name, t == typeof(RectTransform)).transform;
		if (typeof(Component).IsAssignableFrom(t))
		{
			var own = t == typeof(Animator) || t == typeof(Animation) || typeof(Collider).IsAssignableFrom(t) || t == typeof(Rigidbody) ? owner.gameObject.GetComponent(t) : null;
			return own != null ? own : child(owner, name, t == typeof(Text) || t == typeof(Image)).AddComponent(t);
		}
		if (t == typeof(RenderTexture)) return new RenderTexture(256, 256, 24) { name = name };
		if (t == typeof(Texture2D)) return new Texture2D(256, 256) { name = name };
		var asset = (UnityEngine.Object)Activator.CreateInstance(t);
		asset.name = name;
		return asset;
	}

	static GameObject child(Component owner, string name, bool rect)
	{
		var g = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		g.transform.SetParent(owner.transform, false);
		return g;
	}

	static IEnumerable<Transform> descendants(Transform t)
	{
		yield return t;
		foreach (Transform c in t) foreach (var d in descendants(c)) yield return d;
	}
}
