/*
 * Builds scene "Highscore", where two list roots share one screen point and the arcade one starts
 * hidden. TopListScript and Top10SceneClient get the same two lists, with a row prefab of rank,
 * name and score labels. Four checkbox buttons, two tabs on top and two scope buttons below, get
 * the lists and the title label too.
 */
using UnityEngine;

static partial class Scenes
{
	/// <summary>The top 10: the two board lists and their tabs, the world/local scope, the way back.</summary>
	static void Highscore()
	{
		UICamera uiCamera;
		var ui = Common(out uiCamera);
		Kit.Music("musMenu");
		var title = Kit.Label("ScoreListName", ui, 240, 760, "TOP 10");
		var action = Kit.Ui("ActionHighScoreList", ui, 240, 620);
		var arcade = Kit.Off(Kit.Ui("ArcadeHighScoreList", ui, 240, 620));
		arcade.AddComponent<GetScore>();

		var row = Kit.Prefab("ScoreRow");
		row.layer = Kit.UiLayer;
		Kit.Obj("Rank", row.transform, -160).AddComponent<UILabel>();
		Kit.Obj("Name", row.transform, 0).AddComponent<UILabel>();
		Kit.Obj("Score", row.transform, 160).AddComponent<UILabel>();
		var top = Kit.Obj("TopListScript").AddComponent<TopListScript>();
		top.actionHighScoreList = action;
		top.arcadeHighScoreList = arcade;
		top.rowPrefab = row;

		var client = Kit.Obj("Top10SceneClient").AddComponent<Top10SceneClient>();
		client.actionHighScoreList = action;
		client.arcadeHighScoreList = arcade;
		client.scoreListName = title;

		// The tabs and the scope buttons are checkboxes; ButtonEvent acts on their OnActivate.
		string[] toggles = { "ActionHighscoreTab", "ArcadeHighscoreTab", "WorldButton", "LocalButton" };
		for (int i = 0; i < toggles.Length; i++)
		{
			// Even indexes go left at x 140 and odd ones right at x 340; the first two sit at y
			// 700 and the rest at y 160, so ArcadeHighscoreTab lands at (340, 700) and LocalButton
			// at (340, 160).
			var b = Kit.Button(toggles[i], ui, i % 2 == 0 ? 140 : 340, i < 2 ? 700 : 160);
			b.gameObject.AddComponent<UICheckbox>();
			b.actionHighScoreList = action;
			b.arcadeHighScoreList = arcade;
			b.listNameLabel = title;
		}
		Kit.Button("Button_BackToMain", ui, 240, 60);
	}
}
