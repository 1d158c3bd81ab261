// Stand-in for the Unity 4 engine's static services: Time, Input, Screen, Application, Resources,
// PlayerPrefs (kept in memory and saved to a file the host names), Debug, SystemInfo, Physics,
// WWW/WWWForm (real HTTP, with the host's map of host names to local addresses) and
// AndroidJavaClass (the device: it only logs the call).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum ThreadPriority { Low, BelowNormal, Normal, High }
	public enum RuntimePlatform { Android = 11 }
	public enum SystemLanguage { English = 10, Turkish = 37 }
	public enum KeyCode { None = 0, Escape = 27, A = 97, Menu = 319 }

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;
		public static float timeSinceLevelLoad { get; internal set; }
		public static float fixedDeltaTime = 0.02f;

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}
		internal static void Reset() { time = deltaTime = timeSinceLevelLoad = 0; timeScale = 1; }
	}

	/// <summary>Set by the host; a press or release counts for the next frame only.</summary>
	public static class Input
	{
		static bool held, down, up;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }

		/// <summary>
		/// Only the left button (0) is simulated, so buttons 1 and 2 always read as up here, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		public static void MoveMouse(Vector2 screenPoint) { mousePosition = screenPoint; }
		public static void PressMouse(Vector2 screenPoint) { mousePosition = screenPoint; held = down = true; }
		public static void ReleaseMouse(Vector2 screenPoint) { mousePosition = screenPoint; held = false; up = true; }
		public static void PressKey(KeyCode key) { keysDown.Add(key); }
		public static void ReleaseKey(KeyCode key) { keysUp.Add(key); }

		internal static void EndFrame() { down = up = false; keysDown.Clear(); keysUp.Clear(); }
		internal static void Reset() { EndFrame(); held = false; mousePosition = Vector3.zero; }
	}

	/// <summary>A phone held upright.</summary>
	public static class Screen
	{
		/// <summary>
		/// These are fixed, settable fields in this stub, whereas Unity's Screen.width and height
		/// are read-only and report the real display size.
		/// </summary>
		public static int width = 480;
		public static int height = 800;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		/// <summary>
		/// Always Android in this stub, where Unity reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		/// <summary>Like Unity, the level changes at the end of the frame; an async load a frame later.</summary>
		public static void LoadLevel(string name) { Engine.RequestLevel(name, null); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.RequestLevel(name, op);
			return op;
		}
		public static void Quit() { Debug.Log("Application.Quit"); Engine.Quit(); }
		/// <summary>
		/// Only logs the call; Unity opens the URL.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Built from the machine name here, so it is not Unity's per-device identifier.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName.ToLowerInvariant(); } }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadResource(path); }

		/// <summary>Every object of that type, inactive ones and assets too, as an array of that type.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var found = Engine.AllObjects().SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToArray();
			var array = Array.CreateInstance(type, found.Length);
			Array.Copy(found, array, found.Length);
			return (Object[])array;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception e)
		{
			Engine.Errors.Add(e);
			var frame = (e.StackTrace ?? string.Empty).Split('\n')[0].Trim();
			Write("Exception: " + e.GetType().Name + ": " + e.Message + " " + frame);
		}
		static void Write(string line)
		{
			Engine.LogLines.Add(line);
			if (Engine.LogHandler != null) Engine.LogHandler(line);
		}
	}

	/// <summary>Ints, floats and strings by key; Save writes them to the host's file.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		internal static string path;

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? string.Empty; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static IDictionary<string, object> All { get { return new SortedDictionary<string, object>(values, StringComparer.Ordinal); } }

		/// <summary>One key a line: type letter, key and value, tab-separated, escaped.</summary>
		public static void Save()
		{
			if (path == null) return;
			File.WriteAllLines(path, values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p =>
				(p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t" +
				Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
		}

		/// <summary>Host-facing: keep prefs in this file, reading what it holds.</summary>
		public static void UseFile(string file)
		{
			path = file;
			values.Clear();
			if (!File.Exists(file)) return;
			foreach (var line in File.ReadAllLines(file))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), text = Unescape(parts[2]);
				if (parts[0] == "i") values[key] = int.Parse(text, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") values[key] = float.Parse(text, CultureInfo.InvariantCulture);
				else values[key] = text;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
			}
			return sb.ToString();
		}
	}

	public static class Physics
	{
		/// <summary>
		/// These overloads pass -1, so every layer can be hit, including Ignore Raycast, while
		/// Unity's default mask leaves that layer out.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, -1); }

		/// <summary>The nearest enabled collider of an active object on a layer of the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			foreach (var g in Engine.SceneObjects())
			{
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (var c in g.components.OfType<Collider>())
				{
					float d;
					if (c.enabled && c.Intersect(ray, out d) && d <= best) { best = d; hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) }; }
				}
			}
			return hitInfo.collider != null;
		}
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
		internal HttpContent Content() { return new FormUrlEncodedContent(fields); }
	}

	/// <summary>Real HTTP. A host in Engine.HostMap is sent to the address it maps to.</summary>
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		public readonly string url;
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get { return task.IsCompleted; } }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			var target = Map(url);
			task = Task.Run(async () =>
			{
				try
				{
					using (var response = form == null ? await client.GetAsync(target) : await client.PostAsync(target, form.Content()))
					{
						bytes = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e) { error = e.Message; }
			});
		}

		static string Map(string url)
		{
			Uri uri;
			string address;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && Engine.HostMap.TryGetValue(uri.Host, out address))
				return "http://" + address + uri.PathAndQuery;
			return url;
		}

		internal void WaitDone() { task.Wait(TimeSpan.FromSeconds(15)); }

		/// <summary>The downloaded image: a blank texture of the PNG's size.</summary>
		public Texture2D texture
		{
			get
			{
				WaitDone();
				var b = bytes ?? new byte[0];
				bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
				return new Texture2D(png ? BigEndian(b, 16) : 8, png ? BigEndian(b, 20) : 8) { name = url };
			}
		}
		static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
	}

	/// <summary>The device's Java side is not here: each call is logged.</summary>
	public class AndroidJavaClass
	{
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; Debug.Log("AndroidJavaClass " + className); }
		public void CallStatic(string methodName, params object[] args) { Debug.Log("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")"); }
	}
}
