/*
 * Checks the menu scene's behaviour end to end: first-run setup, page navigation and Escape, gift
 * buying, profile names, sound, tutorial steps, the shop, social requests, house ads and
 * interstitial ads. Most tests start the game through Menu with seeded prefs, drive it with the
 * Tap and Escape helpers, and then read state back through scene objects, prefs, labels and the
 * engine log. Each helper that acts waits one second afterwards, so checks that follow see the
 * result of the action. The page and strip helpers turn transform positions back into indexes, so
 * assertions can compare plain numbers.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
	/// <summary>
	/// Prefs entries in the same tab-separated form as the other entries passed to Play.Start.
	/// HouseAdSeenOnceClosedByEscapeAndBannerClickReported shows Advertise becoming {"1":"1"} once
	/// ad 1 has been seen, so NoAds marks both ads as seen.
	/// </summary>
	const string NoAds = "s\tAdvertise\t{\"1\":\"1\",\"2\":\"1\"}", TutorialDone = "i\tTutorialOpenPuzzle\t1";

	/// <summary>
	/// Builds prefs that mark gifts 0 to count-1 of one collection as unlocked. For example,
	/// Gifts(0, 9) unlocks Gift0_0 through Gift0_8 and leaves Gift0_9 locked.
	/// </summary>
	static string[] Gifts(int collection, int count)
	{
		return Enumerable.Range(0, count).Select(g => I("Gift" + collection + "_" + g + "state", 1)).ToArray();
	}

	/// <summary>A later run of the menu (no rate panel) with the tutorial done and both house ads seen.</summary>
	static void Menu(params string[] prefs)
	{
		// The caller's prefs come after the three fixed entries, so a test can add to them or
		// repeat one of their keys, as M11 does with RunCount.
		Play.Start(1, new[] { NoAds, TutorialDone, I("RunCount", 4) }.Concat(prefs).ToArray());
		GameHost.Wait(1);
	}

	static void Restart(params string[] prefs)
	{
		Play.Restart(prefs);
		GameHost.Wait(1);
	}

	static void Tap(string name, int index = 0)
	{
		// Fails at once if nothing with that name can be tapped at that index, instead of letting
		// a later assertion fail for an unclear reason.
		Assert.True(GameHost.Tap(name, index), "cannot tap " + name);
		GameHost.Wait(1);
	}

	static void Escape() { GameHost.Key(KeyCode.Escape); GameHost.Wait(1); }

	/// <summary>The ad clicks the server got, once it has the given number (the game does not wait for its report).</summary>
	static string[] Clicks(int count)
	{
		// Polls at most 300 times, 10 ms apart, so it gives up after about 3 s. It then returns
		// whatever clicks exist, and the caller's assertion reports any shortfall.
		for (int i = 0; i < 300 && GameHost.Ads.Clicks.Count < count; i++) System.Threading.Thread.Sleep(10);
		return GameHost.Ads.Clicks.Select(c => c.AdId).ToArray();
	}

	static int Count(string log) { return Engine.LogLines.Count(l => l.Contains(log)); }

	/// <summary>The menu page in front of the UI camera: 0 main, 1 collection, 2 birthdays, 3-5 levels.</summary>
	static int Page()
	{
		var t = Play.Find<CollectionTweener>("CollectionTweener");
		// Array.FindIndex returns -1 when the menu root is not within 1 unit of any page position,
		// for example while a tween is still running.
		return Array.FindIndex(t.pagePositions, p => Vector3.Distance(p, t.menuRoot.position) < 1);
	}

	static int Strip()
	{
		var t = Play.Find<CollectionTweener>("CollectionTweener");
		return Array.FindIndex(t.collectionPositions, p => Vector3.Distance(p, t.collectionStrip.position) < 1);
	}

	static string Texture(string gift) { return Play.Find<Renderer>(gift).material.mainTexture.name; }

	static bool Enabled(string button) { return Play.Find<UIButton>(button).isEnabled; }

	static string Input() { return Play.Find<UIInput>("ProfileName").text; }

	static string Text(string path) { return GameHost.FindActive(path).GetComponent<TextMesh>().text; }

	static string Row()
	{
		// Single throws unless exactly one received-request row is active, which makes this also a
		// check that only the front row is shown.
		var row = GameHost.FindActive("ReceivedRows").transform.Cast<Transform>().Single(t => t.gameObject.activeSelf);
		return row.Find("Label").GetComponent<UILabel>().text;
	}

	[Fact]
	public void M1_FirstRunSetsUpAndLaterRunsCount()
	{
		Play.Start();
		GameHost.Wait(1);
		Assert.True(Play.Active("Interstitials"));
		Assert.True(Play.Active("MCTools(Clone)"));
		Assert.True(Play.Logged(".register()"));
		Assert.Equal(1, Pref("RunCount"));
		Assert.Equal("3", Play.Label("HintLabel"));
		Assert.Equal("0", Play.Label("CoinLabel"));
		GameHost.Tap("PopupNo");
		GameHost.Wait(5);
		// On a first run, dismissing the popup and waiting 5 s brings up tutorial step 1, and the
		// rate button stays hidden.
		Assert.True(Play.Active("1ProfileName"));
		Assert.False(Play.Active("RateButton"));

		// On the second run the counter reads 2 and the rate button appears after the wait. M1
		// shows it is not there on the first run.
		Restart(TutorialDone, NoAds);
		GameHost.Wait(6);
		Assert.Equal(2, Pref("RunCount"));
		Assert.Equal("3", Play.Label("HintLabel"));
		Assert.True(Play.Active("RateButton"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void M2_NavigationAndEscape()
	{
		Menu();
		Assert.Equal(0, Page());
		Tap("Button_Puzzle");
		Assert.Equal(2, Page());
		Tap("Button_Bday1");
		Assert.Equal(3, Page());
		Escape();
		Assert.Equal(2, Page());
		Tap("CollectionButton");
		Assert.Equal(0, Page());
		Tap("Button_Collection");
		Assert.Equal(1, Page());
		Tap("ButtonCollection3");
		Assert.Equal(2, Strip());
		Tap("CollectionMenuButton");
		Assert.Equal(0, Page());
		Tap("CollectionMenuButton");
		Assert.Equal(1, Page());
		Escape();
		Assert.Equal(0, Page());
		// Escape on the main page is the only step here that requests a quit. From any other page,
		// it goes back one step.
		Assert.False(Engine.QuitRequested);
		Escape();
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void M3_LevelButtonStartsItsLevel()
	{
		Menu();
		Tap("Button_Puzzle");
		Tap("Button_Bday1");
		// Index 3 is the fourth unlocked button of birthday 1. It stores level 3 and then loads
		// the Game scene.
		Tap("Button_Level_Unlocked", 3);
		Assert.Equal(3, Pref("LevelToTest"));
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void M4_GiftPreviewAndBuying()
	{
		// 2000 coins is exactly the price of a common gift, so the purchase leaves 0.
		Menu(I("coinCount", 2000));
		Tap("Button_Collection");
		Assert.Equal("Gift0_0Locked", Texture("Gift0_0"));
		Tap("Gift0_0");
		Assert.True(Play.Active("GiftPanel"));
		Assert.True(Play.Active("Gift0_0(Clone)"));
		Assert.Equal("COMMON GIFT 1 OF BIRTHDAY 1", Play.Label("GiftDescription"));
		Assert.Equal("2000", Play.Label("GiftPrice"));
		Assert.False(Enabled("ButtonSendGift"));
		Assert.True(Enabled("ButtonAskGift"));
		Assert.True(Enabled("ButtonBuyGift"));

		Tap("ButtonBuyGift");
		Assert.Equal("0", Play.Label("CoinLabel"));
		Assert.Equal(0, Pref("coinCount"));
		Assert.Equal(1, Pref("Gift0_0state"));
		Assert.Equal("Gift0_0Unlocked", Texture("Gift0_0"));
		Assert.False(Play.Active("GiftPanel"));
		Assert.False(Play.Active("Gift0_0(Clone)"));

		// Once a gift is owned, the panel only allows sending it, not asking for it or buying it.
		Tap("Gift0_0");
		Assert.True(Enabled("ButtonSendGift"));
		Assert.False(Enabled("ButtonAskGift"));
		Assert.False(Enabled("ButtonBuyGift"));
		Tap("ButtonCloseGiftPanel");
		Assert.False(Play.Active("GiftPanel"));
		Assert.False(Play.Active("Gift0_0(Clone)"));
	}

	[Fact]
	public void M5_ProfileNameIsSavedAndShownNextRun()
	{
		Menu();
		// The typed name is folded to upper-case ASCII, and ş becomes S. ProfileNameFolding covers
		// more letters.
		GameHost.Type("ProfileName", "şule");
		Assert.Equal("SULE", Input());
		Restart();
		Assert.Equal("SULE", Input());
	}

	[Fact]
	public void M6_SoundMutesEverySourceAndMusicKeepsItsPlace()
	{
		Menu();
		Tap("Checkbox_Sound");
		Assert.False(Play.Find<AudioSource>("Music").enabled);
		Assert.False(Play.Find<AudioSource>("NoMoneyAudio").enabled);
		Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));

		Restart();
		var music = Play.Find<AudioSource>("Music");
		Assert.False(music.enabled);
		Assert.False(Play.Find<UICheckbox>("Checkbox_Sound").isChecked);
		Tap("Checkbox_Sound");
		Assert.True(music.enabled && music.isPlaying);
		Assert.True(Play.Find<AudioSource>("NoMoneyAudio").enabled);
		Assert.Equal(1, Pref("sound"));

		GameHost.Wait(3);
		// timeSamples only grows if the same music keeps playing across the scene load, rather
		// than starting again from zero.
		int place = music.timeSamples;
		Tap("ButtonHighscore");
		Assert.Equal("Highscore", Application.loadedLevelName);
		Assert.True(Play.Find<AudioSource>("Music").timeSamples > place);
	}

	[Fact]
	public void M7_OpenPuzzleTutorialAdvancesOnItsActions()
	{
		Play.Start(1, NoAds);
		GameHost.Wait(5);
		Assert.True(Play.Active("1ProfileName"));
		GameHost.Type("ProfileName", "ALI");
		GameHost.Wait(1);
		Assert.True(Play.Active("2OpenPuzzle"));
		Tap("Button_Puzzle");
		Assert.True(Play.Active("3FirstBirthday"));
		Tap("Button_Bday1");
		Assert.True(Play.Active("4FirstLevel"));
		Tap("Button_Level_Unlocked");
		// Finishing the tutorial's last step records it as done and starts level 0.
		Assert.Equal(1, Pref("TutorialOpenPuzzle"));
		Assert.Equal(0, Pref("LevelToTest"));
	}

	[Fact]
	public void M8_ShopOpensAndUnpaidPurchaseGrantsNothing()
	{
		Menu(I("coinCount", 100));
		Tap("ButtonShop");
		Assert.True(Play.Active("Shop"));
		// No paid purchases are set up, so the purchase request is logged but no coins and no
		// purchase flag follow.
		Tap("BuyButton1");
		Assert.True(Play.Logged("GoogleIAB.purchaseProduct(coin10k)"));
		Assert.Equal("100", Play.Label("CoinLabel"));
		Assert.False(IABManager.isAnyPurchase);
		Tap("CloseShop");
		Assert.False(Play.Active("Shop"));
	}

	[Fact]
	public void M9_FacebookLoginSendAskLogout()
	{
		Menu(I("Gift0_2state", 1));
		Assert.False(Play.Active("Button_Facebook_Logout"));
		Tap("Button_Facebook");
		Assert.True(Play.Active("Button_Facebook_Logout"));
		Assert.False(Play.Active("Button_Facebook"));
		Tap("Button_Collection");
		Tap("Gift0_1");
		// Asking tags the request data with the gift name plus "want", and sending tags it with
		// "send". FacebookReceivedRequestsNewestFirst relies on these same tags.
		Tap("ButtonAskGift");
		Assert.True(Play.Logged("FacebookAndroid.showDialog(apprequests, {message=Please send me this gift!, data=Gift0_1want})"));
		Tap("ButtonCloseGiftPanel");
		Tap("Gift0_2");
		Tap("ButtonSendGift");
		Assert.True(Play.Logged("FacebookAndroid.showDialog(apprequests, {message=I have a gift for you!, data=Gift0_2send})"));
		Tap("ButtonCloseGiftPanel");
		Tap("CollectionMenuButton");
		Tap("Button_Facebook_Logout");
		Assert.True(Play.Active("Button_Facebook"));
		Assert.False(Play.Active("Button_Facebook_Logout"));
	}

	[Fact]
	public void M10_HouseAdShowsAndReportsItsClick()
	{
		Play.Start(1, TutorialDone);
		// Taken before the game reports anything, so Skip(clicks) below keeps only the clicks from
		// this test.
		int clicks = GameHost.Ads.Clicks.Count;
		GameHost.Wait(1);
		Assert.True(Play.Active("PopupWindow"));
		Assert.Equal("A NEW GAME FROM US!", Text("PopupWindow/Text"));
		Assert.Equal("GET IT", Text("PopupYes/TextYes"));
		Assert.True(Play.Find<MeshRenderer>("PopupIcon").enabled);
		Assert.False(Play.Find<MeshRenderer>("PopupBanner").enabled);
		// While the ad popup is open, menu buttons do not move the page.
		Tap("Button_Collection");
		Assert.Equal(0, Page());

		Tap("PopupYes");
		Assert.True(Play.Logged("Application.OpenURL market://details?id=example.newgame"));
		Assert.Equal(new[] { "1" }, Clicks(clicks + 1).Skip(clicks));
		Assert.False(Play.Active("PopupWindow"));
		Tap("Button_Puzzle");
		Assert.Equal(2, Page());
	}

	[Fact]
	public void M11_AdNetworksStartInterstitialShowsRateOpensStore()
	{
		// Extra RunCount entry, given after Menu's own entry of 4.
		Menu(I("RunCount", 1));
		Assert.True(Play.Logged("ChartBoostAndroid.init("));
		Assert.True(Play.Logged("chart received"));
		Interstitials.showAd();
		// showAd goes to the ChartBoost interstitial, and the AdMob call is not used.
		Assert.Equal(1, Count("ChartBoostAndroid.showInterstitial(gameover)"));
		Assert.Equal(0, Count("AdMobAndroid.displayInterstital"));
		GameHost.Wait(6);
		Tap("RateButton");
		Assert.True(Play.Logged("Application.OpenURL market://details?id="));
	}

	[Fact]
	public void M12_MenuScriptBlinksAndBuildsLevelPage()
	{
		Menu(I("1_0", 2), I("1_1", 1), I("1_1_hint", 1));
		var head = Play.Find<Renderer>("CocukKafa").material;
		bool closed = false, reopened = false;
		// Steps at most 200 frames. It first looks for a frame where the head's texture offset is
		// 0.332, then for a later frame where it is anything else.
		for (int i = 0; i < 200 && !reopened; i++)
		{
			Engine.Step();
			if (head.mainTextureOffset.x == 0.332f) closed = true;
			else if (closed) reopened = true;
		}
		Assert.True(reopened);

		GameHost.Call("MenuScript", "Menu", "level", "1");
		GameHost.Wait(2);
		// The main menu is expected one background width to the left. That width is the Bg scale
		// multiplied by 0.01.
		float width = Play.Find<Transform>("Bg").localScale.x * 0.01f;
		Assert.InRange(Play.Find<Transform>("LevelMenu").position.x, -0.01f, 0.01f);
		Assert.InRange(Play.Find<Transform>("MainMenu").position.x, -width - 0.01f, -width + 0.01f);
		Assert.Equal(24, Play.Find<Transform>("LevelMenu").childCount);
		// Expected offsets for levels 1 to 4 given the seeded prefs: 1_0=2 gives 0.5, 1_1=1 gives
		// 0.75, and levels 3 and 4, which have no pref, give 0.25 and 0.
		float[] offsets = { 0.5f, 0.75f, 0.25f, 0f };
		for (int l = 0; l < offsets.Length; l++)
			Assert.Equal(offsets[l], Play.Find<Renderer>("LevelMenu/" + (l + 1)).material.mainTextureOffset.x);
		// Only level 2 has a hint pref (1_1_hint), so only its hint marker shows.
		Assert.True(Play.Active("LevelMenu/2/hint"));
		Assert.False(Play.Active("LevelMenu/1/hint"));
		var number = Play.Find<Transform>("LevelMenu/4").Find("no");
		Assert.Equal("4", number.GetComponent<TextMesh>().text);
		// Level 4's number label is filled in but its object is inactive.
		Assert.False(number.gameObject.activeSelf);
	}

	[Fact]
	public void ProfileNameFolding()
	{
		Menu();
		var cases = new[]
		{
			new[] { "çığöşüâ", "CIGOSUA" },
			new[] { "ÇİĞÖŞÜÂ", "CIGOSUA" },
			new[] { "Işık Ayşe", "ISIK AYSE" },
		};
		foreach (var c in cases)
		{
			GameHost.Type("ProfileName", c[0]);
			Assert.Equal(c[1], Input());
			Assert.Equal(c[1], PlayerPrefs.GetString("ProfileName"));
		}
		// An empty name and the placeholder text both fall back to PLAYER followed by digits. That
		// generated name is also the one saved.
		foreach (var empty in new[] { "", "PROFILE NAME" })
		{
			GameHost.Type("ProfileName", empty);
			Assert.Matches("^PLAYER[0-9]+$", Input());
			Assert.Equal(Input(), PlayerPrefs.GetString("ProfileName"));
		}
	}

	[Fact]
	public void InterstitialsDailyCapAndNoneAfterPurchase()
	{
		// The daily counter is keyed by the short date string, so its exact key depends on the
		// current culture.
		string today = DateTime.UtcNow.ToShortDateString();
		Menu(I(today, 1));
		// The counter starts at 1, and five calls show only 2 interstitials, which brings it to 3.
		// No more are shown once it reaches 3.
		for (int i = 0; i < 5; i++) Interstitials.showAd();
		Assert.Equal(2, Count("ChartBoostAndroid.showInterstitial"));
		Assert.Equal(3, Pref(today));

		Menu();
		Interstitials.showAd();
		Assert.Equal(1, Count("ChartBoostAndroid.showInterstitial"));
		// Makes the next purchase in the shop count as paid.
		GoogleIAB.paidPurchasesForTest = 1;
		Tap("ButtonShop");
		Tap("BuyButton1");
		Assert.True(IABManager.isAnyPurchase);
		Interstitials.showAd();
		Interstitials.showAd();
		// After a paid purchase, showAd shows nothing more, so the count stays at the single
		// earlier showing.
		Assert.Equal(1, Count("ChartBoostAndroid.showInterstitial"));
	}

	[Fact]
	public void BirthdaysLockedUntilEveryGiftBeforeIsUnlocked()
	{
		// Nine of collection 0's ten gifts are unlocked, and 15000 coins pays for exactly one epic
		// gift.
		Menu(Gifts(0, 9).Concat(new[] { I("coinCount", 15000) }).ToArray());
		Assert.True(Play.Active("Button_Bday2/Lock"));
		Assert.True(Play.Active("Button_Bday3/Lock"));
		Tap("Button_Puzzle");
		foreach (var locked in new[] { "Button_Bday2", "Button_Bday3" })
		{
			Tap(locked);
			Assert.True(Play.Active("BirthdayLockedPopup"));
			Assert.Equal(2, Page());
			Tap("CloseBirthdayLockedPopup");
			Assert.False(Play.Active("BirthdayLockedPopup"));
		}

		Escape();
		Tap("Button_Collection");
		Tap("Gift0_9");
		Tap("ButtonBuyGift");
		Assert.Equal(0, Pref("coinCount"));
		// Unlocking the tenth gift of collection 0 opens birthday 2 only. Birthday 3 waits on
		// collection 1.
		Assert.False(Play.Active("Button_Bday2/Lock"));
		Assert.True(Play.Active("Button_Bday3/Lock"));
		Escape();
		Tap("Button_Puzzle");
		Tap("Button_Bday2");
		// Page 4 is birthday 2's level page.
		Assert.Equal(4, Page());
		Assert.False(Play.Active("BirthdayLockedPopup"));
	}

	[Fact]
	public void GiftBuyWithTooFewCoinsSpendsNothing()
	{
		// One coin short of the 2000 price.
		Menu(I("coinCount", 1999));
		Tap("Button_Collection");
		Tap("Gift0_0");
		// Called directly, so unlike Tap it neither asserts the tap nor waits before the checks.
		GameHost.Tap("ButtonBuyGift");
		Assert.True(Play.Find<AudioSource>("NoMoneyAudio").isPlaying);
		Assert.Equal("1999", Play.Label("CoinLabel"));
		Assert.Equal(1999, Pref("coinCount"));
		Assert.True(Play.Active("NoMoneyPopup"));
		Assert.False(Play.Active("GiftPanel"));
		Assert.False(Play.Active("Gift0_0(Clone)"));
		Assert.Equal(0, Pref("Gift0_0state"));
		Assert.Equal("Gift0_0Locked", Texture("Gift0_0"));
	}

	[Fact]
	public void HouseAdSeenOnceClosedByEscapeAndBannerClickReported()
	{
		Play.Start(1, TutorialDone);
		int clicks = GameHost.Ads.Clicks.Count;
		Tap("Button_Collection");
		Assert.True(Play.Active("PopupWindow"));
		// Escape closes the ad popup and records ad 1 as seen in Advertise.
		Escape();
		Assert.False(Play.Active("PopupWindow"));
		Assert.Equal(0, Page());
		Assert.Equal("{\"1\":\"1\"}", PlayerPrefs.GetString("Advertise"));
		// Reloading the menu within the same run does not show the popup again.
		GameHost.Load("Menu");
		GameHost.Wait(1);
		Assert.False(Play.Active("PopupWindow"));

		// On the next run, the unseen ad 2 shows as a banner instead of an icon.
		Restart();
		Assert.Equal("PLAY THE PUZZLE PACK", Text("PopupWindow/Text"));
		Assert.True(Play.Find<MeshRenderer>("PopupBanner").enabled);
		Assert.False(Play.Find<MeshRenderer>("PopupIcon").enabled);
		Tap("PopupBanner");
		Assert.True(Play.Logged("Application.OpenURL market://details?id=example.puzzlepack"));
		Assert.Equal(new[] { "2" }, Clicks(clicks + 1).Skip(clicks));

		// Both ads are now seen, so no popup shows and the menu buttons work.
		Restart();
		Assert.False(Play.Active("PopupWindow"));
		Tap("Button_Puzzle");
		Assert.Equal(2, Page());
	}

	[Fact]
	public void BillingPaidGrantsCoinsAndCollection()
	{
		Menu();
		// Two purchases will count as paid. The coin pack and the first collection buyout use them
		// up.
		GoogleIAB.paidPurchasesForTest = 2;
		Tap("ButtonShop");
		Tap("BuyButton3");
		Assert.Equal("50000", Play.Label("CoinLabel"));
		Assert.Equal(50000, Pref("coinCount"));
		Assert.True(IABManager.isAnyPurchase);
		Tap("CloseShop");

		Tap("Button_Collection");
		Tap("ButtonCollection2");
		Tap("BuyoutButton");
		Assert.True(Play.Logged("GoogleIAB.purchaseProduct(unlock1)"));
		for (int g = 0; g < 10; g++) Assert.Equal(1, Pref("Gift1_" + g + "state"));
		Assert.Equal("Gift1_9Unlocked", Texture("Gift1_9"));
		Assert.False(Play.Active("Button_Bday3/Lock"));

		Tap("ButtonCollection3");
		Tap("BuyoutButton");
		Assert.True(Play.Logged("GoogleIAB.purchaseProduct(unlock2)"));
		// The third purchase goes out but grants no gifts and no coins.
		Assert.Equal(0, Pref("Gift2_0state"));
		Assert.Equal(50000, Pref("coinCount"));
	}

	[Fact]
	public void FacebookReceivedRequestsNewestFirst()
	{
		Menu();
		// Requests arrive before login and are handled when the player logs in. A "send" request
		// unlocks its gift straight away, and rows are listed newest first (13, 12, 11).
		FacebookAndroid.receiveAppRequest("11", "ALI", "Gift0_3send");
		FacebookAndroid.receiveAppRequest("12", "AYSE", "Gift0_4want");
		FacebookAndroid.receiveAppRequest("13", "CAN", "Gift0_3want");
		Tap("Button_Facebook");
		Assert.Equal(1, Pref("Gift0_3state"));
		Assert.Equal("Gift0_3Unlocked", Texture("Gift0_3"));
		Assert.Equal("CAN wants Gift0_3", Row());

		// Answering CAN's want sends the owned Gift0_3 to request id 13 and moves on to the next
		// row.
		Tap("RequestReceivedButton");
		Assert.True(Play.Logged("data=Gift0_3send, to=13}"));
		Assert.False(Play.Active("CantSendText"));
		Assert.Equal("AYSE wants Gift0_4", Row());

		// Gift0_4 is not owned, so nothing is sent and the can't-send popup shows.
		Tap("RequestReceivedButton");
		Assert.True(Play.Active("CantSendText"));
		Assert.False(Play.Logged("data=Gift0_4send"));
		Tap("CloseCantSendPopup");
		Assert.False(Play.Active("CantSendText"));
		Assert.Equal("ALI sent you Gift0_3", Row());

		// Accepting the received gift empties the received list and hides its button.
		Tap("GiftReceivedButton");
		Assert.False(Play.Active("GiftReceivedButton"));
		Assert.Empty(Play.Find<FacebookSceneClient>("FacebookSceneClient").receivedGiftsList);
	}

	[Fact]
	public void TutorialWaitsForItsActionAndResetRestartsIt()
	{
		Menu(I("TutorialLevel1", 1), I("TutorialLevel3", 1));
		// The tutorial is already done, so no step shows after the wait.
		GameHost.Wait(4);
		Assert.False(Play.Active("1ProfileName"));
		Tap("ButtonOptions");
		// The reset clears all three tutorial prefs, closes the options panel and shows step 1
		// again.
		Tap("ButtonResetTutorial");
		Assert.False(Play.Active("OptionsPanel"));
		Assert.Equal(0, Pref("TutorialOpenPuzzle"));
		Assert.Equal(0, Pref("TutorialLevel1"));
		Assert.Equal(0, Pref("TutorialLevel3"));
		Assert.True(Play.Active("1ProfileName"));

		// While step 1 is showing, the puzzle button does not move the tutorial on.
		Tap("Button_Puzzle");
		Assert.True(Play.Active("1ProfileName"));
		Escape();
		GameHost.Type("ProfileName", "ALI");
		GameHost.Wait(1);
		Assert.True(Play.Active("2OpenPuzzle"));

		// After the scene reloads, neither step shows.
		GameHost.Load("Menu");
		GameHost.Wait(5);
		Assert.False(Play.Active("1ProfileName") || Play.Active("2OpenPuzzle"));
	}

	[Fact]
	public void LevelButtonsNumberedByBirthday()
	{
		// Each case is a birthday, a button index and the expected 0-based level. For example,
		// birthday 2 button 0 is level 40 and shows the label "41".
		var cases = new[] { new[] { 2, 0, 40 }, new[] { 2, 29, 69 }, new[] { 3, 29, 99 } };
		foreach (var c in cases)
		{
			// Restarts for every case, with collections 0 and 1 complete so that birthdays 2 and 3
			// are open.
			Menu(Gifts(0, 10).Concat(Gifts(1, 10)).ToArray());
			Tap("Button_Puzzle");
			Tap("Button_Bday" + c[0]);
			Assert.Equal((c[2] + 1).ToString(), GameHost.FindActive("Button_Level_Unlocked/Label", c[1]).GetComponent<UILabel>().text);
			Tap("Button_Level_Unlocked", c[1]);
			Assert.Equal(c[2], Pref("LevelToTest"));
		}
	}
}
