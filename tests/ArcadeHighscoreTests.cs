/*
 * Covers the arcade board's buttons and undo, the high-score scene's tabs and scopes, and the
 * per-mode best scores, reusing the board helpers from ActionTests. Test entries are posted
 * straight to the top-list server over HTTP. The scene's visible score rows are then polled with
 * WaitFor until the expected names appear or the wait runs out. Best scores are checked both
 * through Highscore's getters and through the PlayerPrefs keys they are saved under.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using AssemblyCSharp;
using UnityEngine;
using Xunit;
using static ActionTests;

/// <summary>ArcadeScene's buttons and board undo, the Highscore scene and the kept best scores.</summary>
public class ArcadeHighscoreTests
{
	[Fact]
	public void R1_ArcadeButtonsReplayGoBackShowTheTopListAndShare()
	{
		Play.Start();
		// Each pair names a button and the scene it loads.
		Play.ButtonsLoad("ArcadeScene", "BtnReplay ArcadeScene", "ArcadeButtonRestart ArcadeScene", "ArcadeButtonHome Menu", "ArcadeButtonHighscore Highscore");
		Assert.Equal("TOP 10 ARCADE", Play.Label("ScoreListName"));
		// Back only loads Menu; pressing Escape there is what asks the engine to quit.
		Play.ButtonsLoad("ArcadeScene", "BtnGameBack Menu");
		Assert.False(Engine.QuitRequested);
		GameHost.Key(KeyCode.Escape);
		Assert.True(Engine.QuitRequested);

		Start("ArcadeScene");
		// A fractional score is shared without its fraction, so 42.5 shows as 42.
		GridManager.instance.score = 42.5f;
		Play.SharesScore("ArcadeShareFacebook", "I've just made 42 points in ");
	}

	[Fact]
	public void R1_BoardUndoPutsTheLastSwapBackAndLeavesABouncedSwapAlone()
	{
		Start("ArcadeScene");
		// Same four-in-a-row board as the action test: the box from (4,3) comes down to (3,3) as a
		// flame.
		SetBoard(Rows("32R", "34R"));
		BoxGameObject flame = Box(4, 3), other = Box(3, 3);
		Swap(3, 3, 4, 3);
		GameHost.Wait(1);
		Assert.Equal(SpecialBoxType.Flame, flame.specialType);
		GameHost.Tap("BtnUndo");
		GameHost.Wait(1);
		// Undo brings the flame box back to (4,3) and its partner back to (3,3), positions
		// included.
		Assert.Same(flame, Box(4, 3));
		Assert.Equal(At(4, 3), flame.transform.position);
		Assert.Equal(At(3, 3), other.transform.position);

		SetBoard(Base);
		BoxGameObject a = Box(3, 3), b = Box(3, 4);
		// On Base this swap makes no line and springs back, so undo has nothing to reverse.
		Swap(3, 3, 3, 4);
		GameHost.Wait(1);
		Assert.Same(a, Box(3, 3));
		GameHost.Tap("BtnUndo");
		GameHost.Wait(1);
		Assert.Same(a, Box(3, 3));
		Assert.Same(b, Box(3, 4));
		Assert.Equal(At(3, 3), a.transform.position);
	}

	static void Post(string board, string name, int score, string lang)
	{
		var form = new Dictionary<string, string> { { "board", board }, { "name", name }, { "score", score.ToString() }, { "lang", lang } };
		// Blocks on .Result. EnsureSuccessStatusCode throws on a non-success reply, failing the
		// test before any scene is checked.
		using (var http = new HttpClient())
			http.PostAsync("http://" + GameHost.GameCenter.Address + "/birthdaygift/toplist.php", new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
	}

	static List<string> TopRows()
	{
		// Counts only rows active in the hierarchy, so rows hidden with another list are left out.
		return Engine.SceneObjects().Where(g => g.name == "ScoreRow(Clone)" && g.activeInHierarchy)
			.Select(g => g.transform.Find("Name").GetComponent<UILabel>().text + " " + g.transform.Find("Score").GetComponent<UILabel>().text).ToList();
	}

	[Fact]
	public void H1_TopTenShowsEachBoardInWorldAndLocalScope()
	{
		Play.Start();
		// Scores are high enough to reach a top ten. The first entry's language differs from the
		// other two, so the Local view checked below shows H1LOCAL but not H1WORLD.
		Post("arcade", "H1WORLD", 987654, "Klingon");
		Post("arcade", "H1LOCAL", 987653, "English");
		Post("action", "H1ACTION", 987652, "English");
		GameHost.Wait(0.1f);
		// A popup shows after start and is dismissed before the menu button is tapped.
		WaitFor(() => Play.Active("PopupNo"));
		GameHost.Tap("PopupNo");
		GameHost.Wait(1);
		GameHost.Tap("ButtonHighscore");
		WaitFor(() => TopRows().Contains("H1ACTION 987652"));
		Assert.Equal("Highscore", Application.loadedLevelName);
		Assert.Equal("TOP 10 ACTION", Play.Label("ScoreListName"));
		Assert.Contains("H1ACTION 987652", TopRows());
		// The list shows at most ten rows.
		Assert.InRange(TopRows().Count, 1, 10);
		Assert.False(Play.Active("ArcadeHighScoreList"));
		GameHost.Wait(1);

		GameHost.Tap("ArcadeHighscoreTab");
		WaitFor(() => TopRows().Contains("H1WORLD 987654"));
		Assert.Equal("TOP 10 ARCADE", Play.Label("ScoreListName"));
		Assert.False(Play.Active("ActionHighScoreList"));
		Assert.Contains("H1LOCAL 987653", TopRows());
		Assert.DoesNotContain("H1ACTION 987652", TopRows());

		GameHost.Tap("LocalButton");
		WaitFor(() => TopRows().Contains("H1LOCAL 987653") && !TopRows().Contains("H1WORLD 987654"));
		Assert.Contains("H1LOCAL 987653", TopRows());
		Assert.DoesNotContain("H1WORLD 987654", TopRows());

		GameHost.Tap("WorldButton");
		WaitFor(() => TopRows().Contains("H1WORLD 987654"));
		Assert.Contains("H1WORLD 987654", TopRows());

		GameHost.Tap("ActionHighscoreTab");
		WaitFor(() => TopRows().Contains("H1ACTION 987652"));
		Assert.Equal("TOP 10 ACTION", Play.Label("ScoreListName"));
		Assert.DoesNotContain("H1WORLD 987654", TopRows());

		GameHost.Tap("Button_BackToMain");
		GameHost.Wait(0.5f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void ArcadeRoundTimeOutRecordsTheArcadeBestAndPostsToTheArcadeList()
	{
		Start("ArcadeScene", "s\tProfileName\tARCADER");
		GridManager.instance.score = 60;
		// Runs past the two-minute clock, so the round is over.
		GameHost.Wait(121);
		Assert.Equal("HIGHSCORE: 60", Play.Label("GameOverHighScore"));
		Assert.Equal(60f, Highscore.GetHighScore(Highscore.ScoreMode.Arcade));
		Assert.Equal(0f, Highscore.GetHighScore(Highscore.ScoreMode.Action));
		// The score is listed on the arcade board only.
		WaitFor(() => TopList("arcade").Contains("ARCADER 60"));
		Assert.DoesNotContain("ARCADER 60", TopList("action"));
	}

	[Fact]
	public void HighscoreKeepsEachModesBestAndPostsOnlyANewOne()
	{
		Play.Start(1, "f\tactionHighScore\t100");
		// Each tuple holds the score, the mode, the expected action best, the expected arcade
		// best, and the number of score posts logged so far. A lower action score changes nothing.
		// A first arcade score is a new best and posts. The same score again neither updates nor
		// posts, and 150 beats the stored 100.
		var cases = new[] { (50f, Highscore.ScoreMode.Action, 100f, 0f, 0), (30f, Highscore.ScoreMode.Arcade, 100f, 30f, 1),
			(30f, Highscore.ScoreMode.Arcade, 100f, 30f, 1), (150f, Highscore.ScoreMode.Action, 150f, 30f, 2) };
		foreach (var (score, mode, action, arcade, posts) in cases)
		{
			Highscore.SetScore(score, mode);
			Assert.Equal(action, Highscore.GetHighScore(Highscore.ScoreMode.Action));
			Assert.Equal(arcade, Highscore.GetHighScore(Highscore.ScoreMode.Arcade));
			// The count covers the whole log, so each row states a running total.
			Assert.Equal(posts, Engine.LogLines.Count(l => l.StartsWith("Facebook.postScore")));
		}
		Assert.Equal(150f, PlayerPrefs.GetFloat("actionHighScore"));
		Assert.Equal(30f, PlayerPrefs.GetFloat("arcadeHighScore"));
	}
}
