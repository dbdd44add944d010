// A UI button as the scene file holds it: the calls its onClick list runs, in order, as set in the inspector.
// `tap BUTTON Click` presses it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneButton : MonoBehaviour
{
	public readonly List<Action> onClick = new List<Action>();

	public static SceneButton Make(string name, GameObject parent, params Action[] calls)
	{
		var go = SceneKit.Panel(name, parent);
		var button = go.AddComponent<SceneButton>();
		button.onClick.AddRange(calls);
		return button;
	}

	public void Click() { foreach (var call in onClick) call(); }
}
