// Small pieces the host's scenes are built from: objects, cameras, NGUI widgets in screen pixels,
// and blank placeholder art (empty materials, named clips and sounds of a fixed length).
using System.Reflection;
using UnityEngine;

static class Kit
{
	public const int UiLayer = 5, BoardLayer = 8, HiddenLayer = 9, GiftLayer = 10, PopupLayer = 11;

	/// <summary>The NGUI root sits apart from the game world, at x 1000, seen only by the UI camera,
	/// one world unit a screen pixel.</summary>
	static readonly Vector3 UiOrigin = new Vector3(1000, 0, 0);

	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.layer = parent.gameObject.layer;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static GameObject Off(GameObject go) { go.SetActive(false); return go; }

	/// <summary>A root object outside the scene, for Instantiate and Resources.</summary>
	public static GameObject Prefab(string name) { return Engine.MakeAsset(new GameObject(name)); }

	public static Camera Cam(string name, string tag, Vector3 position, float size, int mask, float depth = 0)
	{
		var go = Obj(name, null, position.x, position.y, position.z);
		go.tag = tag;
		var cam = go.AddComponent<Camera>();
		cam.orthographicSize = size;
		cam.cullingMask = mask;
		cam.depth = depth;
		return cam;
	}

	/// <summary>The camera that sees the board and the game's 3D buttons: the board's seven playable
	/// rows fill the top of the screen, the hidden rows stay above it, the lowest 300 pixels are free
	/// for buttons.</summary>
	public static Camera BoardCam(string tag)
	{
		return Cam(tag == "MainCamera" ? "Main Camera" : "Board Camera", tag, new Vector3(0, 1.6f, -10), 5.15f, ~((1 << UiLayer) | (1 << HiddenLayer) | (1 << PopupLayer)));
	}

	/// <summary>The NGUI root with its camera.</summary>
	public static Transform UiRoot(out UICamera uiCamera)
	{
		var root = Obj("UI Root", null, UiOrigin.x, UiOrigin.y);
		root.layer = UiLayer;
		var cam = Cam("UICamera", "Untagged", UiOrigin + new Vector3(0, 0, -10), Screen.height / 2f, 1 << UiLayer, 1);
		cam.transform.parent = root.transform;
		uiCamera = cam.gameObject.AddComponent<UICamera>();
		return root.transform;
	}

	/// <summary>A widget at screen pixel (x, y).</summary>
	public static GameObject Ui(string name, Transform parent, float x, float y)
	{
		var go = Obj(name, parent);
		go.layer = UiLayer;
		go.transform.position = UiOrigin + new Vector3(x - Screen.width / 2f, y - Screen.height / 2f, 0);
		return go;
	}

	public static UILabel Label(string name, Transform parent, float x, float y, string text = "")
	{
		var label = Ui(name, parent, x, y).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	public static GameObject Collider(GameObject go, float w, float h, float d = 1)
	{
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, d);
		return go;
	}

	/// <summary>An NGUI button handled by ButtonEvent, which dispatches on the name.</summary>
	public static ButtonEvent Button(string name, Transform parent, float x, float y, float w = 100, float h = 40)
	{
		var go = Collider(Ui(name, parent, x, y), w, h);
		go.AddComponent<UIButton>();
		Label("Label", go.transform, x, y, name);
		return go.AddComponent<ButtonEvent>();
	}

	/// <summary>An active object whose hidden children AsyncLoading shows.</summary>
	public static void LoadingPanel(Transform ui)
	{
		var panel = Ui("LoadingPanel", ui, 240, 400);
		Off(Label("LoadingLabel", panel.transform, 240, 400, "LOADING...").gameObject);
	}

	public static Material Mat(string name) { return new Material(name); }

	public static Renderer Look(GameObject go, string material)
	{
		var r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = Mat(material);
		return r;
	}

	public static Animation Anim(GameObject go, params string[] clips)
	{
		var a = go.AddComponent<Animation>();
		a.playAutomatically = false;
		foreach (var c in clips) a.AddClip(new AnimationClip(c, 1f), c);
		return a;
	}

	public static AudioSource Sound(GameObject go, string clip, float length = 1f, bool loop = false)
	{
		var s = go.AddComponent<AudioSource>();
		s.clip = new AudioClip(clip, length);
		s.loop = loop;
		return s;
	}

	/// <summary>The music source, and SettingsClient applying the sound setting and the music's place.</summary>
	public static SettingsClient Music(string clip, GameObject soundButton = null)
	{
		var go = Obj("Music");
		var source = Sound(go, clip, 120f, true);
		source.playOnAwake = true;
		var settings = go.AddComponent<SettingsClient>();
		settings.music = source;
		settings.isMusicContinous = true;
		settings.soundButton = soundButton;
		return settings;
	}

	/// <summary>A private serialized field, as the scene file would fill it.</summary>
	public static void SetField(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
