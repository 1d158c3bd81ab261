/*
 * Exercises the puzzle-level scene through the same board helpers. Level seeds PlayerPrefs and
 * loads a chosen level, Finish scores lines until GridManager reports its goal met, and Roll seeds
 * UnityEngine.Random so a gift box's two dice land in chosen ranges. Tests then check undo and
 * hint rules, hints and coins spent, what a gift box holds and which prefs record it, and which
 * scene each finish button loads. Table-driven tests reload the level for every row, so no state
 * carries from one case to the next.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static ActionTests;
using static Play;

/// <summary>Scene Game, the puzzle level: its start, the 3D buttons (undo, hint), the gift boxes, the
/// level-finish buttons and the hint shop.</summary>
public class GameTests
{
	/// <summary>Level <paramref name="level"/> on a later run: tutorials done, 3 hints, 20000 coins
	/// (later prefs lines win).</summary>
	internal static void Level(int level, params string[] prefs)
	{
		// Tutorial flags set to 1 keep tutorial overlays off the board. LevelToTest picks the
		// level GameScript plays.
		Play.Start(1, new[] { I("IsFirstRun", 1), I("TutorialLevel1", 1), I("TutorialLevel2", 1), I("TutorialLevel3", 1),
			I("hintCount", 3), I("coinCount", 20000), I("LevelToTest", level) }.Concat(prefs).ToArray());
		GameHost.Load("Game");
		GameHost.Wait(0.5f);
	}

	/// <summary>Level 5 finished earlier, Gift1_3 taken from box 0.</summary>
	static readonly string[] Finished = { I("LastFinishedLevel", 6), "s\t5UnlockedGift\tGift1_3", I("5GiftIndex", 0) };

	/// <summary>
	/// Fails at once if the named object could not be tapped, then gives the UI half a second.
	/// </summary>
	static void Tap(string name) { Assert.True(GameHost.Tap(name), "cannot tap " + name); GameHost.Wait(0.5f); }
	/// <summary>
	/// A hint counts as shown when either arrow has moved in from its off-screen x of 5000.
	/// </summary>
	static bool HintShown { get { return new[] { "VerticalHint", "HorizontalHint" }.Any(n => GameObject.Find(n).transform.position.x < 1000); } }
	/// <summary>
	/// The gift is the child whose name ends in "(Clone)"; the result is null when the box holds
	/// none.
	/// </summary>
	static Transform Gift(int box) { return GameObject.Find("GiftBox" + box).transform.Cast<Transform>().FirstOrDefault(t => t.name.EndsWith("(Clone)")); }

	/// <summary>Meets the level's goal with lines of three, then waits out the finish overlay.</summary>
	internal static void Finish()
	{
		// Each pass recolours the bottom rows and makes one R line, repeating until the goal is
		// met. The one-second wait lets refills finish, since SetBoard needs a box in every
		// square.
		while (!GridManager.instance.IsGoalMet())
		{
			SetBoard(Rows("01R"));
			Swap(0, 2, 1, 2);
			GameHost.Wait(1);
		}
		// Leaves time for the finish overlay before the gift boxes are tapped.
		GameHost.Wait(1.5f);
	}

	/// <summary>Seeds Random so that its next two float rolls (gift dice, coin dice) satisfy want.</summary>
	static void Roll(Func<float, float, bool> want)
	{
		// Tries seeds 0, 1, 2… until the first two floats match, then reseeds with that seed so
		// the game draws the same pair. It loops forever if no seed fits.
		for (int s = 0; ; s++)
		{
			UnityEngine.Random.seed = s;
			float d = UnityEngine.Random.Range(0f, 1f), c = UnityEngine.Random.Range(0f, 1f);
			if (want(d, c)) { UnityEngine.Random.seed = s; return; }
		}
	}

	[Fact]
	public void G1_LevelStartsFromLevelToTestWithItsTutorialAndShowsAFinishedLevelsGift()
	{
		// Tutorials show on levels 0, 1 and 2 in turn; level 3 has none.
		string[] first = { "2SelectGift", "3Undo", "1UseHint" };
		for (int level = 3; level >= 0; level--)
		{
			// No tutorial flags are given here, so each level's own tutorial shows.
			Play.Start(1, I("LevelToTest", level));
			GameHost.Load("Game");
			GameHost.Wait(0.5f);
			Assert.Equal(level, GameScript.instance.levelToPlay);
			for (int t = 0; t < 3; t++) Assert.Equal(t == level, Play.Active(first[t]));
		}
		// Level 0 is still loaded from the last pass.
		Finish();
		Tap("GiftBox0");
		Assert.False(Play.Active("2SelectGift"));
		GameHost.Wait(0.5f);
		Assert.True(Play.Active("3GoToCollection"));
		Tap("ButtonCollection");
		// Opening the collection marks the level-1 tutorial as done.
		Assert.Equal(1, Pref("TutorialLevel1"));

		// A finished level reopens with its saved gift in box 0 and its finish buttons, but with
		// no gift selection.
		Level(5, Finished);
		Assert.Equal("Gift1_3(Clone)", Gift(0).name);
		Assert.Equal(Kit.GiftLayer, Gift(0).gameObject.layer);
		Assert.Null(Gift(1));
		Assert.True(Play.Active("GiftBox1"));
		Assert.True(Play.Active("LevelFinishMenuButtons"));
		Assert.False(Play.Active("SelectYourGift"));
	}

	/// <summary>A board where swapping (3,3) and (4,3) makes a line of four: the box moved up stays, as a flame.</summary>
	static void FourInARow()
	{
		var rows = Base.ToArray();
		// Same result as Rows("32R", "34R"): row 3 reads G R R T R G R.
		rows[3] = "GRRTRGR";
		SetBoard(rows);
	}

	[Fact]
	public void G2_UndoPutsTheLastSwapBackAndAdvancesTheLevel2Tutorial()
	{
		// Level 1, with its undo tutorial not yet done.
		Level(1, I("TutorialLevel2", 0));
		Assert.True(Play.Active("3Undo"));
		FourInARow();
		BoxGameObject a = Box(4, 3), b = Box(3, 3);
		Swap(3, 3, 4, 3);
		GameHost.Wait(1);
		Assert.Same(a, Box(3, 3));
		Tap("BtnUndo");
		Assert.Same(a, Box(4, 3));
		Assert.Same(b, Box(3, 3));
		Assert.Equal(At(4, 3), a.transform.position);
		Assert.Equal(At(3, 3), b.transform.position);
		Assert.False(Play.Active("3Undo"));
		// Undo moves the tutorial from step 3 to step 4. The next undo ends the tutorial and saves
		// the flag.
		Assert.True(Play.Active("4Undo"));
		Tap("BtnUndo");
		Assert.False(Play.Active("TutorialLevel2"));
		Assert.Equal(1, Pref("TutorialLevel2"));
	}

	[Fact]
	public void UndoActsOnlyOnTheLastPairWhenBothBoxesStillExistAndRest()
	{
		Level(5);
		FourInARow();
		BoxGameObject a = Box(4, 3), b = Box(3, 3);
		Swap(3, 3, 4, 3);
		// Tapped while the swap is still moving, so it is ignored and the boxes finish swapping.
		GameHost.Tap("BtnUndo");
		GameHost.Wait(1);
		Assert.Same(a, Box(3, 3));
		Assert.Same(b, Box(4, 3));
		// Once the boxes rest, undo restores both of them. A second undo finds no pair to reverse.
		Tap("BtnUndo");
		Assert.Same(a, Box(4, 3));
		Tap("BtnUndo");
		Assert.Same(a, Box(4, 3));
		Assert.Equal(At(4, 3), a.transform.position);

		// Here the swapped R is removed by the line, so the pair no longer exists and undo leaves
		// the surviving T where it fell.
		SetBoard(Rows("01R"));
		var kept = Box(0, 2);
		Swap(0, 2, 1, 2);
		GameHost.Wait(1);
		var square = kept.grid;
		Tap("BtnUndo");
		Assert.Same(square, kept.grid);
		Assert.Equal(square.worldCoordinates, kept.transform.position);
	}

	[Fact]
	public void G3_FirstHintOfALevelSpendsOneLaterOnesAreFreeAndTheLevel3TutorialAdvances()
	{
		// Level 2, with the hint tutorial pending.
		Level(2, I("TutorialLevel3", 0));
		Assert.True(Play.Active("1UseHint"));
		Assert.False(HintShown);
		// First hint on this level: the count drops from 3 to 2, and level2hintused marks the
		// level as charged.
		Tap("BtnHint");
		Assert.True(HintShown);
		Assert.Equal("2", Play.Label("HintCount"));
		Assert.Equal(2, Pref("hintCount"));
		Assert.Equal(1, Pref("level2hintused"));
		Assert.False(Play.Active("TutorialLevel3"));
		Assert.Equal(1, Pref("TutorialLevel3"));
		// The hint hides after about a second and a half; the next hint is free.
		GameHost.Wait(1.5f);
		Assert.False(HintShown);
		Tap("BtnHint");
		Assert.True(HintShown);
		Assert.Equal(2, Pref("hintCount"));
	}

	[Fact]
	public void HintWithNoneLeftOpensTheShopAndTheLevelIsChargedOnlyOnceAHintIsShown()
	{
		Level(5, I("hintCount", 0));
		// With no hints left the shop opens instead, and the level is not marked as charged.
		Tap("BtnHint");
		Assert.True(Play.Active("HintShop"));
		Assert.False(HintShown);
		Assert.Equal(0, Pref("level5hintused"));
		// The bought hint is spent by the next tap, and only then is the level charged.
		Tap("ButtonBuy1Hint");
		Tap("ButtonCloseHintShop");
		Tap("BtnHint");
		Assert.True(HintShown);
		Assert.Equal(0, Pref("hintCount"));
		Assert.Equal(1, Pref("level5hintused"));
		Assert.False(Play.Active("HintShop"));
	}

	[Fact]
	public void G4_MetGoalStopsTheBoardThenOneGiftBoxOpensItsGiftIsUnlockedSavedWithTheBoxAndAnimated()
	{
		Level(5);
		// Level 5's goal is 30 points.
		Assert.Equal(30, GridManager.instance.goalScore);
		string[] boxesAndLabel = { "GiftBox0", "GiftBox1", "GiftBox2", "SelectYourGift" };
		Assert.All(boxesAndLabel, n => Assert.False(Play.Active(n)));
		SetBoard(Rows("01R"));
		// 27 plus the three-box line reaches exactly 30.
		GridManager.instance.score = 27;
		Swap(0, 2, 1, 2);
		GameHost.Wait(0.5f);
		// Half a second after the goal, the board is over, undo and hint are hidden and the
		// overlay plays, but no gift box shows yet.
		Assert.True(GridManager.instance.isGameOver);
		Assert.False(Play.Active("BtnUndo"));
		Assert.False(Play.Active("BtnHint"));
		Assert.True(Play.Find<Animation>("GameFinishedOverlay").isPlaying);
		Assert.All(boxesAndLabel, n => Assert.False(Play.Active(n)));
		var time = Play.Label("TimeText");
		BoxGameObject a = Box(3, 0), b = Box(3, 1);
		// A swap after game over is ignored, and the clock no longer runs.
		Swap(3, 0, 3, 1);
		GameHost.Wait(1);
		Assert.Same(a, Box(3, 0));
		Assert.Same(b, Box(3, 1));
		Assert.Equal(time, Play.Label("TimeText"));
		// A second later the three gift boxes and their label appear.
		Assert.All(boxesAndLabel, n => Assert.True(Play.Active(n)));

		var box = GameObject.Find("GiftBox1").transform;
		var cover = box.Find("GiftBoxCover").position;
		// A gift roll above 0.5 gives a gift rather than coins, as in the dice table below.
		Roll((d, c) => d > 0.5f);
		GameHost.Tap("GiftBox1");
		var gift = Gift(1);
		// The gift starts at 0.02 scale and grows to 0.24 once opened.
		Assert.Equal(0.02f, gift.localScale.x, 4);
		Assert.Contains(Engine.SceneObjects(), g => g.name == "One shot audio" && g.audio.clip.name == "giftOpening");
		GameHost.Wait(3);
		var name = gift.name.Replace("(Clone)", "");
		// Level 5's gifts come from set 0.
		Assert.StartsWith("Gift0_", name);
		Assert.Equal(name, PlayerPrefs.GetString("5UnlockedGift"));
		// The gift's state pref, the box index and LastFinishedLevel (level + 1) are all saved;
		// coins are untouched.
		Assert.Equal(1, Pref(name + "state"));
		Assert.Equal(1, Pref("5GiftIndex"));
		Assert.Equal(6, Pref("LastFinishedLevel"));
		Assert.Equal(20000, Pref("coinCount"));
		Assert.True(Play.Active("LevelFinishMenuButtons"));
		Assert.False(Play.Active("SelectYourGift"));
		Assert.Equal(Kit.GiftLayer, gift.gameObject.layer);
		// The lid rises 5 units, the front fades to alpha 0, and confetti sits one unit in front
		// of the box.
		Assert.Equal(cover + new Vector3(0, 5, 0), box.Find("GiftBoxCover").position);
		Assert.Equal(0f, box.Find("GiftBoxBase/BaseFront").renderer.material.color.a, 3);
		Assert.Equal(0.24f, gift.localScale.x, 3);
		Assert.Equal(box.position + new Vector3(0, 0, -1), GameObject.Find("ConfettiParticleSystem").transform.position);

		// A second box cannot be opened once a gift is taken.
		Tap("GiftBox2");
		Assert.Null(Gift(2));
		Assert.Equal(1, Pref("5GiftIndex"));
		Assert.Equal(name, PlayerPrefs.GetString("5UnlockedGift"));
	}

	[Fact]
	public void TimeOutBeforeTheGoalLosesTheLevelWithNoGiftHighScoreOrTopListPostAndReplayPlaysItAgain()
	{
		Level(5);
		var board = GridManager.instance;
		// Runs past the two-minute clock without reaching the goal.
		GameHost.Wait(121);
		Assert.True(board.isGameOver);
		Assert.True(Play.Logged("Level lost"));
		// The level-lost path runs, not the action game over.
		Assert.False(Play.Logged("game over"));
		Assert.All(new[] { "GiftBox0", "SelectYourGift", "LevelFinishMenuButtons" }, n => Assert.False(Play.Active(n)));
		Assert.Equal("SCORE: 0", Play.Label("GameOverScore"));
		Assert.False(PlayerPrefs.HasKey("actionHighScore"));
		Assert.Equal(0, Pref("LastFinishedLevel"));
		// (−2.4, 0) is the 3D replay button. It reloads level 5, which destroys the old board.
		GameHost.TapAt(-2.4f, 0);
		GameHost.Wait(1);
		Assert.False(board);
		Assert.Equal(5, GameScript.instance.levelToPlay);
		Assert.False(GridManager.instance.isGameOver);
	}

	[Fact]
	public void GiftDiceGiveCoinsByTheSecondRollOrAGiftOfTheLevelsBirthdayByQuality()
	{
		// level, gift dice range, coin dice range, what the box holds (+coins, or gift names first-last)
		foreach (var t in new[] { "5 .48 .5 .38 .4 +50", "5 0 .5 .68 .7 +100", "5 0 .5 .88 .9 +250", "5 0 .5 .9 .92 +500",
			"5 .5 .52 0 1 Gift0_0-2", "5 .78 .8 0 1 Gift0_0-2", "39 .8 .82 0 1 Gift0_3-5", "40 .91 .93 0 1 Gift1_3-5",
			"69 .93 .95 0 1 Gift1_6-8", "70 .96 .98 0 1 Gift2_6-8", "99 .98 1 0 1 Gift2_9-9", "0 0 .5 0 1 Gift0_0-2", "0 .98 1 0 1 Gift0_0-2" })
		{
			// Example: "5 0 .5 .68 .7 +100" means level 5, a gift roll in (0, 0.5) and a coin roll
			// in (0.68, 0.7), so the box holds 100 coins.
			var f = t.Split(' ');
			// In the table, levels up to 39 draw gift set 0, levels 40–69 set 1 and levels 70–99
			// set 2, with higher gift rolls giving higher indexes. Level 0 stays at indexes 0–2
			// even with the top roll.
			var r = f.Take(5).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
			Level((int)r[0]);
			Finish();
			// Both rolls must lie strictly inside their ranges.
			Roll((d, c) => d > r[1] && d < r[2] && c > r[3] && c < r[4]);
			Tap("GiftBox0");
			var name = Gift(0).name.Replace("(Clone)", "");
			// A leading + marks a coin prize; int.Parse reads "+50" as 50.
			int coins = f[5][0] == '+' ? int.Parse(f[5]) : 0;
			// Gift names are checked by their "GiftN_" prefix and a single index digit between the
			// range's ends; e.g. Gift0_3-5 allows Gift0_3 to Gift0_5.
			if (coins > 0)
			{
				Assert.Equal("GiftCoin", name);
				Assert.Equal(f[5], Gift(0).Find("Label").GetComponent<UILabel>().text);
			}
			else Assert.True(name.StartsWith(f[5].Substring(0, 6)) && name[6] >= f[5][6] && name[6] <= f[5][8], t + " gave " + name);
			Assert.Equal(20000 + coins, Pref("coinCount"));
			// Only the 500-coin prize opens the congratulations screen.
			Assert.Equal(coins == 500, Play.Active("CongratsScreen"));
			if (coins == 500)
			{
				Tap("CloseCongratsScreen");
				Assert.False(Play.Active("CongratsScreen"));
			}
		}
	}

	[Fact]
	public void GiftIsSavedWithItsBoxShownThereOnReopeningAndLastFinishedLevelOnlyRises()
	{
		// level, LastFinishedLevel before, box opened, LastFinishedLevel after
		foreach (var t in new[] { "7 5 0 8", "5 5 1 6", "3 5 2 5" })
		{
			// Example: "3 5 2 5" finishes level 3 with 5 already recorded, so LastFinishedLevel
			// stays 5, while "7 5 0 8" raises it to 7 + 1.
			var n = t.Split(' ').Select(int.Parse).ToArray();
			Level(n[0], I("LastFinishedLevel", n[1]));
			Finish();
			Tap("GiftBox" + n[2]);
			var name = Gift(n[2]).name;
			Assert.Equal(n[2], Pref(n[0] + "GiftIndex"));
			Assert.Equal(n[3], Pref("LastFinishedLevel"));
			// After reloading, the gift shows only in the box it came from.
			GameHost.Load("Game");
			GameHost.Wait(0.5f);
			for (int b = 0; b < 3; b++) Assert.Equal(b == n[2] ? name : null, Gift(b)?.name);
			Assert.True(Play.Active("LevelFinishMenuButtons"));
		}
	}

	[Fact]
	public void G5_LevelFinishButtonsLoadTheirScenes()
	{
		// button (@ = the 3D BtnReplay), scene loaded, LevelToTest after
		foreach (var t in new[] { "ButtonNext Game 6", "ButtonRestart Game 5", "LevelFinishMenuButtons/BtnReplay Game 5", "@ Game 5",
			"ButtonHome Menu 5", "ButtonCollection Menu 5", "BtnGameBack Menu 5", "NextLevelButtonTEST Game 6" })
		{
			// Each row gives the button, the scene it loads and LevelToTest afterwards; "@" taps
			// the 3D replay button at (−2.4, 0).
			var f = t.Split(' ');
			Level(5, Finished);
			var game = GameScript.instance;
			if (f[0] == "@") GameHost.TapAt(-2.4f, 0);
			else Assert.True(GameHost.Tap(f[0]));
			GameHost.Wait(1);
			Assert.Equal(f[1], Application.loadedLevelName);
			// The load destroys the old level's GameScript.
			Assert.False(game);
			// Only Next and the test next-level button raise LevelToTest, from 5 to 6.
			Assert.Equal(int.Parse(f[2]), Pref("LevelToTest"));
			if (f[1] == "Game") Assert.Equal(int.Parse(f[2]), GameScript.instance.levelToPlay);
			if (f[0] == "ButtonCollection")
			{
				var tw = Play.Find<CollectionTweener>("CollectionTweener");
				// The collection opens with its strip at the second stored position.
				Assert.Equal(tw.collectionPositions[1], tw.collectionStrip.position);
			}
		}
	}

	[Fact]
	public void ButtonNextAfterTheLastLevelOfABirthdayShowsTheBirthdayFinishedPanel()
	{
		// 39, 69 and 99 are the last levels of their birthdays; 40 is not.
		foreach (var level in new[] { 39, 69, 99, 40 })
		{
			Level(level, I("LastFinishedLevel", level + 1), "s\t" + level + "UnlockedGift\tGift0_1");
			var game = GameScript.instance;
			Tap("ButtonNext");
			GameHost.Wait(1);
			bool end = level != 40;
			Assert.Equal(end, Play.Active("BirthdayFinishedPanel"));
			Assert.Equal(end ? level : level + 1, Pref("LevelToTest"));
			// At those last levels no scene loads, so the old GameScript survives. After level 40
			// it is replaced.
			Assert.Equal(end, (bool)game);
			if (end)
			{
				Tap("CloseBirthdayFinishedPanel");
				Assert.False(Play.Active("BirthdayFinishedPanel"));
			}
		}
	}

	[Fact]
	public void G6_HintShopBuysHintsWithCoinsAndCloses()
	{
		Level(5, I("hintCount", 0));
		Tap("BtnHint");
		Tap("ButtonBuy5Hint");
		Tap("ButtonBuy10Hint");
		// 5 hints for 6000 and 10 hints for 10000 take the coins from 20000 down to 4000.
		Assert.Equal("4000", Play.Label("CoinCount"));
		Assert.Equal("15", Play.Label("HintCount"));
		Assert.Equal(4000, Pref("coinCount"));
		Assert.Equal(15, Pref("hintCount"));
		Tap("ButtonCloseHintShop");
		Assert.False(Play.Active("HintShop"));
	}

	[Fact]
	public void HintShopPricesAndTooFewCoinsSpendNothingAndShowTheNoMoneyPopup()
	{
		// Each row gives the button, its price in coins and the hints it adds.
		foreach (var t in new[] { "ButtonBuy1Hint 1500 1", "ButtonBuy5Hint 6000 5", "ButtonBuy10Hint 10000 10", "ButtonBuy50Hint 40000 40" })
		{
			var f = t.Split(' ');
			int price = int.Parse(f[1]), hints = int.Parse(f[2]);
			// Exactly the price buys; one coin short must not.
			foreach (var coins in new[] { price, price - 1 })
			{
				Level(5, I("hintCount", 0), I("coinCount", coins));
				Tap("BtnHint");
				Tap(f[0]);
				bool paid = coins == price;
				Assert.Equal(paid ? 0 : coins, Pref("coinCount"));
				Assert.Equal(paid ? hints : 0, Pref("hintCount"));
				// A purchase keeps the shop open. A refusal closes it and shows the no-money popup
				// instead.
				Assert.Equal(paid, Play.Active("HintShop"));
				Assert.Equal(!paid, Play.Active("NoMoneyPopup"));
				if (!paid)
				{
					Tap("CloseNoMoneyPopup");
					Assert.False(Play.Active("NoMoneyPopup"));
				}
			}
		}
	}
}
