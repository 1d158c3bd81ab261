// Scene "Menu", where the game starts. Its NGUI pages lie side by side under "MenuRoot" (main menu,
// gift collection, birthdays, the levels of birthdays 1-3), far enough apart that only the page
// CollectionTweener slides in front of the UI camera is on screen. Panels that open over any page
// (gift, shop, options, rate, popups) sit in front of the pages, each with a screen-wide collider
// behind its buttons. The house ad (Popup) has its own camera, layer and world region, and
// MenuScript's older 3D pages lie far below, where no camera looks.
using System.Linq;
using UnityEngine;

static partial class Scenes
{
	/// <summary>Pages this far apart in x: the gift strip's three collections fit between two.</summary>
	const float MenuPageGap = 1600;

	static void Menu()
	{
		UICamera uiCamera;
		var ui = Common(out uiCamera);
		var root = Kit.Obj("MenuRoot", ui).transform;

		// Panels over every page.
		var noMoneyAudio = Kit.Sound(Kit.Ui("NoMoneyAudio", ui, 240, 400), "sndNoMoney");
		var noMoney = MenuPanel("NoMoneyPopup", ui, "NOT ENOUGH COINS");
		var bdayLocked = MenuPanel("BirthdayLockedPopup", ui, "UNLOCK EVERY GIFT OF THE BIRTHDAY BEFORE");

		var giftPanel = MenuPanel("GiftPanel", ui, null);
		var description = Kit.Label("GiftDescription", giftPanel.transform, 240, 680);
		var price = Kit.Label("GiftPrice", giftPanel.transform, 240, 640);
		var preview = Kit.Ui("GiftPreview", giftPanel.transform, 240, 540).transform;
		Kit.Button("ButtonSendGift", giftPanel.transform, 100, 400);
		Kit.Button("ButtonAskGift", giftPanel.transform, 240, 400);
		var buyGift = Kit.Button("ButtonBuyGift", giftPanel.transform, 380, 400);
		buyGift.noMoneyPopup = noMoney;
		buyGift.noMoneyPopupAudio = noMoneyAudio;
		MenuToggle("ButtonCloseGiftPanel", giftPanel.transform, 240, 300, giftPanel, false);

		var shop = MenuPanel("Shop", ui, "SHOP", false);
		for (int i = 1; i <= 4; i++) Kit.Button("BuyButton" + i, shop.transform, 240, 670 - 70 * i);
		Kit.Button("CloseShop", shop.transform, 240, 280).shop = shop;

		var tutorialGo = Kit.Ui("TutorialOpenPuzzle", ui, 240, 400);
		var tutorial = tutorialGo.AddComponent<Tutorial>();
		string[] steps = { "1ProfileName", "2OpenPuzzle", "3FirstBirthday", "4FirstLevel" };
		string[] hints = { "TYPE YOUR NAME", "TAP PUZZLE", "OPEN THE FIRST BIRTHDAY", "PLAY THE FIRST LEVEL" };
		tutorial.items = steps.Select((s, i) => Kit.Off(Kit.Label(s, tutorialGo.transform, 240, 730 - 50 * i, hints[i]).gameObject).transform).ToArray();

		var options = MenuPanel("OptionsPanel", ui, "OPTIONS");
		var reset = Kit.Button("ButtonResetTutorial", options.transform, 240, 440);
		reset.optionsPanel = options;
		reset.mainMenuTutorial = tutorial;

		var rate = MenuPanel("RatePanel", ui, "RATE US");
		Kit.Button("RateButton", rate.transform, 240, 440);
		rate.AddComponent<ActivateRandomTimed>().toActivated = rate.transform.Cast<Transform>().Select(t => Kit.Off(t.gameObject)).ToArray();

		var cantSend = Kit.Ui("CantSendPopup", ui, 240, 400);
		Kit.Off(Kit.Label("CantSendText", cantSend.transform, 240, 460, "YOU DON'T HAVE THAT GIFT").gameObject);
		Kit.Off(Kit.Button("CloseCantSendPopup", cantSend.transform, 240, 360).gameObject);
		foreach (var panel in new[] { noMoney, bdayLocked, giftPanel, shop, options, cantSend }) MenuFront(panel, -3);
		MenuFront(rate, -6);

		// Page 0: the main menu.
		var profile = Kit.Ui("ProfileName", root, 240, 760);
		profile.AddComponent<UIInput>();
		profile.AddComponent<ButtonEvent>().relatedTutorial = tutorial;
		var sound = Kit.Button("Checkbox_Sound", root, 420, 760, 80);
		sound.gameObject.AddComponent<UICheckbox>();
		var coinLabels = new[] { Kit.Label("CoinLabel", root, 80, 710, "0"), Kit.Label("CoinLabel", root, MenuPageGap + 400, 760, "0") };
		var hintLabel = Kit.Label("HintLabel", root, 400, 710, "0");
		Kit.Button("Button_Puzzle", root, 240, 620).relatedTutorial = tutorial;
		Kit.Button("Button_Collection", root, 240, 550);
		Kit.Button("Button_Action", root, 240, 480);
		Kit.Button("Button_Arcade", root, 240, 410);
		Kit.Button("ButtonHighscore", root, 240, 340);
		Kit.Button("ButtonShop", root, 240, 270).shop = shop;
		var mover = Kit.Button("CollectionMenuButton", root, 420, 620).gameObject.AddComponent<MainMenuMover>();
		MenuToggle("ButtonOptions", root, 60, 60, options, true);
		var fbConnect = Kit.Button("Button_Facebook", root, 420, 60).gameObject;
		var fbLogout = Kit.Button("Button_Facebook_Logout", root, 420, 60).gameObject;
		var rows = Kit.Ui("ReceivedRows", root, 200, 180).transform;

		// Page 1: the gift collection, a strip of three collections of ten gifts.
		Kit.Button("CollectionMenuButton", root, MenuPageGap + 60, 760).gameObject.AddComponent<MainMenuMover>();
		for (int c = 0; c < 3; c++) Kit.Button("ButtonCollection" + (c + 1), root, MenuPageGap + 100 + 140 * c, 60);
		var strip = Kit.Ui("CollectionStrip", root, MenuPageGap + 240, 400).transform;
		int[] prices = { 2000, 5000, 7500, 15000 };
		string[] qualities = { "COMMON", "UNCOMMON", "RARE", "EPIC" };
		for (int c = 0; c < 3; c++)
		{
			float x0 = MenuPageGap + 480 * c;
			Kit.Button("BuyoutButton", strip, x0 + 240, 200, 160).collectionSku = c;
			for (int g = 0; g < 10; g++)
			{
				var gift = Kit.Collider(Kit.Ui("Gift" + c + "_" + g, strip, x0 + 60 + 90 * (g % 5), g < 5 ? 560 : 440), 80, 80);
				Kit.Look(gift, gift.name);
				var data = gift.AddComponent<MainMenuGift>();
				data.price = prices[g / 3];
				data.description = qualities[g / 3] + " GIFT " + (g + 1) + " OF BIRTHDAY " + (c + 1);
				data.lockedTexture = new Texture2D(1, 1) { name = gift.name + "Locked" };
				data.unlockedTexture = new Texture2D(1, 1) { name = gift.name + "Unlocked" };
				var ev = gift.AddComponent<ButtonEvent>();
				ev.giftDescriptionLabel = description;
				ev.giftPriceLabel = price;
				ev.copiedGiftParent = preview;
				gift.AddComponent<UIButtonActivate>().target = giftPanel;
				gift.AddComponent<Animation>().AddClip(new AnimationClip("GiftIdle", 1f) { wrapMode = WrapMode.Loop }, "GiftIdle");
				gift.AddComponent<AnimationCustomizer>().randomizeAtStart = true;
			}
		}

		// Page 2: the birthdays; pages 3-5: the level buttons of birthdays 1-3.
		var bdays = new GameObject[3];
		for (int b = 0; b < 3; b++)
		{
			var bday = Kit.Button("Button_Bday" + (b + 1), root, 2 * MenuPageGap + 240, 600 - 120 * b, 160);
			bday.relatedTutorial = tutorial;
			bday.birthdayLockedPopup = bdayLocked;
			bday.noMoneyPopupAudio = noMoneyAudio;
			if (b > 0) Kit.Label("Lock", bday.transform, 2 * MenuPageGap + 350, 600 - 120 * b, "LOCKED");
			bdays[b] = bday.gameObject;
		}
		var backs = new GameObject[4];
		var levelParents = new Transform[3];
		for (int p = 2; p < 6; p++)
		{
			var back = Kit.Button("CollectionButton", root, p * MenuPageGap + 240, 60);
			back.targetCollection = p == 2 ? -1 : 2;
			backs[p - 2] = back.gameObject;
			if (p == 2) continue;
			levelParents[p - 3] = Kit.Ui("Birthday" + (p - 2) + "Levels", root, p * MenuPageGap + 240, 400).transform;
			for (int l = 0; l < (p == 3 ? 40 : 30); l++)
				Kit.Button("Button_Level_Unlocked", levelParents[p - 3], p * MenuPageGap + 60 + 90 * (l % 5), 700 - 70 * (l / 5), 80, 56).relatedTutorial = tutorial;
		}

		// The scripts that run the menu.
		var tweener = Kit.Obj("CollectionTweener").AddComponent<CollectionTweener>();
		tweener.menuRoot = root;
		tweener.pagePositions = Enumerable.Range(0, 6).Select(p => root.position - new Vector3(p * MenuPageGap, 0, 0)).ToArray();
		tweener.collectionStrip = strip;
		tweener.collectionPositions = Enumerable.Range(0, 3).Select(c => new Vector3(ui.position.x - 480 * c, 0, 0)).ToArray();
		// The strip's positions are world positions with the menu on the collection page. Start puts
		// the strip there before it moves the menu, so the menu starts on the page Start shows.
		root.position = tweener.pagePositions[CollectionTweener.autoStartCollectionTweenIndex >= 0 ? 1 : 0];

		var pages = Kit.Obj("BirthdayPageManager").AddComponent<BirthdayPageManager>();
		pages.birthday2Button = bdays[1];
		pages.birthday3Button = bdays[2];
		pages.levelButtonParents = levelParents;

		var input = Engine.SceneObjects().First(g => g.name == "AndroidInput").GetComponent<AndroidInput>();
		Kit.SetField(input, "mainMenuMover", mover);
		Kit.SetField(input, "birthdaysBackButton", backs[0]);
		Kit.SetField(input, "birthday1BackButton", backs[1]);
		Kit.SetField(input, "birthday2BackButton", backs[2]);
		Kit.SetField(input, "birthday3BackButton", backs[3]);

		Kit.Obj("MainMenuDataContainer").AddComponent<MainMenuDataContainer>().giftPanel = giftPanel;
		var inventory = Kit.Obj("PlayerInventory").AddComponent<PlayerInventory>();
		inventory.CoinLabels = coinLabels;
		inventory.HintLabels = new[] { hintLabel };
		Kit.Music("musMenu", sound.gameObject);
		Kit.Obj("IABManager").AddComponent<IABManager>().publicKey = "BILLING_PUBLIC_KEY";

		var facebook = Kit.Obj("FacebookSceneClient").AddComponent<FacebookSceneClient>();
		facebook.facebookConnectButton = fbConnect;
		facebook.facebookLogoutButton = fbLogout;
		facebook.giftReceivedRowPrefab = MenuRow("GiftReceivedRow", "GiftReceivedButton");
		facebook.requestReceivedRowPrefab = MenuRow("RequestReceivedRow", "RequestReceivedButton");
		facebook.receivedRowsParent = rows;

		var heyzap = Kit.Prefab("Heyzap");
		heyzap.AddComponent<Interstitials>();
		var tools = Kit.Prefab("MCTools");
		tools.AddComponent<MCTools>();
		var first = Kit.Obj("FirstRunInitializer").AddComponent<FirstRunInitializer>();
		first.heyzapPrefab = heyzap;
		first.mcPrefab = tools;
		first.ratePanel = rate;
		first.menuTutorial = tutorial;

		MenuPopup(uiCamera);

		// MenuScript's 3D pages: far below the UI, on a layer no camera of this scene sees.
		var bg = Kit.Obj("Bg", null, 0, -5000, 1);
		bg.transform.localScale = new Vector3(1, 1000, 1);
		Kit.Look(bg, "Bg");
		Kit.Look(Kit.Obj("CocukKafa", Kit.Obj("MainMenu", null, 0, -5000).transform, 0, 2), "CocukKafa");
		Kit.Obj("BirthdayMenu", null, 6, -5000);
		Kit.Obj("LevelMenu", null, 6, -5000);
		var levelTmp = Kit.Obj("levelTmp", null, 0, -6000);
		Kit.Look(levelTmp, "LevelButton");
		Kit.Obj("no", levelTmp.transform).AddComponent<TextMesh>();
		Kit.Obj("hint", levelTmp.transform);
		var menuScript = Kit.Obj("MenuScript").AddComponent<MenuScript>();
		menuScript.gridWidth = 1.2f;
		menuScript.gridHeight = 1f;
	}

	/// <summary>A hidden panel in front of the pages: a screen-wide collider behind its widgets, its
	/// title, and a button "Close<name>" that hides it.</summary>
	static GameObject MenuPanel(string name, Transform ui, string title, bool closes = true)
	{
		var panel = Kit.Collider(Kit.Ui(name, ui, 240, 400), 480, 800);
		panel.GetComponent<BoxCollider>().center = new Vector3(0, 0, 1);
		if (title != null) Kit.Label(name + "Text", panel.transform, 240, 560, title);
		if (closes && title != null) MenuToggle("Close" + name, panel.transform, 240, 340, panel, false);
		return Kit.Off(panel);
	}

	/// <summary>Moves a panel (built at z 0, its collider behind its widgets) nearer to the UI camera,
	/// in front of the pages.</summary>
	static void MenuFront(GameObject panel, float z) { panel.transform.position += new Vector3(0, 0, z); }

	/// <summary>A button that shows (state true) or hides its target (UIButtonActivate).</summary>
	static void MenuToggle(string name, Transform parent, float x, float y, GameObject target, bool state)
	{
		var activate = Kit.Button(name, parent, x, y).gameObject.AddComponent<UIButtonActivate>();
		activate.target = target;
		activate.state = state;
	}

	/// <summary>A received-request row: its "Label" and its button.</summary>
	static GameObject MenuRow(string name, string button)
	{
		var row = Kit.Prefab(name);
		row.layer = Kit.UiLayer;
		Kit.Obj("Label", row.transform, -80, 0).AddComponent<UILabel>();
		var go = Kit.Collider(Kit.Obj(button, row.transform, 160, 0), 120, 40);
		go.AddComponent<UIButton>();
		go.AddComponent<ButtonEvent>();
		Kit.Obj("Label", go.transform).AddComponent<UILabel>().text = button;
		return row;
	}

	/// <summary>The house ad: its own camera above the UI camera, seeing only the popup layer, in a
	/// region of the world of its own.</summary>
	static void MenuPopup(UICamera uiCamera)
	{
		var go = Kit.Cam("PopupCamera", "Untagged", new Vector3(3000, 10000, -10), Screen.height / 2f, 1 << Kit.PopupLayer, 2).gameObject;
		go.layer = Kit.PopupLayer;
		Kit.Anim(go, "popup_coming", "popup_going");
		var popup = go.AddComponent<Popup>();
		popup.pubUICam = uiCamera;
		popup.bgObj = Kit.Obj("PopupBg", go.transform, 0, 0, 11);
		Kit.Look(popup.bgObj, "PopupBg");
		var window = Kit.Obj("PopupWindow", go.transform, 0, 0, 10);
		popup.popupObj = window;
		popup.Text = Kit.Obj("Text", window.transform, 0, 150).AddComponent<TextMesh>();
		popup.Icon = Kit.Collider(Kit.Obj("PopupIcon", window.transform, 0, 30), 120, 120);
		popup.Banner = Kit.Collider(Kit.Obj("PopupBanner", window.transform, 0, 250), 440, 100);
		var yes = Kit.Collider(Kit.Obj("PopupYes", window.transform, -100, -120), 160, 60);
		var no = Kit.Collider(Kit.Obj("PopupNo", window.transform, 100, -120), 160, 60);
		foreach (var part in new[] { popup.Icon, popup.Banner, yes, no }) Kit.Look(part, part.name);
		popup.TextYes = Kit.Obj("TextYes", yes.transform).AddComponent<TextMesh>();
		popup.TextNo = Kit.Obj("TextNo", no.transform).AddComponent<TextMesh>();
	}
}
