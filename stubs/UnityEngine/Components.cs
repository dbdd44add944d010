// Stand-in for the engine components the scripts drive. State only: nothing is drawn, played or
// simulated; each keeps what it is told (the animation state, the particles playing, the velocity ...).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;
		/// <summary>The state last played or cross-faded to.</summary>
		public string state = "";
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		/// <summary>
		/// Play and CrossFade record the state name at once and ignore layer, normalized time and
		/// fade length, where Unity switches state at the animator's next update and blends over
		/// the transition.
		/// </summary>
		public void Play(string stateName) { state = stateName; }
		public void Play(string stateName, int layer) { state = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
		public void CrossFade(string stateName, float transitionDuration) { state = stateName; }
		public void CrossFade(string stateName, float transitionDuration, int layer) { state = stateName; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void StopPlayback() { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { nameHash = Animator.StringToHash(state) }; }
		public static int StringToHash(string name) { int h = 0; foreach (char c in name) h = h * 31 + c; return h; }
	}
	public struct AnimatorStateInfo { public int nameHash; }

	public class AnimationClip : Object { public float length = 1f; }
	public class AnimationState
	{
		public float time, speed = 1f, length = 1f;
		public string name;
	}
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		/// <summary>The clip playing, "" when stopped.</summary>
		public string playing = "";
		public AnimationState this[string name]
		{
			// A name not seen before makes a new state here, where Unity's indexer gives null for
			// a clip the Animation does not hold.
			get { if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name }; return s; }
		}
		/// <summary>
		/// No time passes in this stub, so a clip counts as playing until Stop, where Unity ends a
		/// clip that does not loop once its length has run.
		/// </summary>
		public bool isPlaying { get { return playing != ""; } }
		public bool Play() { playing = clip != null ? clip.name : "default"; return true; }
		public bool Play(string name) { playing = name; return true; }
		public void CrossFade(string name) { playing = name; }
		public void CrossFade(string name, float fadeLength) { playing = name; }
		public void Stop() { playing = ""; }
		public void Stop(string name) { if (playing == name) playing = ""; }
		public bool IsPlaying(string name) { return playing == name; }
	}

	public class ParticleSystem : Component
	{
		public class EmissionModule { public bool enabled = true; public float rateOverTime; }
		public class ShapeModule { public Vector3 scale = Vector3.one; }
		public class MainModule { public Color startColor; }
		public readonly EmissionModule emission = new EmissionModule();
		public readonly ShapeModule shape = new ShapeModule();
		public readonly MainModule main = new MainModule();
		public bool isPlaying;
		public int plays;
		public void Play() { isPlaying = true; plays++; }
		public void Play(bool withChildren) { Play(); }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { Stop(); }
		public void Clear() { }
		public void Clear(bool withChildren) { }
	}

	public class AudioClip : Object { public float length = 1f; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f;
		public bool loop, mute;
		public bool isPlaying;
		/// <summary>
		/// isPlaying stays true until Stop, where Unity ends playback of a clip that does not loop
		/// once it has finished.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float aspect = 16f / 9f;
		public RenderTexture targetTexture;
		public static Camera main { get { foreach (var go in Engine.All) if (go.tag == "MainCamera" && go.activeInHierarchy) { var c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; } return null; } }
		public void Render() { }
	}

	public class Texture : Object { public int width, height; }
	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public void Release() { }
	}
	public enum TextureFormat { RGB24, RGBA32 }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		/// <summary>A blank image: the stand-in draws nothing.</summary>
		public byte[] EncodeToPNG() { return new byte[width * height > 0 ? 8 : 0]; }
	}
	public class Sprite : Object { }
	public class Material : Object { public Color color = Color.white; }
	public class Mesh : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
	public class TrailRenderer : Renderer { public float time = 1f; public bool emitting = true; public void Clear() { } }
	public class MeshFilter : Component { public Mesh mesh, sharedMesh; }
	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1f; }

	public class Collider : Component { public bool enabled = true, isTrigger; }
	public class BoxCollider : Collider { public Vector3 size = Vector3.one, center; }
	public class MeshCollider : Collider { public Mesh sharedMesh; }
	public class CapsuleCollider : Collider { }

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			float m = mode == ForceMode.Impulse || mode == ForceMode.Force ? Math.Max(mass, 1e-4f) : 1f;
			velocity += force / m * (mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f);
		}
		public void MovePosition(Vector3 p) { transform.position = p; }
	}

	public struct ContactPoint { public Vector3 point; }
	public class Collision
	{
		public GameObject gameObject { get; private set; }
		public Collider collider { get { return gameObject.GetComponent<Collider>(); } }
		public Transform transform { get { return gameObject.transform; } }
		public ContactPoint[] contacts { get; private set; }
		/// <summary>
		/// Unity gives the real contact points, where here the only point is the other object's
		/// position.
		/// </summary>
		public Collision(GameObject other) { gameObject = other; contacts = new[] { new ContactPoint { point = other.transform.position } }; }
	}
	public struct RaycastHit { public float distance; public Vector3 point; }
}
