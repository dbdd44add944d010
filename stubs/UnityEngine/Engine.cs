// Stand-in for the Unity player loop. The host drives it: it builds scenes between BeginScene and
// EndScene, calls Step for each frame, and delivers contacts with Contact. Messages (Awake, OnEnable,
// Start, Update, FixedUpdate, OnTriggerEnter, ...) are found by name on every component, private too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }
		internal static readonly List<GameObject> objects = new List<GameObject>();
		/// <summary>The objects with no parent, kept as objects are made, parented and destroyed.</summary>
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<Action> pending = new List<Action>();
		internal static string currentScene = "main";
		internal static bool loading;
		static float fixedAccumulator;

		/// <summary>Every log line (Debug.Log, script exceptions, SendMessage with no receiver).</summary>
		public static event Action<string> Logged;
		public static IEnumerable<GameObject> All { get { return objects; } }

		public static void Log(string line) { if (Logged != null) Logged(line); }

		/// <summary>Objects made until EndScene belong to that scene and wake only at EndScene.</summary>
		public static void BeginScene(string scene) { currentScene = scene; loading = true; }
		public static void EndScene()
		{
			string scene = currentScene;
			loading = false;
			currentScene = "main";
			foreach (var go in roots.Where(g => g.scene == scene).ToList())
				if (go.activeInHierarchy) activeChanged(go, true);
		}
		/// <summary>Takes a prefab out of the scene: it is not updated or found, only cloned.</summary>
		public static GameObject MakeAsset(GameObject go)
		{
			roots.Remove(go);
			foreach (Transform t in go.transform.allDescendants(true)) objects.Remove(t.gameObject);
			return go;
		}
		/// <summary>Removes every object and pending work (a new start).</summary>
		public static void Reset()
		{
			Logged = null; objects.Clear(); roots.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear(); pending.Clear();
			Time.reset(); Input.reset(); SceneManager.reset(); fixedAccumulator = 0; loading = false; currentScene = "main";
		}

		public static void Step(float dt)
		{
			Time.advance(dt);
			foreach (var a in pending.ToList()) { pending.Remove(a); a(); }
			fixedAccumulator += Time.deltaTime;
			// There is no cap on fixed steps per frame, unlike Unity's maximum allowed timestep,
			// so one large dt runs FixedUpdate that many times in a row.
			while (fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixed = true;
				broadcast("FixedUpdate", null);
				Time.inFixed = false;
			}
			// Start runs only after this frame's fixed steps, and FixedUpdate skips behaviours
			// that have not started, so a new behaviour gets no FixedUpdate in its first frame,
			// where Unity calls Start before a behaviour's first FixedUpdate.
			foreach (var mb in behaviours().ToList())
				if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; runMessage(mb, "Start", null); }
			broadcast("Update", null);
			foreach (var i in invokes.ToList())
			{
				if (!invokes.Contains(i) || Time.time < i.at) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.repeat < 0) invokes.Remove(i); else i.at += Math.Max(i.repeat, Time.deltaTime);
				runMessage(i.owner, i.method, null);
			}
			resume(false);
			broadcast("LateUpdate", null);
			resume(true);
			foreach (var d in destroys.ToList())
				if (Time.time >= d.Value) { destroys.Remove(d); d.Key.destroyNow(); }
			Input.endFrame();
		}

		/// <summary>The behaviours on objects active in the hierarchy, walking down from the roots past inactive subtrees.</summary>
		static List<MonoBehaviour> behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in roots.ToList()) collect(go.transform, list);
			return list;
		}
		static void collect(Transform t, List<MonoBehaviour> list)
		{
			if (!t.gameObject._active) return;
			foreach (var c in t.gameObject.components) if (c is MonoBehaviour mb) list.Add(mb);
			foreach (var child in t.children) collect(child, list);
		}
		static void broadcast(string message, object arg)
		{
			foreach (var mb in behaviours())
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed && find(mb.GetType(), message) != null) runMessage(mb, message, arg);
		}

		// ---- messages ----
		internal static MethodInfo find(Type type, string name)
		{
			var key = (type, name);
			if (methods.TryGetValue(key, out var m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[key] = m;
		}
		/// <summary>Calls a method by name; an exception is logged and the frame goes on, as in Unity.</summary>
		internal static object invoke(Component c, string name, object arg, bool hasArg)
		{
			var m = find(c.GetType(), name);
			if (m == null) return null;
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { convert(arg, ps[0].ParameterType) };
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { logException(e.InnerException); }
			catch (Exception e) { logException(e); }
			return null;
		}
		static object convert(object arg, Type t)
		{
			if (arg == null || t.IsInstanceOfType(arg)) return arg;
			try { return Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture); } catch { return arg; }
		}
		internal static void logException(Exception e) { Log(e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim()); }
		/// <summary>Runs a message; one that returns IEnumerator is started as a coroutine, as Unity does.</summary>
		internal static void runMessage(Component c, string name, object arg)
		{
			var r = invoke(c, name, arg, arg != null);
			if (r is IEnumerator e && c is MonoBehaviour mb) startCoroutine(mb, e);
		}
		internal static void call(Component c, string name) { if (find(c.GetType(), name) != null) runMessage(c, name, null); }
		internal static void sendMessage(GameObject go, string name, object arg, bool hasArg)
		{
			bool any = false;
			foreach (var c in go.components.ToList())
				if (c is MonoBehaviour && find(c.GetType(), name) != null) { any = true; runMessage(c, name, arg); }
			if (!any) Log("SendMessage " + name + " has no receiver!");
		}

		/// <summary>A physics contact the host delivers to both objects (message OnTriggerEnter, OnTriggerExit or OnCollisionEnter).</summary>
		public static bool Contact(GameObject a, GameObject b, string message)
		{
			var ca = a.GetComponent<Collider>(); var cb = b.GetComponent<Collider>();
			// No Rigidbody, layer or overlap is checked, so a contact happens whenever the host
			// asks for it, where Unity needs a Rigidbody on one side for trigger and collision
			// messages.
			if (!a.activeInHierarchy || !b.activeInHierarchy || (ca != null && !ca.enabled) || (cb != null && !cb.enabled)) return false;
			bool collision = message.StartsWith("OnCollision");
			object forA = collision ? (object)new Collision(b) : cb, forB = collision ? (object)new Collision(a) : ca;
			foreach (var c in a.components.OfType<MonoBehaviour>().ToList()) if (find(c.GetType(), message) != null) runMessage(c, message, forA);
			foreach (var c in b.components.OfType<MonoBehaviour>().ToList()) if (find(c.GetType(), message) != null) runMessage(c, message, forB);
			return true;
		}
		/// <summary>Sends an application message (OnApplicationFocus, ...) to every active object.</summary>
		public static void Broadcast(string message, object arg)
		{
			foreach (var mb in behaviours().ToList())
				if (mb.isActiveAndEnabled && find(mb.GetType(), message) != null) runMessage(mb, message, arg);
		}

		// ---- life cycle ----
		internal static void added(Component c)
		{
			if (loading || !(c is MonoBehaviour mb) || !c.gameObject.activeInHierarchy || !objects.Contains(c.gameObject)) return;
			mb.awoken = true;
			call(mb, "Awake");
			if (mb.enabled) call(mb, "OnEnable");
		}
		internal static void activeChanged(GameObject go, bool active)
		{
			if (loading || !objects.Contains(go)) return;
			foreach (var t in go.transform.allDescendants(true).ToList())
			{
				if (t != go.transform && !t.gameObject._active) continue;
				if (t != go.transform && !isActivePath(t, go.transform)) continue;
				foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
				{
					if (active)
					{
						if (!mb.awoken) { mb.awoken = true; call(mb, "Awake"); }
						if (mb.enabled && !mb.destroyed) call(mb, "OnEnable");
					}
					else
					{
						if (mb.enabled) call(mb, "OnDisable");
						foreach (var co in mb.coroutines) co.done = true;
					}
				}
			}
		}
		static bool isActivePath(Transform t, Transform top)
		{
			for (var p = t; p != top; p = p.parent) if (!p.gameObject._active) return false;
			return true;
		}
		internal static void enabledChanged(Behaviour b, bool value)
		{
			if (b is MonoBehaviour mb) call(mb, value ? "OnEnable" : "OnDisable");
		}
		internal static void destroyLater(Object o, float t) { destroys.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		// ---- coroutines ----
		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			if (routine == null) { co.done = true; return co; }
			co.stack.Push(routine);
			owner.coroutines.Add(co);
			coroutines.Add(co);
			advance(co);
			return co;
		}
		static void advance(Coroutine co)
		{
			while (!co.done && co.stack.Count > 0)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { logException(e); co.done = true; break; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				co.frame = Time.frameCount;
				if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
				if (y is WaitForSecondsRealtime r) co.until = Time.realtimeSinceStartup + r.seconds;
				return;
			}
			co.done = true;
		}
		static void resume(bool endOfFrame)
		{
			foreach (var co in coroutines.ToList())
			{
				if (co.done || co.owner.destroyed) { co.done = true; coroutines.Remove(co); co.owner.coroutines.Remove(co); continue; }
				object w = co.wait;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= co.until;
				else if (w is WaitForSecondsRealtime) ready = Time.realtimeSinceStartup >= co.until;
				else if (w is Coroutine other) ready = other.done;
				else if (w is AsyncOperation op) ready = op.isDone;
				else ready = Time.frameCount > co.frame;
				if (ready) advance(co);
				if (co.done) { coroutines.Remove(co); co.owner.coroutines.Remove(co); }
			}
		}

		// ---- instantiate ----
		internal static Object instantiate(Object original, Transform parent)
		{
			GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
			var map = new Dictionary<object, object>();
			var clones = new List<GameObject>();
			GameObject root = cloneTree(source.transform, map, clones).gameObject;
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) copyFields((Component)pair.Value, from, map);
			if (parent != null) root.transform.SetParent(parent, false);
			root.name = source.name + "(Clone)";
			if (root.activeInHierarchy) activeChanged(root, true);
			return original is Component ? (Object)map[original] : root;
		}
		static Transform cloneTree(Transform t, Dictionary<object, object> map, List<GameObject> clones)
		{
			var go = new GameObject(t.name, false) { tag = t.gameObject.tag, layer = t.gameObject.layer, _active = t.gameObject._active };
			if (loading) go.scene = currentScene;
			clones.Add(go);
			map[t.gameObject] = go;
			foreach (var c in t.gameObject.components)
			{
				var copy = (Component)Activator.CreateInstance(c.GetType());
				go.attach(copy);
				map[c] = copy;
			}
			var nt = go.transform;
			nt.localPosition = t.localPosition; nt.localRotation = t.localRotation; nt.localScale = t.localScale;
			if (t is RectTransform rt) { ((RectTransform)nt).sizeDelta = rt.sizeDelta; ((RectTransform)nt).anchoredPosition = rt.anchoredPosition; }
			foreach (var child in t.children) { var ct = cloneTree(child, map, clones); roots.Remove(ct.gameObject); ct._parent = nt; nt.children.Add(ct); }
			return nt;
		}
		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(Transform) };
		static void copyFields(Component to, Component from, Dictionary<object, object> map)
		{
			// Unlike Unity, which copies only serialized fields, this copies every instance field
			// that is not readonly, private ones too.
			for (Type t = from.GetType(); t != null; t = t.BaseType)
				if (!engineBases.Contains(t))
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) f.SetValue(to, remap(f.GetValue(from), map));
		}
		static object remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out var m)) return m;
			if (v is Array a && !(v is byte[]))
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(remap(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var item in list) copy.Add(remap(item, map));
				return copy;
			}
			// Values outside the cloned tree that are not arrays or lists are shared by reference,
			// where Unity copies a field of a serializable plain class by value.
			return v;
		}
	}

	public class YieldInstruction { }
	public class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal bool done;
		internal object wait;
		internal int frame;
		internal float until;
	}
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; } }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public float progress;
		public bool isDone;
		public bool allowSceneActivation = true;
	}
}
