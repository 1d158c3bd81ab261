/*
 * Tests the gift data and player progress against what the game loads, then the visual helpers in
 * the scenes that use them: rate panel timing, board and coin effects, the warning clip,
 * background cycling, gift box animation and the time profiler. Scenes are started through
 * Play.Start or Level and advanced with GameHost.Wait. Effects are checked by finding their clones
 * by name in the scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AssemblyCSharp;
using UnityEngine;
using Xunit;
using static ActionTests;
using static GameTests;
using static Play;

/// <summary>The parts: gift data and the player's progress, and the visual helpers where the scenes
/// use them (or on a small object when none does).</summary>
public class PartsTests
{
	static List<GameObject> Objects(string name) { return Engine.SceneObjects().Where(g => g.name == name).ToList(); }

	[Fact]
	public void P1_GiftCollectionsQualitiesPricesDropChancesAndLoadedPrefabs()
	{
		// Clears every prefab first, so the name checks below pass only if loading the level
		// assigns them again.
		foreach (var gift in GiftManager.collectionArray.SelectMany(c => c.giftArray)) gift.prefab = null;
		Level(5);
		Assert.Equal(3, GiftManager.collectionArray.Length);
		int[] prices = { 2000, 5000, 7500, 15000 };
		for (int c = 0; c < 3; c++)
			for (int g = 0; g < 10; g++)
			{
				var gift = GiftManager.collectionArray[c].giftArray[g];
				// The quality follows the gift index: 0 to 2 are common, 3 to 5 uncommon, 6 to 8
				// rare and 9 epic. For example, g=4 is uncommon, costs 5000 and gets the drop band
				// 4000 to 5000.
				var quality = g < 3 ? GiftQuality.Common : g < 6 ? GiftQuality.Uncommon : g < 9 ? GiftQuality.Rare : GiftQuality.Epic;
				Assert.Equal(quality, gift.quality);
				Assert.Equal(prices[(int)quality], gift.coinCost);
				Assert.Equal(1000f * g, gift.dropChance.lowerBounds);
				Assert.Equal(1000f * (g + 1), gift.dropChance.upperBounds);
				Assert.Equal("Gift" + c + "_" + g, gift.prefab.name);
			}
	}

	[Fact]
	public void SpawnGiftsGivesTheFirstCollectionsGiftWhoseUpperBoundTheDiceIsUnder()
	{
		Level(5);
		var root = new GameObject("Root");
		root.AddComponent<GiftBoxEventHandler>();
		var spot = new GameObject("Spot").transform;
		spot.parent = root.transform;
		// Each entry is a dice value and the expected gift. 1000 gives gift 1, because gift 0's
		// upper bound is 1000 and a dice of 1000 is not under it. 5500 is under 6000, so it gives
		// gift 5.
		foreach (var t in new[] { "1 0", "1000 1", "5500 5", "9999 9" })
		{
			int dice = int.Parse(t.Split(' ')[0]), gift = int.Parse(t.Split(' ')[1]);
			// Searches for a seed whose first draw in 1 to 10000 equals the dice. It then seeds
			// again, so SpawnGifts makes that same draw.
			for (int s = 0; ; s++)
			{
				UnityEngine.Random.seed = s;
				if (UnityEngine.Random.Range(1, 10001) == dice) { UnityEngine.Random.seed = s; break; }
			}
			GiftManager.SpawnGifts(spot);
			var spawned = spot.Cast<Transform>().Last();
			Assert.Equal("Gift0_" + gift + "(Clone)", spawned.name);
			Assert.Equal(0.02f, spawned.localScale.x, 4);
			Assert.True(Player.giftProgress[0][gift]);
		}
		// Each spawned gift is saved, so after a restart exactly gifts 0, 1, 5 and 9 are unlocked.
		Restart();
		Assert.Equal(new[] { 0, 1, 5, 9 }, Enumerable.Range(0, 10).Where(g => Player.giftProgress[0][g]));
	}

	[Fact]
	public void PlayerProgressIsSavedLoadedOnTheNextRunAndReset()
	{
		Play.Start();
		Player.UpdateGiftProgress(1, 4, true);
		Assert.True(Player.giftProgress[1][4]);
		Restart();
		Assert.All(Player.giftProgress, p => Assert.Equal(10, p.Length));
		Assert.All(Player.levelProgress, p => Assert.Equal(25, p.Length));
		Assert.Equal(1, Player.giftProgress.Sum(p => p.Count(x => x)));
		Assert.True(Player.giftProgress[1][4]);
		// ResetProgress leaves the in-memory flags alone. Only LoadProgress, or a restart, shows
		// the cleared state.
		Player.ResetProgress();
		Assert.True(Player.giftProgress[1][4]);
		Player.LoadProgress();
		Assert.False(Player.giftProgress[1][4]);
		Player.UpdateGiftProgress(2, 9, true);
		Player.ResetProgress();
		Restart();
		Assert.False(Player.giftProgress[2][9]);
	}

	[Fact]
	public void P2_MenuRateItemsAppearInTurnButtonsSetTheirTargetsStateAndGiftClipsRunOutOfStep()
	{
		Play.Start(1, "i\tRunCount\t1", "i\tTutorialOpenPuzzle\t1", "s\tAdvertise\t{\"1\":\"1\",\"2\":\"1\"}");
		var rate = Engine.SceneObjects().First(g => g.name == "RatePanel");
		var shown = new List<float>();
		// Samples 240 frames and stamps the time whenever one more rate item becomes active. The
		// items are expected at 5 s and then about half a second apart.
		for (int i = 0; i < 240; i++)
		{
			GameHost.Wait(0);
			if (rate.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf) > shown.Count) shown.Add(Time.time);
		}
		Assert.Equal(3, shown.Count);
		Assert.InRange(shown[0], 5f, 5.1f);
		Assert.InRange(shown[1] - shown[0], 0.5f, 0.57f);
		Assert.InRange(shown[2] - shown[1], 0.5f, 0.57f);
		GameHost.Tap("CloseRatePanel");
		Assert.False(rate.activeSelf);
		GameHost.Tap("ButtonOptions");
		Assert.True(Play.Active("OptionsPanel"));
		var close = GameObject.Find("CloseOptionsPanel");
		GameHost.Tap("CloseOptionsPanel");
		Assert.False(Play.Active("OptionsPanel"));
		// Sending OnClick again to the close button after the panel is closed leaves it closed.
		close.SendMessage("OnClick");
		Assert.False(Play.Active("OptionsPanel"));

		var clips = Engine.SceneObjects().Where(g => g.GetComponent<AnimationCustomizer>()).Select(g => g.animation["GiftIdle"]).ToList();
		Assert.Equal(30, clips.Count);
		Assert.All(clips, s => Assert.InRange(s.speed, 0.9f, 1.5f));
		Assert.All(clips, s => Assert.InRange(s.time, 0f, 1f));
		// More than 20 distinct speeds and start times among the 30 clips means they run out of
		// step with each other.
		Assert.True(clips.Select(s => s.speed).Distinct().Count() > 20);
		Assert.True(clips.Select(s => s.time).Distinct().Count() > 20);
	}

	[Fact]
	public void P2_BoardEffectsRemoveThemselvesSparkleOnceCoinsBurstAndTheWarningClipPlays()
	{
		Level(5);
		SetBoard(Rows("01R"));
		Swap(0, 2, 1, 2);
		GameHost.Wait(0.25f);
		var sparkles = Objects("ExplosionParticle(Clone)");
		Assert.Equal(3, Objects("Explosion(Clone)").Count);
		Assert.Equal(3, sparkles.Count);
		Assert.All(sparkles, g => Assert.True(g.audio.isPlaying));
		GameHost.Wait(0.5f);
		Assert.Empty(Objects("Explosion(Clone)"));
		Assert.All(sparkles, g => Assert.False(g.audio.isPlaying));
		GameHost.Wait(0.5f);
		Assert.Empty(Objects("ExplosionParticle(Clone)"));

		var at = new Vector3(0, 3, 0);
		// Six coins are placed at the same point. Each must get its own velocity within the ranges
		// below and be gone by about 1.1 s, leaving a burst at that point.
		var coins = Enumerable.Range(0, 6).Select(i => (GameObject)Object.Instantiate(GridManager.instance.coin, at, Quaternion.identity)).ToList();
		GameHost.Wait(0.9f);
		var speeds = coins.Select(c => c.rigidbody.velocity).ToList();
		Assert.All(speeds, v => { Assert.InRange(v.x, -3f, 3f); Assert.InRange(v.y, -0.5f, 1.5f); });
		Assert.Equal(6, speeds.Distinct().Count());
		GameHost.Wait(0.2f);
		Assert.All(coins, c => Assert.False(c));
		var bursts = Objects("CoinExplosion(Clone)");
		Assert.Equal(6, bursts.Count);
		Assert.All(bursts, b => { Assert.True(b.particleEmitter.emit); Assert.Equal(at, b.transform.position); });
		GameHost.Wait(0.6f);
		Assert.Empty(Objects("CoinExplosion(Clone)"));

		// The clock plays the warning clip from 11 s left; its event plays the sound at 10 s left.
		GameHost.Load("ActionScene");
		GameHost.Wait(110.5f);
		// Counts one-shot audio objects that play the last10seconds clip.
		System.Func<int> warnings = () => Objects("One shot audio").Count(g => g.audio.clip.name == "last10seconds");
		Assert.Equal(0, warnings());
		GameHost.Wait(1);
		Assert.Equal(1, warnings());
		// With sound turned off, calling PlayClip by hand adds no new one-shot.
		PlayerPrefs.SetInt("sound", 0);
		GameObject.Find("TimeText").SendMessage("PlayClip");
		Assert.Equal(1, warnings());
	}

	static string Background { get { return GameObject.Find("Background").renderer.material.mainTexture.name; } }

	[Fact]
	public void P2_BackgroundAdvancesOnNextLevelIsHeldOnReplayOrRepeatAndWraps()
	{
		// Seeds an unlocked gift for levels 5 to 10 and a last finished level of 20.
		Level(5, Enumerable.Range(5, 6).Select(l => "s\t" + l + "UnlockedGift\tGift0_1").Concat(new[] { I("LastFinishedLevel", 20) }).ToArray());
		var seen = new List<string> { Background };
		foreach (var b in new[] { "ButtonNext", "ButtonRestart", "LevelFinishMenuButtons/BtnReplay", "ButtonNext", "ButtonNext", "repeat", "ButtonNext" })
		{
			if (b == "repeat") TextureRandomizer.isRepeat = true;
			Assert.True(GameHost.Tap(b == "repeat" ? "ButtonNext" : b));
			GameHost.Wait(1);
			seen.Add(Background);
		}
		// Next advances the background, while restart and replay keep it. After 2 it wraps to 0,
		// and isRepeat holds it for one Next.
		Assert.Equal(new[] { 0, 1, 1, 1, 2, 0, 0, 1 }.Select(i => "Background" + i), seen);
	}

	[Fact]
	public void P2_GiftBoxAnimationMovesAndFadesThenResetsAndTimeProfilerReportsMilliseconds()
	{
		Play.Start();
		var fade = new Material("Fade");
		var go = new GameObject("Gift");
		go.transform.position = new Vector3(1, 2, 0);
		var anim = go.AddComponent<GiftBoxAnimation>();
		anim.fadeoutMaterials = new[] { fade };
		anim.moveDirection = Vector3.up;
		anim.totalDisplacement = 2;
		anim.duration = 1;
		GameHost.Wait(0.5f);
		var moved = go.transform.position.y - 2;
		Assert.InRange(moved, 0.2f, 1.8f);
		// The alpha falls in step with the move: a move of 1 out of a total of 2 gives alpha 0.5.
		Assert.Equal(1 - moved / 2, fade.color.a, 3);
		Assert.Equal(1.5f, go.transform.localScale.x);
		// After the animation ends, the position and alpha go back to their starting values.
		// StartAnimation plays it again.
		GameHost.Wait(3);
		Assert.Equal(new Vector3(1, 2, 0), go.transform.position);
		Assert.Equal(1f, fade.color.a);
		anim.StartAnimation();
		GameHost.Wait(0.2f);
		Assert.True(go.transform.position.y > 2.1f);

		var text = new GameObject("Log").AddComponent<TextMesh>();
		// The profiler writes the elapsed milliseconds to the text mesh it is given. Without one,
		// it writes them to the log.
		using (new TimeProfiler(text)) Thread.Sleep(30);
		Assert.InRange(double.Parse(text.text), 30, 5000);
		using (new TimeProfiler()) Thread.Sleep(5);
		Assert.InRange(double.Parse(Engine.LogLines.Last()), 5, 5000);
	}
}
