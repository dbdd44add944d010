// Small helpers the scene builders share: objects, components, pickups and triggers as the scene file
// would have held them.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class SceneKit
{
	public static GameObject Obj(string name, Transform parent, float z = 0, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(0, 0, z);
		go.SetActive(active);
		return go;
	}

	public static GameObject Obj(string name, GameObject parent, float z = 0, bool active = true) { return Obj(name, parent == null ? null : parent.transform, z, active); }

	/// <summary>The object's own T, added if it has none.</summary>
	public static T Add<T>(GameObject go) where T : Component { var c = go.GetComponent<T>(); return c != null ? c : go.AddComponent<T>(); }

	/// <summary>A UI panel: a RectTransform with its animator.</summary>
	public static GameObject Panel(string name, GameObject parent, bool active = true)
	{
		var go = new GameObject(name, typeof(RectTransform), typeof(Animator));
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	public static Text Label(string name, GameObject parent, string text = "")
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		var t = go.AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>A GameObject with a trigger (or solid) collider, a tag and the given script.</summary>
	public static T Thing<T>(string name, string tag, Transform parent, float z, bool trigger = true) where T : Component
	{
		var go = Obj(name, parent, z);
		go.tag = tag;
		go.AddComponent<BoxCollider>().isTrigger = trigger;
		return go.AddComponent<T>();
	}

	public static GameObject Thing(string name, string tag, Transform parent, float z, bool trigger = true)
	{
		var go = Obj(name, parent, z);
		go.tag = tag;
		go.AddComponent<BoxCollider>().isTrigger = trigger;
		return go;
	}

	public static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }
}
