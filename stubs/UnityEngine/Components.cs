// Stand-in for the Unity 4 engine's built-in components: orthographic cameras, box colliders,
// renderers with per-object materials, text meshes, line renderers, particles, rigidbodies,
// animations and audio. They hold state so the scripts run and their results can be read; nothing
// is drawn, simulated or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// A camera starts orthographic here, whereas a new Unity camera is perspective.
		/// </summary>
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public float depth;

		/// <summary>The enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get { return Engine.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		/// <summary>
		/// The mapping is always orthographic, whatever orthographic holds, so the screen-to-world
		/// calls below never project with perspective as Unity does for a perspective camera.
		/// </summary>
		Vector3 Offset(Vector3 screen)
		{
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			return new Vector3((screen.x / Screen.width * 2 - 1) * halfW, (screen.y / Screen.height * 2 - 1) * halfH, screen.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			var o = Offset(position);
			return new Ray(transform.position + transform.rotation * new Vector3(o.x, o.y, 0), transform.rotation * Vector3.forward);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + transform.rotation * Offset(position); }
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((v.x / (orthographicSize * aspect) + 1) / 2 * Screen.width, (v.y / orthographicSize + 1) / 2 * Screen.height, v.z);
		}

		internal override void CopyFrom(Component source, Func<object, object> map)
		{
			var c = (Camera)source;
			orthographic = c.orthographic; orthographicSize = c.orthographicSize; cullingMask = c.cullingMask; depth = c.depth;
			enabled = c.enabled;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		internal virtual bool Intersect(Ray ray, out float distance) { distance = 0; return false; }
		internal override void CopyFrom(Component source, Func<object, object> map) { enabled = ((Collider)source).enabled; }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		/// <summary>Slab test in the box's own space; the ray's distance stays a world distance.</summary>
		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0;
			var s = transform.lossyScale;
			if (s.x == 0 || s.y == 0 || s.z == 0) return false;
			var inv = Quaternion.Inverse(transform.rotation);
			var o = transform.InverseTransformPoint(ray.origin);
			var d = inv * ray.direction;
			d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, lo = { center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2 }, hi = { center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(da[i]) < 1e-9) { if (oa[i] < lo[i] || oa[i] > hi[i]) return false; continue; }
				float t1 = (lo[i] - oa[i]) / da[i], t2 = (hi[i] - oa[i]) / da[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0) return false;
			// A ray that starts inside the box hits it at distance 0 here, while Unity's raycasts
			// do not detect a collider that the ray starts inside.
			distance = Math.Max(near, 0);
			return true;
		}

		internal override void CopyFrom(Component source, Func<object, object> map)
		{
			base.CopyFrom(source, map);
			center = ((BoxCollider)source).center; size = ((BoxCollider)source).size;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	/// <summary>Colour, main texture and texture offsets; a blank placeholder for art.</summary>
	public sealed class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		/// <summary>
		/// The string becomes the material's name here, whereas Unity 4's Material(string) takes
		/// shader source.
		/// </summary>
		public Material(string name) { this.name = name; }
		public Material(Material source)
		{
			name = source.name; color = source.color; mainTexture = source.mainTexture;
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		/// <summary>
		/// The copy keeps the source's name, whereas Unity's Instantiate adds "(Clone)" to it.
		/// </summary>
		internal override Object CloneAsset() { return new Material(this); }
	}

	/// <summary>Reading material gives this object its own copy of the shared one, as Unity does.</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] shared = new Material[0];
		bool instanced;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new[] { value }; instanced = false; }
		}
		public Material material
		{
			get
			{
				if (shared.Length == 0) shared = new[] { new Material("Default-Diffuse") };
				if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); instanced = true; }
				return shared[0];
			}
			set { shared = new[] { value }; instanced = true; }
		}
		public Material[] materials
		{
			get { var first = material; return shared.ToArray(); }
			set { shared = value.ToArray(); instanced = true; }
		}

		internal override void CopyFrom(Component source, Func<object, object> map)
		{
			var r = (Renderer)source;
			enabled = r.enabled; shared = r.shared.ToArray(); instanced = false;
		}
	}

	public sealed class MeshRenderer : Renderer { }

	/// <summary>
	/// Instantiate copies only the Renderer fields, so a cloned line starts with zero positions and
	/// white colours, whereas Unity copies them all.
	/// </summary>
	public sealed class LineRenderer : Renderer
	{
		internal readonly Vector3[] positions = new Vector3[2];
		public Color startColor = Color.white, endColor = Color.white;
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public sealed class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
		internal override void CopyFrom(Component source, Func<object, object> map) { text = ((TextMesh)source).text; color = ((TextMesh)source).color; }
	}

	/// <summary>Its time runs while it plays; no particle is simulated.</summary>
	public sealed class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool loop, playOnAwake = true;
		public float time { get; private set; }
		public bool isPlaying { get; private set; }
		public void Play() { Play(true); }
		/// <summary>
		/// withChildren is ignored and only this system plays, whereas Unity also plays the child
		/// systems when it is true.
		/// </summary>
		public void Play(bool withChildren) { isPlaying = true; time = 0; }
		public void Stop() { isPlaying = false; }
		internal override void OnActivated() { if (playOnAwake) Play(); }
		internal void Advance(float dt)
		{
			if (!isPlaying) return;
			time += dt;
			if (time < duration) return;
			// isPlaying ends with the duration here, whereas in Unity a system stays playing until
			// its last particles are gone.
			if (loop) time %= duration; else { isPlaying = false; time = 0; }
		}
		internal override void CopyFrom(Component source, Func<object, object> map) { var p = (ParticleSystem)source; duration = p.duration; loop = p.loop; playOnAwake = p.playOnAwake; }
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit;
		internal override void CopyFrom(Component source, Func<object, object> map) { emit = ((ParticleEmitter)source).emit; }
	}

	/// <summary>Holds its velocity; there is no physics engine to move it.</summary>
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		internal override void CopyFrom(Component source, Func<object, object> map) { velocity = ((Rigidbody)source).velocity; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	/// <summary>A call that a clip makes on its object's scripts when it passes the event's time.</summary>
	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	/// <summary>A named clip of a fixed length, with its events: the art is not here.</summary>
	public sealed class AnimationClip : Object
	{
		public readonly float length;
		public WrapMode wrapMode;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public sealed class AnimationState
	{
		public readonly string name;
		public readonly AnimationClip clip;
		public float time;
		public float speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		internal AnimationState(AnimationClip clip) { this.clip = clip; name = clip.name; wrapMode = clip.wrapMode; }
		public float length { get { return clip.length; } }
	}

	/// <summary>A playing state's time runs on; at the end of a clip that does not loop it stops and
	/// its time returns to 0 (Unity's default wrap).</summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip newClip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(newClip.name == newName ? newClip : new AnimationClip(newName, newClip.length) { wrapMode = newClip.wrapMode, events = newClip.events }));
			if (clip == null) clip = newClip;
		}

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }

		/// <summary>Stops the others; a state already playing goes on without rewinding.</summary>
		public bool Play(string animation)
		{
			var state = this[animation];
			if (state == null) { Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			// Every other playing state stops, since there are no layers, whereas Unity's default
			// play mode stops only those on the same layer.
			foreach (var s in states) if (s != state && s.enabled) { s.enabled = false; s.time = 0; }
			state.enabled = true;
			return true;
		}

		public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }

		internal override void OnActivated() { if (playAutomatically && enabled && clip != null && !isPlaying) Play(); }

		internal void Advance(float dt)
		{
			if (!enabled) return;
			foreach (var s in states.Where(s => s.enabled))
			{
				float from = s.time;
				s.time += dt * s.speed;
				SendEvents(s, from, s.time);
				if (s.time < s.length) continue;
				if (s.wrapMode == WrapMode.Loop) { s.time %= Math.Max(s.length, 1e-6f); SendEvents(s, 0, s.time); }
				else { s.enabled = false; s.time = 0; }
			}
		}

		/// <summary>Each event from its time on, within this step [from, to), calls its function.</summary>
		void SendEvents(AnimationState s, float from, float to)
		{
			foreach (var e in s.clip.events)
				if (e.time >= from && e.time < to) gameObject.SendMessage(e.functionName);
		}

		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		internal override void CopyFrom(Component source, Func<object, object> map)
		{
			var a = (Animation)source;
			clip = a.clip; playAutomatically = a.playAutomatically; enabled = a.enabled;
			states = a.states.Select(s => new AnimationState(s.clip) { speed = s.speed, wrapMode = s.wrapMode }).ToList();
		}
	}

	/// <summary>A named sound of a fixed length: the audio is not here.</summary>
	public sealed class AudioClip : Object
	{
		public readonly float length;
		/// <summary>
		/// Every clip reports 44100 here, whereas a Unity clip reports its own sample rate.
		/// </summary>
		public readonly int frequency = 44100;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	/// <summary>Its play position runs while it plays; nothing is heard.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake;
		public float pitch = 1f, volume = 1f;
		float position;
		public bool isPlaying { get; private set; }

		public int timeSamples
		{
			get { return clip == null ? 0 : (int)(position * clip.frequency); }
			set { position = clip == null ? 0 : value / (float)clip.frequency; }
		}

		/// <summary>
		/// A source that is already playing is not rewound here, whereas Unity's Play starts the
		/// clip again; a disabled source is silently ignored, where Unity logs a warning.
		/// </summary>
		public void Play() { if (clip != null && enabled) isPlaying = true; }
		internal override void OnActivated() { if (playOnAwake) Play(); }
		public void Stop() { isPlaying = false; position = 0; }

		/// <summary>A one-shot source on an object of its own, gone when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			if (clip == null) return;
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Object.Destroy(go, clip.length);
		}

		internal void Advance(float dt)
		{
			if (!isPlaying) return;
			if (!enabled) { isPlaying = false; return; }
			position += dt * pitch;
			if (position < clip.length) return;
			if (loop) position %= Math.Max(clip.length, 1e-6f); else Stop();
		}

		internal override void CopyFrom(Component source, Func<object, object> map)
		{
			var s = (AudioSource)source;
			clip = s.clip; loop = s.loop; playOnAwake = s.playOnAwake; pitch = s.pitch; volume = s.volume; enabled = s.enabled;
		}
	}
}
