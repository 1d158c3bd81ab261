// Test helpers: each test starts the game afresh, as a new process would, then plays it through the
// host's commands and reads what the player would see.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	static Dictionary<FieldInfo, object> initial;

	/// <summary>A new start in "Menu": the game's and plug-ins' statics as a new process has them,
	/// the given prefs file lines ("i\tkey\t1", "s\tkey\ttext"), Random seeded.</summary>
	public static void Start(int seed = 1, params string[] prefs)
	{
		var fields = new[] { typeof(GameButton), typeof(UILabel) }.SelectMany(t => t.Assembly.GetTypes())
			.Where(t => !t.IsGenericTypeDefinition)
			.SelectMany(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly); })
			.Where(f => !f.IsLiteral && !f.IsInitOnly).ToList();
		if (initial == null) initial = fields.ToDictionary(f => f, f => f.GetValue(null));
		foreach (var f in fields) f.SetValue(null, initial[f]);
		FacebookAndroid.inbox.Clear();
		File.WriteAllLines(PrefsFile, prefs);
		Engine.LogHandler = null;
		GameHost.Start(seed, PrefsFile);
		AssemblyCSharp.Player.LoadProgress();
	}

	static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-test-prefs.txt");

	/// <summary>A new process with the prefs this one saved (and later lines over them).</summary>
	public static void Restart(params string[] prefs)
	{
		PlayerPrefs.Save();
		Start(1, File.ReadAllLines(PrefsFile).Concat(prefs).ToArray());
	}

	/// <summary>A prefs file line for an int.</summary>
	public static string I(string key, int value) { return "i\t" + key + "\t" + value; }
	public static int Pref(string key) { return PlayerPrefs.GetInt(key, 0); }

	/// <summary>Each "Button Scene" pair: from a new board scene, the button's tap reaches that scene
	/// and the board is gone.</summary>
	public static void ButtonsLoad(string boardScene, params string[] buttonAndScene)
	{
		foreach (var t in buttonAndScene)
		{
			GameHost.Load(boardScene);
			GameHost.Wait(0.5f);
			var board = GridManager.instance;
			Assert.True(GameHost.Tap(t.Split(' ')[0]));
			GameHost.Wait(0.5f);
			Assert.Equal(t.Split(' ')[1], Application.loadedLevelName);
			Assert.False(board);
		}
	}

	/// <summary>The board's share button first logs in to Facebook, then posts the score in whole
	/// points (the text it must log) and shows the success label.</summary>
	public static void SharesScore(string button, string posted)
	{
		GameHost.Tap(button);
		Assert.True(Logged("FacebookAndroid.login"));
		Assert.False(Active("ScoreFacebookSuccess"));
		GameHost.Tap(button);
		Assert.True(Logged(posted));
		Assert.True(Active("ScoreFacebookSuccess"));
	}

	public static T Find<T>(string name) where T : Component
	{
		var go = GameHost.FindActive(name) ?? Engine.SceneObjects().FirstOrDefault(g => g.name == name);
		Assert.True(go != null, "no object " + name);
		return go.GetComponent<T>();
	}

	public static string Label(string name) { return Find<UILabel>(name).text; }
	public static bool Active(string name) { return GameHost.FindActive(name) != null; }
	public static bool Logged(string text) { return Engine.LogLines.Any(l => l.Contains(text)); }
}
