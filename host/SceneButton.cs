// A UI button or in-game control as the scene file holds it: the calls its Button's onClick list runs, in
// order, as set in the inspector (`tap NAME`), and the calls its EventTrigger entries run on pointer events
// (`tap NAME down|up|begindrag|drag|enddrag [X,Y]`).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SceneButton : MonoBehaviour
{
	public readonly List<Action> onClick = new List<Action>();
	public readonly Dictionary<string, Action<BaseEventData>> triggers = new Dictionary<string, Action<BaseEventData>>();

	public static SceneButton Make(string name, GameObject parent, params Action[] calls)
	{
		return Make(SceneKit.Panel(name, parent), calls);
	}

	/// <summary>Makes an existing UI object a button.</summary>
	public static SceneButton Make(GameObject go, params Action[] calls)
	{
		var button = go.AddComponent<SceneButton>();
		button.onClick.AddRange(calls);
		return button;
	}

	/// <summary>An EventTrigger entry: the call a pointer event runs.</summary>
	public SceneButton On(string pointerEvent, Action<BaseEventData> call) { triggers[pointerEvent] = call; return this; }

	/// <summary>A click (no pointer event) or a pointer event; an exception in a call is logged, as the player does.</summary>
	public void Press(string pointerEvent, BaseEventData data)
	{
		Action<BaseEventData> entry = null;
		if (pointerEvent != null && !triggers.TryGetValue(pointerEvent, out entry)) throw new ArgumentException(name + " has no " + pointerEvent + " event");
		try
		{
			if (entry != null) entry(data);
			else foreach (var call in onClick) call();
		}
		catch (Exception e) { Engine.Log(e.GetType().Name + ": " + e.Message); }
	}
}
