/*
 * Drives the timed match-three board through a scripted host. Helpers overwrite box colours in
 * GridManager's private square array by reflection, turn grid cells into world points for taps and
 * drags, and read UI labels. Each test then checks lines, special boxes, the clock, combos, hints
 * or the game-over flow. SetBoard needs every one of the 98 squares to hold a box, so tests call
 * it only after the scene has loaded and had time to settle. Rows builds boards as small edits to
 * Base, and the other test classes import these helpers statically. The time-out test reads the
 * server top list over HTTP and polls with WaitFor until the posted score is listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

/// <summary>ActionScene, the timed board. Boards are written top row first in "RYBGT" colours; the
/// hidden rows get purple and gray in a pattern that makes no line as they fall in. Row r, col c
/// sits at world (0.88 (c − 3), 0.9 r + 0.93).</summary>
public class ActionTests
{
	/// <summary>
	/// Each row is the five-colour cycle Y G R B T shifted two places from the row above, so no
	/// three neighbours match across or down. Base[0] is the top visible row, row 6.
	/// </summary>
	internal static readonly string[] Base = { "YGRBTYG", "RBTYGRB", "TYGRBTY", "GRBTYGR", "BTYGRBT", "YGRBTYG", "RBTYGRB" };

	/// <summary>
	/// Reads a non-public instance field of the live GridManager by name. A wrong name makes
	/// GetField return null, and this line then throws.
	/// </summary>
	internal static T Field<T>(string name) { return (T)typeof(GridManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GridManager.instance); }
	/// <summary>
	/// Indexed [row, column]. Rows 0–6 are visible and rows 7–13 are the hidden rows above them, as
	/// the 14×7 loops here use it.
	/// </summary>
	internal static GridSquare[,] Grid { get { return Field<GridSquare[,]>("gridSquareArray"); } }
	/// <summary>
	/// Unity's bool test on the GameObject is false for a missing or destroyed box, so an empty
	/// square gives null rather than throwing.
	/// </summary>
	internal static BoxGameObject Box(int r, int c) { var go = Grid[r, c].boxGo; return go ? go.GetComponent<BoxGameObject>() : null; }
	/// <summary>
	/// Example: (0,0) maps to (−2.64, 0.93) and (6,6) maps to (2.64, 6.33). Column 3 lies on x = 0.
	/// </summary>
	internal static Vector3 At(int r, int c) { return new Vector3(0.88f * (c - 3), 0.9f * r + 0.93f, 0); }
	internal static void Tap(int r, int c) { GameHost.TapAt(At(r, c).x, At(r, c).y); }
	/// <summary>
	/// A selection followed by a tap on the target. Whether the boxes swap is left to the game's
	/// neighbour and line rules, which the tests assert.
	/// </summary>
	internal static void Swap(int r1, int c1, int r2, int c2) { Tap(r1, c1); Tap(r2, c2); }
	static string Score { get { return Play.Label("ScoreText"); } }
	/// <summary>
	/// Parses the clock's "MM:SS" text; e.g. "01:59" gives 1·60 + 59 = 119.
	/// </summary>
	static float Seconds(string label) { return int.Parse(label.Substring(0, 2)) * 60 + int.Parse(label.Substring(3)); }

	/// <summary>
	/// Rewrites colours only, leaving every box object, its position and any Flame, Star or Hyper
	/// flag in place, so a special made earlier still fires on the new colours.
	/// </summary>
	internal static void SetBoard(params string[] rows)
	{
		for (int r = 0; r < 14; r++)
			for (int c = 0; c < 7; c++)
			{
				var b = Box(r, c);
				// Visible rows read rows[6 − r], so rows[0] is the top row; letters map R=0, Y=1,
				// B=2, G=3, T=4. Hidden rows take type 5 or 6 by (r + c/2) % 2, so column pairs
				// share a type and rows alternate. For example, row 7 reads 6 6 5 5 6 6 5, so
				// nothing lines up while these boxes fall in.
				b.boxType = (BoxType)(r < 7 ? "RYBGT".IndexOf(rows[6 - r][c]) : 5 + (r + c / 2) % 2);
				// Clears any bonus-time marker and hides its icon, so only bonuses a test adds
				// afterwards can change the clock.
				if (b.specialType == SpecialBoxType.BonusTime) { b.specialType = SpecialBoxType.None; b.bonusTime.SetActive(false); }
			}
	}

	/// <summary>
	/// Prefs are "type\tkey\tvalue" lines passed to Play.Start. The one-second wait lets the scene
	/// build its full grid before SetBoard or Box is used.
	/// </summary>
	internal static void Start(string scene, params string[] prefs)
	{
		Play.Start(1, prefs);
		GameHost.Load(scene);
		GameHost.Wait(1);
	}

	/// <summary>Base with changes "rcX": colour X at row r, col c.</summary>
	internal static string[] Rows(params string[] changes)
	{
		// ToArray copies Base, so edits never leak into Base or into other tests.
		var rows = Base.ToArray();
		// Row and column are single digits. For example, "01R" edits rows[6] = "RBTYGRB" at index
		// 1, giving "RRTYGRB" as the bottom row.
		foreach (var ch in changes) rows[6 - (ch[0] - '0')] = rows[6 - (ch[0] - '0')].Remove(ch[1] - '0', 1).Insert(ch[1] - '0', ch.Substring(2));
		return rows;
	}

	[Fact]
	public void A1_NewGameHasFullBoardNoLinesAndRunningClock()
	{
		Play.Start();
		GameHost.Load("ActionScene");
		GameHost.Wait(1);
		// 14 rows × 7 columns = 98 boxes, hidden rows included.
		Assert.Equal(98, Engine.SceneObjects().Count(g => g.GetComponent<BoxGameObject>() != null));
		for (int r = 0; r < 14; r++)
			for (int c = 0; c < 7; c++)
			{
				Assert.Equal(At(r, c).x, Box(r, c).transform.position.x, 3);
				Assert.Equal(At(r, c).y, Box(r, c).transform.position.y, 3);
				// Visible rows sit on layer 8 and hidden rows on layer 9.
				Assert.Equal(r < 7 ? 8 : 9, Box(r, c).gameObject.layer);
				// The limits c < 5 and r < 5 keep c + 2 and r + 2 inside the visible 7×7 area.
				if (r < 7 && c < 5) Assert.False(Box(r, c).boxType == Box(r, c + 1).boxType && Box(r, c).boxType == Box(r, c + 2).boxType);
				if (r < 5) Assert.False(Box(r, c).boxType == Box(r + 1, c).boxType && Box(r, c).boxType == Box(r + 2, c).boxType);
			}
		Assert.Equal("SCORE: 0", Score);
		Assert.Equal("02:00", Play.Label("TimeText"));
		GameHost.Wait(1);
		// One second of game time takes one second off the two-minute clock.
		Assert.Equal("01:59", Play.Label("TimeText"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A2_TappedSwapMakingALineExplodesScoresAndRefills()
	{
		Start("ActionScene");
		// Row 0 becomes R R T Y G R B with an R at (1,2), so swapping (0,2) and (1,2) makes R R R
		// across columns 0–2.
		SetBoard(Rows("01R"));
		// Captured before the swap. The T from (0,2) moves up and falls back, the two row-1 boxes
		// above the line fall one row, and (7,0) falls from the hidden rows into row 6.
		var fallers = new[] { Box(1, 0), Box(1, 1), Box(0, 2), Box(7, 0) };
		var line = new[] { Box(0, 0), Box(0, 1), Box(1, 2) };
		Swap(0, 2, 1, 2);
		GameHost.Wait(1);
		// One point per removed box gives three.
		Assert.Equal("SCORE: 3", Score);
		Assert.All(line, b => Assert.False(b));
		Assert.Equal(fallers, new[] { Box(0, 0), Box(0, 1), Box(0, 2), Box(6, 0) });
		Assert.Equal(At(6, 0).y, Box(6, 0).transform.position.y, 3);
		for (int r = 0; r < 14; r++)
			for (int c = 0; c < 7; c++) Assert.True(Box(r, c), "empty square " + r + "," + c);
		// The new top box has a normal colour (type below 5), not the hidden rows' 5/6 pattern.
		Assert.True((int)Box(13, 0).boxType < 5, "hidden row refilled with a new box");
	}

	[Fact]
	public void A3_LineOfFourMakesFlameWhoseBlastTakesTheEightAround()
	{
		Start("ActionScene");
		// Row 3 becomes G R R T R G R. Bringing the R from (4,3) down to (3,3) makes four R across
		// columns 1–4.
		SetBoard(Rows("32R", "34R"));
		var flame = Box(4, 3);
		Swap(3, 3, 4, 3);
		GameHost.Wait(1);
		// Four boxes match, but the moved box stays as the flame, so only three score.
		Assert.Equal("SCORE: 3", Score);
		Assert.Same(flame, Box(3, 3));
		Assert.Equal(SpecialBoxType.Flame, flame.specialType);
		Assert.True(flame.transform.Find("Fitil").gameObject.activeSelf);

		// SetBoard leaves the flame at (3,3) and recolours it R. With (3,4) also R and an R at
		// (4,5), swapping (3,5) and (4,5) makes R across columns 3–5, which sets the flame off.
		SetBoard(Rows("33R", "34R", "45R", "36T"));
		// The R from (4,5) plus the 3×3 block around (3,3) makes ten boxes.
		var blast = new List<BoxGameObject> { Box(4, 5) };
		for (int r = 2; r <= 4; r++) for (int c = 2; c <= 4; c++) blast.Add(Box(r, c));
		// These squares lie just outside the block. Box(3,5) is the G that moves down to (4,5).
		var outside = new[] { Box(3, 1), Box(3, 5), Box(5, 3), Box(1, 3) };
		Swap(3, 5, 4, 5);
		GameHost.Wait(1);
		// 3 + 10 removed boxes = 13.
		Assert.Equal("SCORE: 13", Score);
		Assert.All(blast, b => Assert.False(b));
		Assert.All(outside, b => Assert.True(b));
	}

	[Fact]
	public void A3_StarClearsRowAndColumnHyperCubeClearsAColourWhicheverBoxIsTappedFirst()
	{
		Start("ActionScene");
		// With R at (2,3), (2,4), (3,2) and (4,2), moving the R from (1,2) to (2,2) makes three
		// across and three down meeting there. The box at that corner stays as a star.
		SetBoard(Rows("23R", "32R", "42R"));
		var star = Box(1, 2);
		Swap(1, 2, 2, 2);
		GameHost.Wait(1);
		// Five boxes matched and one was kept, giving four points.
		Assert.Equal("SCORE: 4", Score);
		Assert.Same(star, Box(2, 2));
		Assert.Equal(SpecialBoxType.Star, star.specialType);
		Assert.True(star.transform.Find("Special_Star(Clone)"));

		// The star, still at (2,2), is recoloured R. Moving the R from (3,1) up to (2,1) makes R
		// across columns 0–2 and fires the star.
		SetBoard(Rows("20R", "22R", "12T"));
		// All of row 2 and column 2, with (2,1) now holding the R from (3,1), makes 7 + 7 − 1 = 13
		// boxes. Box(2,2) is listed twice, which Assert.All accepts.
		var cross = Enumerable.Range(0, 7).SelectMany(i => new[] { Box(2, i), Box(i, 2) }).Where(b => b != Box(2, 1)).Concat(new[] { Box(3, 1) }).ToList();
		// The T that moved down to (3,1) lies outside the cross.
		var kept = Box(2, 1);
		Swap(2, 1, 3, 1);
		GameHost.Wait(1);
		// 4 + 13.
		Assert.Equal("SCORE: 17", Score);
		Assert.All(cross, b => Assert.False(b));
		Assert.True(kept);

		// Each tap order gets a fresh scene, because the first pass uses up the hyper.
		foreach (var hyperFirst in new[] { false, true })
		{
			Start("ActionScene");
			// Row 0 becomes R R T R R G B. The G at column 5 keeps the line to exactly five once
			// the R from (1,2) drops to (0,2).
			SetBoard(Rows("01R", "03R", "04R", "05G"));
			var hyper = Box(1, 2);
			Swap(0, 2, 1, 2);
			GameHost.Wait(1);
			Assert.Equal("SCORE: 4", Score);
			Assert.Same(hyper, Box(0, 2));
			Assert.Equal(SpecialBoxType.Hyper, hyper.specialType);
			Assert.True(hyper.transform.Find("Special_Hyper(Clone)"));
			// Counts visible teal boxes, including the T now at (1,2) that the hyper is swapped
			// with.
			var teal = Engine.SceneObjects().Select(g => g.GetComponent<BoxGameObject>()).Where(b => b && b.grid.row < 7 && b.boxType == BoxType.Teal).ToList();
			Assert.Equal(9, teal.Count);
			if (hyperFirst) Swap(0, 2, 1, 2); else Swap(1, 2, 0, 2);
			GameHost.Wait(0.1f);
			// One ribbon per teal box shows shortly after the swap, before the boxes go.
			Assert.Equal(9, Engine.SceneObjects().Count(g => g.name == "Ribbon(Clone)"));
			GameHost.Wait(0.3f);
			// Nine more points, one per teal box. The hyper is removed as well, as the last check
			// shows, and the score still rises by only nine.
			Assert.Equal("SCORE: 13", Score);
			Assert.All(teal, b => Assert.False(b));
			Assert.False(hyper);
		}
	}

	[Fact]
	public void A3_BonusTimeBoxAddsThreeToTenSeconds()
	{
		Start("ActionScene");
		GameHost.Wait(20);
		SetBoard(Rows("01R"));
		// Box (0,0) is part of the R line this swap makes.
		Box(0, 0).specialType = SpecialBoxType.BonusTime;
		var before = Seconds(Play.Label("TimeText"));
		Swap(0, 2, 1, 2);
		GameHost.Wait(0.5f);
		var gained = Seconds(Play.Label("TimeText")) - before;
		// The range starts at 2 rather than 3 because half a second runs off the clock between the
		// two readings.
		Assert.InRange(gained, 2, 10);
		Assert.Equal("SCORE: 3", Score);
		Assert.Contains(Engine.SceneObjects(), g => g.name == "ScoreLabel" && g.GetComponent<UILabel>().text == "BONUS TIME");
	}

	[Fact]
	public void SwapsWithoutALineGoBackAndNonNeighboursDoNotSwap()
	{
		Start("ActionScene");
		SetBoard(Base);
		BoxGameObject a = Box(3, 3), b = Box(3, 4);
		// Drags from (3,3) to its right neighbour on Base, where no swap makes a line.
		GameHost.Drag(At(3, 3).x, At(3, 3).y, At(3, 4).x, At(3, 4).y);
		float furthest = 0;
		// Samples the box's x over 15 frames to catch the half-swap before it springs back.
		for (int i = 0; i < 15; i++) { GameHost.Wait(0); furthest = Math.Max(furthest, a.transform.position.x); }
		// The box must travel at least 0.2 toward (3,4) but never past it.
		Assert.InRange(furthest, At(3, 3).x + 0.2f, At(3, 4).x);
		Assert.Equal(At(3, 3), a.transform.position);
		Assert.Equal(At(3, 4), b.transform.position);
		Assert.Same(a, Box(3, 3));

		// (3,5) is two columns away and (4,4) is diagonal, so neither may move.
		foreach (var other in new[] { new[] { 3, 5 }, new[] { 4, 4 } })
		{
			var o = Box(other[0], other[1]);
			Swap(3, 3, other[0], other[1]);
			GameHost.Wait(1);
			Assert.Same(a, Box(3, 3));
			Assert.Same(o, Box(other[0], other[1]));
			Assert.Equal(At(other[0], other[1]), o.transform.position);
		}
		Assert.Equal("SCORE: 0", Score);
	}

	/// <summary>
	/// Sets up a chain. The swap's R line on row 0 drops the row-1 blues into B B B at columns 1–3,
	/// and that fall lines up Y Y Y at columns 2–4, making three lines in all. Returns the text of
	/// each combo label in the order it newly appears over 40 frames.
	/// </summary>
	static List<string> Cascade()
	{
		SetBoard(Rows("01R", "02B", "03B", "04Y", "11B", "13Y"));
		Swap(0, 2, 1, 2);
		var seen = new List<string>();
		var last = GameHost.FindActive("ComboLabelContainer(Clone)/ComboLabel");
		for (int i = 0; i < 40; i++)
		{
			GameHost.Wait(0);
			var label = GameHost.FindActive("ComboLabelContainer(Clone)/ComboLabel");
			// Comparing with the previous frame's object records a label once per appearance
			// rather than once per frame.
			if (label && label != last) seen.Add(label.GetComponent<UILabel>().text);
			last = label;
		}
		return seen;
	}

	[Fact]
	public void A4_ChainedLinesShowCombosFillTheBarAndRaiseThenDropTheMultiplier()
	{
		Start("ActionScene");
		var bar = Play.Find<UIFilledSprite>("ComboBar");
		var multiplier = GameObject.Find("MultiplierText").GetComponent<TextMesh>();
		GameHost.Wait(10);
		// Three lines of three at X1 give nine points.
		Assert.Equal(new[] { "COMBO", "NICE" }, Cascade());
		Assert.Equal("SCORE: 9", Score);
		Assert.Equal("X1", multiplier.text);
		// One chain of this size fills the bar to between 0.2 and 0.25.
		Assert.InRange(bar.fillAmount, 0.2f, 0.25f);

		// Presets the private bar fill so this chain fills the bar and raises the multiplier.
		typeof(GridManager).GetField("comboBarFillAmount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GridManager.instance, 0.95f);
		Assert.Equal(new[] { "COMBO", "NICE" }, Cascade());
		Assert.Equal("X2", multiplier.text);
		// The score rises by 12 rather than 9, so part of this chain counts at X2.
		Assert.Equal("SCORE: 21", Score);
		var fill = bar.fillAmount;
		Assert.InRange(fill, 0.2f, 0.25f);
		GameHost.Wait(3);
		// While idle the bar drains about 0.03 per second (0.08–0.1 over 3 s), and X2 holds.
		Assert.InRange(fill - bar.fillAmount, 0.08f, 0.1f);
		Assert.Equal("X2", multiplier.text);
		GameHost.Wait(6);
		// Nine seconds after the chain, the multiplier has fallen back to X1.
		Assert.Equal("X1", multiplier.text);
	}

	[Fact]
	public void A5_IdleHintShowsBesideABoxWithAMoveAfterFiveSeconds()
	{
		Start("ActionScene");
		SetBoard(Rows("01R"));
		var hint = GameObject.Find("VerticalHint").transform;
		GameHost.Wait(3.7f);
		// x = 5000 is where the hint waits off-screen. At 4.7 s after load it is still there.
		Assert.Equal(5000, hint.position.x);
		GameHost.Wait(0.6f);
		// At about 5.3 s idle the hint is parented to the T at (0,2), whose swap upward makes the
		// line, and sits 0.44 above that box's centre.
		Assert.Same(Box(0, 2).transform, hint.parent);
		Assert.Equal(At(0, 2).x, hint.position.x, 3);
		Assert.Equal(At(0, 2).y + 0.44f, hint.position.y, 3);
		GameHost.Wait(1.5f);
		// The hint hides again a second and a half later.
		Assert.Equal(5000, hint.position.x);
	}

	/// <summary>
	/// Pages through the list ten rows at a time by offset until a page comes back empty, returning
	/// "name score" strings. Each request blocks on .Result, and a server that never returns an
	/// empty page keeps this looping.
	/// </summary>
	internal static List<string> TopList(string board)
	{
		var all = new List<string>();
		using (var http = new HttpClient())
			for (int offset = 0; ; offset += 10)
			{
				var json = http.GetStringAsync("http://" + GameHost.GameCenter.Address + "/birthdaygift/toplist.php?board=" + board + "&offset=" + offset).Result;
				// GetString requires each entry's score field to be a JSON string.
				var rows = System.Text.Json.JsonDocument.Parse(json).RootElement.EnumerateArray().Select(e => e.GetProperty("name").GetString() + " " + e.GetProperty("score").GetString()).ToList();
				if (rows.Count == 0) return all;
				all.AddRange(rows);
			}
	}

	internal static void WaitFor(Func<bool> done)
	{
		// Runs up to 300 frames with a 10 ms sleep each, about three seconds of wall time. It
		// returns quietly if the condition never holds, leaving the caller's assert to fail.
		for (int i = 0; i < 300 && !done(); i++) { GameHost.Wait(0); System.Threading.Thread.Sleep(10); }
	}

	[Fact]
	public void A6_TimeOutShowsScoresPaysCoinsAndSendsTheScore()
	{
		// Prefs: 10 coins, an action best of 100, and the profile name the top list is checked
		// for.
		Play.Start(1, "i\tcoinCount\t10", "f\tactionHighScore\t100", "s\tProfileName\tTIMEOUT");
		GameHost.Wait(1);
		GameHost.Load("ActionScene");
		GameHost.Wait(1);
		// Set straight on the board, above the stored best of 100.
		GridManager.instance.score = 140;
		GameHost.Wait(119.5f);
		// At 120.5 s after load the game-over score label still reads 0. It shows 140 a second
		// later.
		Assert.Equal("SCORE: 0", Play.Label("GameOverScore"));
		GameHost.Wait(1);
		Assert.Equal("SCORE: 140", Play.Label("GameOverScore"));
		Assert.Equal("HIGHSCORE: 140", Play.Label("GameOverHighScore"));
		Assert.True(Play.Active("HighScoreMade"));
		Assert.Equal(140f, PlayerPrefs.GetFloat("actionHighScore"));
		// 140 points pay 7 coins here, taking the total from 10 to 17.
		Assert.Equal(17, PlayerPrefs.GetInt("coinCount"));
		Assert.Equal(17, PlayerInventory.Instance.CoinCount);
		// An interstitial ad call tagged gameover is logged.
		Assert.True(Play.Logged("ChartBoostAndroid.showInterstitial(gameover)"));
		GameHost.Wait(3);
		Assert.Equal("TOTAL COINS: 17", Play.Label("GameOverCoins"));
		// Polls until the post shows in the list or WaitFor gives up.
		WaitFor(() => TopList("action").Contains("TIMEOUT 140"));
		Assert.Contains("TIMEOUT 140", TopList("action"));
	}

	[Fact]
	public void TimeOutWithTheGoalMetGivesANewGoalThenEndsWithoutANewHighScore()
	{
		Start("ActionScene", "f\tactionHighScore\t200");
		// The clock is the private remainingTime field, set low to skip the two-minute wait.
		var time = typeof(GridManager).GetField("remainingTime", BindingFlags.NonPublic | BindingFlags.Instance);
		GridManager.instance.score = 160;
		// With 160 points at time-out the first goal counts as met, so a second goal panel opens
		// instead of game over.
		time.SetValue(GridManager.instance, 0.5f);
		GameHost.Wait(1.5f);
		Assert.True(Play.Active("GoalPanel"));
		Assert.Equal("GOAL #2", Play.Label("GoalHeader"));
		Assert.Equal("SCORE 300 POINTS IN 97 SECONDS TO PROCEED", Play.Label("GoalDescription"));
		// The new goal's 97 s, less the time already run, shows as 01:36.
		Assert.Equal("01:36", Play.Label("TimeText"));
		// Game over has not happened yet: its score label is still 0.
		Assert.Equal("SCORE: 0", Play.Label("GameOverScore"));
		GameHost.Tap("GoalProceedButton");
		Assert.False(Play.Active("GoalPanel"));

		// The second time-out, without reaching 300, ends the game. 160 stays below the stored
		// best of 200.
		time.SetValue(GridManager.instance, 0.5f);
		GameHost.Wait(1);
		Assert.Equal("SCORE: 160", Play.Label("GameOverScore"));
		Assert.Equal("HIGHSCORE: 200", Play.Label("GameOverHighScore"));
		Assert.False(Play.Active("HighScoreMade"));
		Assert.Equal(200f, PlayerPrefs.GetFloat("actionHighScore"));
		// 160 points pay 8 coins.
		Assert.Equal(8, PlayerPrefs.GetInt("coinCount"));
	}

	[Fact]
	public void A7_GameOverButtonsReplayGoHomeShowTheTopListAndShare()
	{
		Start("ActionScene");
		// Each "button scene" pair names a game-over button and the scene it should load.
		Play.ButtonsLoad("ActionScene", "Button_ReplayAction ActionScene", "ActionButtonRestart ActionScene", "ActionButtonHome Menu", "ActionButtonHighscore Highscore");
		Assert.Equal("TOP 10 ACTION", Play.Label("ScoreListName"));

		GameHost.Load("ActionScene");
		GameHost.Wait(0.5f);
		// Set straight on the board so the shared text carries 42.
		GridManager.instance.score = 42;
		Play.SharesScore("ActionShareFacebook", "I've just made 42 points in ");
	}
}
