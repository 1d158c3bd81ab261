// The host's part: what Unity and a phone do for the game. It starts the engine stand-in and the
// server stand-ins, builds the scenes (Scenes.cs) and plays the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Servers;
using UnityEngine;

public static class GameHost
{
	/// <summary>
	/// These are set on the first Start and kept for the whole process; later Starts reuse the
	/// running servers and only point the host map at them again.
	/// </summary>
	public static AdServer Ads { get; private set; }
	public static GameCenterServer GameCenter { get; private set; }

	/// <summary>Starts the game as a phone does: prefs from the file, Random seeded, the servers
	/// up and the game's hosts pointed at them, then scene "Menu".</summary>
	public static void Start(int seed, string prefsPath)
	{
		Engine.Reset(seed);
		PlayerPrefs.UseFile(prefsPath);
		// Servers are built once, so a second Start with another seed skips this block, while the
		// Engine reset, prefs file and host map below are redone on every call.
		if (Ads == null)
		{
			Ads = new AdServer(new[]
			{
				new Ad("1", "A NEW GAME FROM US!", "GET IT", "LATER", "market://details?id=example.newgame", "icon1.png", ""),
				new Ad("2", "PLAY THE PUZZLE PACK", "OPEN", "NO", "market://details?id=example.puzzlepack", "", "banner2.png"),
			});
			Ads.Start();
			GameCenter = new GameCenterServer("chartboost", "admob", 3);
			GameCenter.Start();
		}
		Engine.HostMap["ads.example"] = Ads.Address;
		Engine.HostMap["gamecenter.example"] = GameCenter.Address;
		// Scenes are registered before LoadLevel so that "Menu" can be built by name.
		Scenes.Register();
		Engine.LoadLevel("Menu");
	}

	public static void Load(string scene)
	{
		Application.LoadLevel(scene);
		// One step after LoadLevel lets the load take effect before the next command looks at the
		// scene.
		Engine.Step();
	}

	public static void Wait(float seconds) { Engine.Run(seconds); }

	/// <summary>Press and release on the active object of that name (or path; the index-th on
	/// screen of several), at its screen point through the camera that sees it.</summary>
	public static bool Tap(string name, int index = 0)
	{
		var go = FindActive(name, index);
		if (go == null) { Console.WriteLine("no active object " + name); return false; }
		var col = go.GetComponent<BoxCollider>();
		// Aims at the collider's centre when there is one, otherwise at the object's pivot.
		var world = col != null ? go.transform.TransformPoint(col.center) : go.transform.position;
		foreach (var cam in Cameras())
		{
			// A UI object on layer 5 needs bit 1 << 5 = 32 in the mask; the board camera clears
			// that bit, so UI taps fall through to the UI camera.
			if ((cam.cullingMask & (1 << go.layer)) == 0) continue;
			var p = cam.WorldToScreenPoint(world);
			// Cameras come highest depth first, so the topmost camera that sees the point inside
			// the screen takes the click.
			if (p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height) continue;
			Click(p, p);
			return true;
		}
		Console.WriteLine("no camera sees " + name);
		return false;
	}

	/// <summary>A tap at a world point of the main camera (the board's).</summary>
	public static void TapAt(float x, float y) { var p = BoardPoint(x, y); Click(p, p); }

	public static void Drag(float x1, float y1, float x2, float y2) { Click(BoardPoint(x1, y1), BoardPoint(x2, y2)); }

	static Vector3 BoardPoint(float x, float y)
	{
		// Without a MainCamera-tagged camera, the camera tagged "Camera" is used, the tag the
		// board camera gets when Board.Build is called with it.
		var cam = Camera.main ?? GameObject.FindWithTag("Camera").camera;
		return cam.WorldToScreenPoint(new Vector3(x, y, 0));
	}

	static void Click(Vector2 from, Vector2 to)
	{
		Input.PressMouse(from);
		Engine.Step();
		// A tap has from equal to to and skips the moves, taking two steps; a drag from (0,0) to
		// (100,0) moves through x 25, 50, 75 and 100, one step each, before releasing at 100.
		for (int i = 1; i <= 4 && from != to; i++)
		{
			Input.MoveMouse(from + (to - from) * (i / 4f));
			Engine.Step();
		}
		Input.ReleaseMouse(to);
		Engine.Step();
	}

	public static void Key(KeyCode key)
	{
		Input.PressKey(key);
		Engine.Step();
		// Press and release fall in separate steps, so each is seen in its own frame.
		Input.ReleaseKey(key);
		Engine.Step();
	}

	public static bool Type(string name, string text)
	{
		var go = FindActive(name);
		var input = go != null ? go.GetComponent<UIInput>() : null;
		// Returns false both when no active object has that name and when it has no UIInput.
		if (input == null) { Console.WriteLine("no input " + name); return false; }
		input.Submit(text);
		Engine.Step();
		return true;
	}

	/// <summary>Calls a method of a component of that object (or, with name "-", a static
	/// Type.Method), as another script would; arguments are converted to the parameter types.</summary>
	public static object Call(string name, string method, params string[] args)
	{
		var game = typeof(GameButton).Assembly;
		IEnumerable<KeyValuePair<object, MethodInfo>> candidates;
		if (name == "-")
		{
			// The text after the last dot is the method and the text before it the type, so
			// "PlayerPrefs.Save" gives type PlayerPrefs and method Save.
			int dot = method.LastIndexOf('.');
			var typeName = method.Substring(0, dot);
			// Looks the type up in the game's assembly, then under namespace AssemblyCSharp, then
			// in the assembly holding UILabel.
			var type = game.GetType(typeName) ?? game.GetType("AssemblyCSharp." + typeName) ?? typeof(UILabel).Assembly.GetType(typeName);
			if (type == null) throw new ArgumentException("no type " + method.Substring(0, dot));
			candidates = type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(m => m.Name == method.Substring(dot + 1)).Select(m => new KeyValuePair<object, MethodInfo>(null, m));
		}
		else
		{
			var go = FindActive(name);
			if (go == null) throw new ArgumentException("no active object " + name);
			// Only components whose type comes from the game's assembly are searched; engine
			// components such as Transform are skipped.
			candidates = go.GetComponents<Component>().Where(c => c.GetType().Assembly == game)
				.SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.Name == method).Select(m => new KeyValuePair<object, MethodInfo>(c, m)));
		}
		// The first candidate with the right parameter count that Reachable allows wins; overloads
		// of the same count are not told apart by parameter type.
		var pick = candidates.FirstOrDefault(p => p.Value.GetParameters().Length == args.Length && Reachable(p.Value));
		if (pick.Value == null) throw new ArgumentException("no method " + method + " with " + args.Length + " arguments");
		// Each string is converted to its parameter's type under the invariant culture, so "1.5"
		// gives 1.5 whatever the machine's locale.
		var values = pick.Value.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		var result = pick.Value.Invoke(pick.Key, values);
		var routine = result as System.Collections.IEnumerator;
		var owner = pick.Key as MonoBehaviour;
		// An IEnumerator result is started as a coroutine on its component; a static method has no
		// owner, so its enumerator is returned unstarted.
		if (routine != null && owner != null) owner.StartCoroutine(routine);
		Engine.Step();
		return result;
	}

	/// <summary>What another script may call: public members, and the game's internal ones.</summary>
	static bool Reachable(MethodInfo m)
	{
		if (m.DeclaringType.Assembly != typeof(GameButton).Assembly) return m.IsPublic && m.DeclaringType.IsPublic;
		// Inside the game's assembly, internal and protected internal methods count as reachable;
		// private and protected ones never do.
		return m.IsPublic || m.IsAssembly || m.IsFamilyOrAssembly;
	}

	public static string Show(string name)
	{
		// Falls back to any object of that name, active or not, so hidden panels can still be
		// shown; only direct children are listed.
		var go = FindActive(name) ?? Engine.SceneObjects().FirstOrDefault(g => g.name == name);
		if (go == null) return "no object " + name + "\n";
		var sb = new StringBuilder(Describe(go, 0));
		foreach (Transform child in go.transform) sb.Append(Describe(child.gameObject, 1));
		return sb.ToString();
	}

	public static string Tree(string name)
	{
		var sb = new StringBuilder();
		// A null name walks every root object in the scene.
		var roots = name == null ? Engine.SceneObjects().Where(g => g.transform.parent == null)
			: new[] { FindActive(name) ?? Engine.SceneObjects().FirstOrDefault(g => g.name == name) }.Where(g => g != null);
		foreach (var g in roots) Walk(g, 0, sb);
		return sb.Length > 0 ? sb.ToString() : "no object " + name + "\n";
	}

	static void Walk(GameObject go, int depth, StringBuilder sb)
	{
		sb.Append(Describe(go, depth));
		foreach (Transform child in go.transform) Walk(child.gameObject, depth + 1, sb);
	}

	static string Describe(GameObject go, int depth)
	{
		// Each depth level indents by two spaces.
		var sb = new StringBuilder(new string(' ', depth * 2)).Append(go.name).Append(go.activeInHierarchy ? " active" : " inactive");
		sb.Append(" pos=").Append(go.transform.position);
		var label = go.GetComponent<UILabel>();
		if (label != null) sb.Append(" label=\"").Append(label.text).Append('"');
		var mesh = go.GetComponent<TextMesh>();
		if (mesh != null) sb.Append(" text=\"").Append(mesh.text).Append('"');
		var r = go.GetComponent<Renderer>();
		if (r != null && r.sharedMaterial != null)
		{
			var m = r.sharedMaterial;
			sb.Append(" material=").Append(m.name);
			if (m.mainTexture != null) sb.Append(" texture=").Append(m.mainTexture.name);
			if (m.mainTextureOffset != Vector2.zero) sb.Append(" offset=").Append(m.mainTextureOffset);
		}
		return sb.Append('\n').ToString();
	}

	public static string Prefs()
	{
		// The invariant culture makes float prefs print with a dot.
		return string.Concat(PlayerPrefs.All.Select(p => p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture) + "\n"));
	}

	public static void Quit() { Application.Quit(); }

	/// <summary>The active object of that name, or path "Parent/Child"; the first one on screen wins
	/// (or the index-th of those on screen).</summary>
	public static GameObject FindActive(string name, int index = 0)
	{
		var parts = name.Split('/');
		var found = Engine.SceneObjects().Where(g => g.name == parts[parts.Length - 1] && g.activeInHierarchy
			&& parts.Reverse().Skip(1).Select((p, i) => Ancestor(g, i + 1) != null && Ancestor(g, i + 1).name == p).All(x => x)).ToList();
		// Only matches on screen are counted by index; when none is on screen, index 0 still
		// returns the first match and any other index gives null.
		return found.Where(OnScreen).Skip(index).FirstOrDefault() ?? (index == 0 ? found.FirstOrDefault() : null);
	}

	static GameObject Ancestor(GameObject g, int up)
	{
		var t = g.transform;
		// Stops at the root, so an object with fewer ancestors than asked yields null.
		for (int i = 0; i < up && t != null; i++) t = t.parent;
		return t != null ? t.gameObject : null;
	}

	static bool OnScreen(GameObject g)
	{
		return Cameras().Any(cam =>
		{
			if ((cam.cullingMask & (1 << g.layer)) == 0) return false;
			// Tests the pivot, not the collider centre that Tap aims at.
			var p = cam.WorldToScreenPoint(g.transform.position);
			return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
		});
	}

	static IEnumerable<Camera> Cameras()
	{
		return Engine.SceneObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>())
			.Where(c => c != null && c.enabled).OrderByDescending(c => c.depth).ToList();
	}
}
