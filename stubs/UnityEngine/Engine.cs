// Stand-in for the Unity 4 engine's player loop, and the small host-facing API that drives it:
// register scenes and assets, load a level, step frames, press the mouse and keys, keep
// PlayerPrefs in a file. It holds state so the scripts run and their results can be read; it
// renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static string pendingLevel;
		static AsyncOperation pendingOperation;
		static int pendingFrame;

		/// <summary>Host name to "address:port", so WWW reaches the local stand-in servers.</summary>
		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
		/// <summary>Every line Debug wrote, and where it goes (the console by default).</summary>
		public static readonly List<string> LogLines = new List<string>();
		public static Action<string> LogHandler = Console.WriteLine;
		/// <summary>Exceptions thrown by scripts; like Unity, the frame goes on after logging them.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitRequested { get; internal set; }
		public const float FrameTime = 1f / 30f;
		internal static bool Building;
		internal static int Frame;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
		internal static Object LoadResource(string path) { Object o; return resources.TryGetValue(path, out o) ? o : null; }

		/// <summary>Makes a root object an asset (a prefab): outside the scene, found by nobody,
		/// never updated, kept over level loads; Instantiate makes scene copies of it.</summary>
		public static T MakeAsset<T>(T go) where T : Object
		{
			var g = go as GameObject;
			if (g != null) g.isAsset = true;
			return go;
		}

		/// <summary>Clears every object, time, input, prefs and log, for a fresh start.</summary>
		public static void Reset(int seed)
		{
			foreach (var g in objects.ToArray()) g.destroyed = true;
			objects.Clear(); resources.Clear(); destroyQueue.Clear(); invokes.Clear(); scenes.Clear();
			LogLines.Clear(); Errors.Clear(); HostMap.Clear();
			pendingLevel = null; pendingOperation = null; QuitRequested = false; Frame = 0;
			Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); PlayerPrefs.path = null;
			Application.loadedLevelName = string.Empty;
			Application.systemLanguage = SystemLanguage.English;
			Random.seed = seed;
		}

		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToList(); }
		internal static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToList(); }
		internal static void Register(GameObject g) { objects.Add(g); }

		// ---- lifecycle ----

		internal static void Awaken(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null, false); }
			if (mb.enabled && !mb.enableCalled && mb.gameObject.activeInHierarchy) { mb.enableCalled = true; Call(mb, "OnEnable", null, false); }
		}

		static void Disable(MonoBehaviour mb, bool stopCoroutines)
		{
			if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable", null, false); }
			if (stopCoroutines) mb.StopAllCoroutines();
		}

		internal static void EnabledChanged(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb == null) return;
			if (b.enabled) Awaken(mb); else Disable(mb, false);
		}

		/// <summary>Walks the hierarchy after an object (or an ancestor) changed its active state.</summary>
		internal static void ActivationChanged(GameObject g, bool wasActive)
		{
			bool now = g.activeInHierarchy;
			if (now == wasActive) return;
			foreach (var t in Hierarchy(g))
			{
				foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
				{
					if (now) Awaken(mb); else Disable(mb, true);
				}
				if (now) foreach (var c in t.gameObject.components.ToArray()) c.OnActivated();
			}
		}

		static IEnumerable<Transform> Hierarchy(GameObject g)
		{
			var result = new List<Transform>();
			Collect(g.transform, result);
			return result;
		}
		static void Collect(Transform t, List<Transform> into)
		{
			if (!t.gameObject.activeSelf && into.Count > 0) return;
			into.Add(t);
			foreach (var c in t.children.ToArray()) Collect(c, into);
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = type.FullName + "." + name;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methodCache[key] = m;
			return m;
		}

		/// <summary>Calls a script's method by name; an exception is logged and the caller goes on.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg)
		{
			var m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				var result = m.Invoke(mb, ps.Length == 0 ? null : new[] { withArg ? arg : null });
				var routine = result as IEnumerator;
				// Any message that returns an IEnumerator runs as a coroutine here, Awake and
				// Update included, whereas Unity runs only some messages, such as Start, that way;
				// on an inactive object the coroutine is dropped without the error Unity logs.
				if (routine != null && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
			}
			catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
			return true;
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay) { invokes.Add(new Invocation { target = mb, method = name, time = Time.time + delay }); }
		internal static void CancelInvokes(MonoBehaviour mb) { invokes.RemoveAll(i => i.target == (Object)mb); }
		class Invocation { public MonoBehaviour target; public string method; public float time; }

		// ---- destroy and clone ----

		internal static void ScheduleDestroy(Object obj, float delay) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) DestroyNow(c);
				go.transform.Detach();
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			var comp = obj as Component;
			if (comp != null)
			{
				var mb = comp as MonoBehaviour;
				if (mb != null)
				{
					if (mb.gameObject.activeInHierarchy) Disable(mb, true);
					if (mb.awoken) Call(mb, "OnDestroy", null, false);
					CancelInvokes(mb);
				}
				comp.owner.components.Remove(comp);
			}
			obj.destroyed = true;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var comp = original as Component;
			var go = original as GameObject ?? (comp != null ? comp.gameObject : null);
			if (go == null) return original.CloneAsset();

			var map = new Dictionary<Object, Object>();
			var copy = CopyHierarchy(go, null, map);
			Func<object, object> remap = null;
			remap = v =>
			{
				var o = v as Object;
				Object mapped;
				if (o != null) return map.TryGetValue(o, out mapped) ? mapped : o;
				var array = v as Array;
				if (array != null)
				{
					var a = (Array)array.Clone();
					for (int i = 0; i < a.Length; i++) a.SetValue(remap(a.GetValue(i)), i);
					return a;
				}
				var list = v as IList;
				if (list != null && v.GetType().IsGenericType)
				{
					var l = (IList)Activator.CreateInstance(v.GetType());
					foreach (var item in list) l.Add(remap(item));
					return l;
				}
				return v;
			};
			foreach (var pair in map.ToArray())
			{
				var src = pair.Key as Component;
				if (src != null) ((Component)pair.Value).CopyFrom(src, remap);
			}
			var root = copy.transform;
			root.localPosition = position ?? go.transform.position;
			root.localRotation = rotation ?? go.transform.rotation;
			root.localScale = go.transform.lossyScale;
			copy.name = go.name + "(Clone)";
			if (copy.activeInHierarchy) ActivationChanged(copy, false);
			return comp != null ? map[comp] : copy;
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeFlag = source.activeFlag };
			map[source] = copy;
			map[source.transform] = copy.transform;
			var wasBuilding = Building;
			Building = true;
			if (parent != null) copy.transform.parent = parent;
			foreach (var c in source.components)
				if (!(c is Transform) && !c.destroyed) map[c] = copy.Attach(c.GetType());
			foreach (Transform child in source.transform) CopyHierarchy(child.gameObject, copy.transform, map);
			Building = wasBuilding;
			return copy;
		}

		// ---- scenes ----

		internal static void RequestLevel(string name, AsyncOperation op)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = name;
			pendingOperation = op;
			pendingFrame = op == null ? Frame : Frame + 1;
		}

		/// <summary>Loads a level now: the old scene's objects go (but those kept over loads), the
		/// host builds the new one, then every new object gets Awake and OnEnable.</summary>
		public static void LoadLevel(string name)
		{
			foreach (var g in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad))
			{
				if (g.activeInHierarchy) { g.activeFlag = false; ActivationChanged(g, true); }
				DestroyNow(g);
			}
			destroyQueue.RemoveAll(p => !p.Key);
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0;
			var before = new HashSet<GameObject>(objects);
			Building = true;
			try { scenes[name](); }
			finally { Building = false; }
			foreach (var g in objects.Where(g => !before.Contains(g) && g.transform.parent == null && !g.isAsset).ToList())
				if (g.activeInHierarchy) ActivationChanged(g, false);
		}

		// ---- the frame ----

		/// <summary>Runs frames of game time: each one Start, Update, coroutines, invokes,
		/// animations and sounds, then the end of the frame (destroys, level loads).</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		/// <summary>
		/// No FixedUpdate, LateUpdate or OnGUI is ever called, unlike in Unity's player loop.
		/// </summary>
		public static void Step()
		{
			Frame++;
			Time.Advance(FrameTime);
			var behaviours = SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var mb in behaviours)
				if (Live(mb) && !mb.started) { mb.started = true; Call(mb, "Start", null, false); }
			foreach (var mb in behaviours)
				if (Live(mb) && mb.started) Call(mb, "Update", null, false);
			foreach (var mb in behaviours.Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToList())
				foreach (var co in mb.coroutines.ToArray()) co.Resume();
			foreach (var inv in invokes.Where(i => i.time <= Time.time).ToList())
			{
				invokes.Remove(inv);
				if (inv.target) Call(inv.target, inv.method, null, false);
			}
			foreach (var g in SceneObjects().Where(g => g.activeInHierarchy))
				foreach (var c in g.components.ToArray())
				{
					var a = c as Animation; if (a != null) a.Advance(Time.deltaTime);
					var s = c as AudioSource; if (s != null) s.Advance(Time.deltaTime);
					var p = c as ParticleSystem; if (p != null) p.Advance(Time.deltaTime);
				}
			EndOfFrame();
			Input.EndFrame();
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		static void EndOfFrame()
		{
			foreach (var p in destroyQueue.Where(p => p.Value <= Time.time).ToList())
			{
				destroyQueue.Remove(p);
				if (p.Key) DestroyNow(p.Key);
			}
			if (pendingLevel != null && pendingFrame <= Frame)
			{
				var name = pendingLevel;
				var op = pendingOperation;
				pendingLevel = null;
				pendingOperation = null;
				LoadLevel(name);
				if (op != null) op.isDone = true;
			}
		}

		internal static void Quit()
		{
			foreach (var g in SceneObjects())
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
					if (g.activeInHierarchy) Call(mb, "OnApplicationQuit", null, false);
			PlayerPrefs.Save();
			QuitRequested = true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress is only 0 or 1 here, whereas Unity also reports the loading's progress in
		/// between.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	/// <summary>A running coroutine: it waits on null (a frame), WaitForSeconds (scaled time), WWW,
	/// AsyncOperation or another Coroutine.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		object waitingOn;
		float until;
		int stepFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal void Stop() { done = true; owner.coroutines.Remove(this); }

		internal void Step()
		{
			stepFrame = Engine.Frame;
			try
			{
				if (!routine.MoveNext()) { Stop(); return; }
			}
			catch (Exception e) { Debug.LogException(e); Stop(); return; }
			waitingOn = routine.Current;
			var wait = waitingOn as WaitForSeconds;
			if (wait != null) until = Time.time + wait.seconds;
		}

		internal void Resume()
		{
			if (done || stepFrame == Engine.Frame) return;
			if (waitingOn is WaitForSeconds && Time.time < until) return;
			var www = waitingOn as WWW;
			// Once WaitDone returns, the coroutine goes on in this same resume, so a WWW wait
			// never outlasts the next frame, whereas Unity resumes the coroutine only when the
			// download has finished.
			if (www != null) www.WaitDone();
			var op = waitingOn as AsyncOperation;
			if (op != null && !op.isDone) return;
			var co = waitingOn as Coroutine;
			if (co != null && !co.done) return;
			Step();
		}
	}
}
