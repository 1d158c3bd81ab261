// The scenes the scripts load, built in code as the engine would load them: only the objects that
// scripts find by name or tag, have wired into their fields, or that a player taps.
using UnityEngine;

static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("Menu", Menu);
		Engine.RegisterScene("Game", Game);
		Engine.RegisterScene("ActionScene", ActionScene);
		Engine.RegisterScene("ArcadeScene", ArcadeScene);
		Engine.RegisterScene("Highscore", Highscore);
	}

	/// <summary>The objects every scene has: the NGUI root, the loading panel, Escape handling.</summary>
	static Transform Common(out UICamera uiCamera)
	{
		var ui = Kit.UiRoot(out uiCamera);
		Kit.LoadingPanel(ui);
		Kit.Obj("AndroidInput").AddComponent<AndroidInput>();
		return ui;
	}

	/// <summary>The timed board: its game over buttons below the board.</summary>
	static void ActionScene()
	{
		UICamera uiCamera;
		var ui = Common(out uiCamera);
		Board.Build(ui, "Camera");
		Kit.Obj("TopListScript").AddComponent<TopListScript>();
		Kit.Music("musGame1");
		Kit.Button("Button_ReplayAction", ui, 60, 100);
		Kit.Button("ActionButtonRestart", ui, 180, 100);
		Kit.Button("ActionButtonHome", ui, 300, 100);
		Kit.Button("ActionButtonHighscore", ui, 420, 100);
		var share = Kit.Button("ActionShareFacebook", ui, 240, 40);
		share.scoreFacebookSuccess = Kit.Off(Kit.Label("ScoreFacebookSuccess", ui, 240, 60, "SHARED!").gameObject);
	}

	/// <summary>The arcade board: its 3D buttons (ArcadeGameButton) just below the board, its NGUI
	/// buttons at the bottom.</summary>
	static void ArcadeScene()
	{
		UICamera uiCamera;
		var ui = Common(out uiCamera);
		Board.Build(ui, "Camera");
		var arcade = Kit.Obj("ArcadeGame");
		arcade.AddComponent<ArcadeGameScript>();
		arcade.AddComponent<ArcadeGameButton>();
		Buttons3D("BtnReplay", "BtnUndo", "BtnHint", "BtnGameBack");
		Kit.Obj("TopListScript").AddComponent<TopListScript>();
		Kit.Music("musGame2");
		Kit.Button("ArcadeButtonRestart", ui, 60, 100);
		Kit.Button("ArcadeButtonHome", ui, 180, 100);
		Kit.Button("ArcadeButtonHighscore", ui, 300, 100);
		var share = Kit.Button("ArcadeShareFacebook", ui, 420, 100);
		share.scoreFacebookSuccess = Kit.Off(Kit.Label("ScoreFacebookSuccess", ui, 420, 60, "SHARED!").gameObject);
	}

	/// <summary>A row of 3D buttons in the world, in front of the board plane, in the strip between
	/// the board and the NGUI buttons.</summary>
	static void Buttons3D(params string[] names)
	{
		for (int i = 0; i < names.Length; i++)
		{
			var b = Kit.Obj(names[i], null, -2.4f + 1.6f * i, 0f, -1f);
			Kit.Look(b, names[i]);
			Kit.Collider(b, 1.4f, 0.5f, 0.2f);
		}
	}
}
