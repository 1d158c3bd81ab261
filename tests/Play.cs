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
		var file = Path.Combine(Path.GetTempPath(), "game-test-prefs.txt");
		File.WriteAllLines(file, prefs);
		Engine.LogHandler = null;
		GameHost.Start(seed, file);
		AssemblyCSharp.Player.LoadProgress();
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
