// Scene "Game", the puzzle level: the box board, GameScript with GameButton and its 3D buttons, the
// level tutorials, three gift boxes (GiftBoxEventHandler, GiftGenerator and the gift prefabs it
// hands out), the level-finish buttons and the hint shop. Art is blank.
using System.Linq;
using UnityEngine;

static partial class Scenes
{
	static void Game()
	{
		UICamera uiCamera;
		var ui = Common(out uiCamera);
		// The level's goal: a few swaps' score (GameScript ends the level when the board meets it).
		Board.Build(ui, "Camera").goalScore = 30;
		Kit.BoardCam("MainCamera");
		Buttons3D("BtnReplay", "BtnUndo", "BtnHint", "BtnGameBack");
		Kit.Obj("TopListScript").AddComponent<TopListScript>();
		Kit.Music("musGame1");

		// The level's background, behind the board: the next blank texture on every new level.
		var background = Kit.Obj("Background", null, 0, 1.6f, 5);
		Kit.Look(background, "Background");
		Kit.SetField(background.AddComponent<TextureRandomizer>(), "textures",
			Enumerable.Range(0, 3).Select(i => new Texture2D(1, 1) { name = "Background" + i }).ToArray());

		var inventory = Kit.Obj("PlayerInventory").AddComponent<PlayerInventory>();
		inventory.CoinLabels = new[] { Kit.Label("CoinCount", ui, 180, 795, "0") };
		inventory.HintLabels = new[] { Kit.Label("HintCount", ui, 300, 795, "0") };

		var tutorial1 = GameTutorial("TutorialLevel1", ui, "2SelectGift", "3GoToCollection");
		var tutorial2 = GameTutorial("TutorialLevel2", ui, "3Undo", "4Undo");
		var tutorial3 = GameTutorial("TutorialLevel3", ui, "1UseHint");

		// The hint shop: its buttons in front of the strip's other buttons; the no-money popup sits
		// outside it, since the shop closes as the popup opens.
		var noMoney = Popup("NoMoneyPopup", ui, 170, "NOT ENOUGH COINS");
		var noMoneyAudio = Kit.Sound(noMoney, "noMoney");
		var shop = Kit.Ui("HintShop", ui, 240, 100);
		var shopButtons = new[] { "ButtonBuy1Hint", "ButtonBuy5Hint", "ButtonBuy10Hint", "ButtonBuy50Hint" }
			.Select((n, i) => Kit.Button(n, shop.transform, 60 + 120 * i, 135, 100, 24))
			.Concat(new[] { Kit.Button("ButtonCloseHintShop", shop.transform, 420, 40, 100, 30) });
		foreach (var b in shopButtons)
		{
			b.hintShopRoot = shop.transform;
			b.noMoneyPopup = noMoney;
			b.noMoneyPopupAudio = noMoneyAudio;
		}
		shop.transform.position += new Vector3(0, 0, -5);
		Kit.Off(shop);

		var gameGo = Kit.Obj("GameScript");
		var game = gameGo.AddComponent<GameScript>();
		var buttons = gameGo.AddComponent<GameButton>();
		game.tutorialLevel2 = buttons.tutorialLevel2 = tutorial2;
		buttons.tutorialLevel3 = tutorial3;
		buttons.hintShopRoot = shop.transform;
		game.birthdayFinishedPanel = Popup("BirthdayFinishedPanel", ui, 160, "BIRTHDAY FINISHED!");

		// Gifts: the prefabs GiftGenerator hands out, also the Resources GiftLoader and
		// GiftBoxEventHandler load.
		var gifts = new GameObject[3][];
		for (int c = 0; c < 3; c++)
			gifts[c] = Enumerable.Range(0, 10).Select(g => GiftPrefab("Gift" + c + "_" + g)).ToArray();
		var giftCoin = GiftPrefab("GiftCoin");
		Kit.Obj("Label", giftCoin.transform).AddComponent<UILabel>();
		var generator = Kit.Obj("GiftGenerator").AddComponent<GiftGenerator>();
		generator.tutorialLevel1 = tutorial1;
		generator.congratsScreen = Popup("CongratsScreen", ui, 170, "CONGRATULATIONS! +500");
		Kit.SetField(generator, "firstBirthdayGifts", gifts[0]);
		Kit.SetField(generator, "secondBirthdyGifts", gifts[1]);
		Kit.SetField(generator, "thirdBirthdayGifts", gifts[2]);
		Kit.SetField(generator, "giftCoin", giftCoin);
		Kit.Obj("GiftLoader").AddComponent<GiftLoader>();

		// Opened gifts go to layer GiftLayer, seen by their own camera in front of the UI.
		Kit.Cam("GiftCamera", "Untagged", new Vector3(1000, 0, -10), Screen.height / 2f, 1 << Kit.GiftLayer, 2);

		// The gift boxes, below the 3D buttons, and what shows once one is opened. The boxes and
		// SELECT YOUR GIFT are hidden until the level is finished.
		var handlerGo = Kit.Ui("GiftBoxes", ui, 240, 215);
		var handler = handlerGo.AddComponent<GiftBoxEventHandler>();
		handler.giftBoxes = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			float x = 100 + 140 * i;
			var box = Kit.Button("GiftBox" + i, handlerGo.transform, x, 215, 100, 60).gameObject;
			Kit.Look(Kit.Ui("GiftBoxCover", box.transform, x, 230), "GiftBoxCover");
			var boxBase = Kit.Ui("GiftBoxBase", box.transform, x, 205);
			Kit.Look(Kit.Ui("BaseBack", boxBase.transform, x, 205), "BaseBack");
			Kit.Look(Kit.Ui("BaseFront", boxBase.transform, x, 205), "BaseFront");
			handler.giftBoxes[i] = Kit.Off(box);
		}
		var confetti = Kit.Ui("ConfettiParticleSystem", ui, 240, 215).AddComponent<ParticleSystem>();
		confetti.playOnAwake = false;
		handler.confettiParticleSystem = confetti;
		handler.giftOpeningAudio = new AudioClip("giftOpening", 1f);
		handler.gameFinishedOverlayAnimation = Kit.Anim(Kit.Ui("GameFinishedOverlay", ui, 240, 215), "GameFinishedShow");
		handler.selectYourGiftLabel = Kit.Off(Kit.Label("SelectYourGift", ui, 240, 170, "SELECT YOUR GIFT").gameObject);
		handler.undoButton = Engine.SceneObjects().First(g => g.name == "BtnUndo");
		handler.hintButton = Engine.SceneObjects().First(g => g.name == "BtnHint");

		var finish = Kit.Ui("LevelFinishMenuButtons", ui, 240, 70);
		handler.nextLevelButton = Kit.Button("ButtonNext", finish.transform, 60, 100).gameObject;
		Kit.Button("ButtonRestart", finish.transform, 180, 100);
		Kit.Button("BtnReplay", finish.transform, 300, 100);
		Kit.Button("ButtonHome", finish.transform, 420, 100);
		Kit.Button("ButtonCollection", finish.transform, 240, 40).relatedTutorial = tutorial1;
		handler.levelFinishMenuButtons = Kit.Off(finish);

		// The testers' shortcut to the next level.
		var nextTest = Kit.Collider(Kit.Ui("NextLevelButtonTEST", ui, 440, 165), 60, 24);
		Kit.Label("Label", nextTest.transform, 440, 165, "NEXT");
		nextTest.AddComponent<NextLevelButtonTEST>();
	}

	/// <summary>A hidden popup label with a button "Close<name>" that hides it.</summary>
	static GameObject Popup(string name, Transform ui, float y, string text)
	{
		var popup = Kit.Label(name, ui, 240, y, text).gameObject;
		MenuToggle("Close" + name, popup.transform, 240, 140, popup, false);
		return Kit.Off(popup);
	}

	/// <summary>A tutorial (its name selects it) whose items are hidden labels named after the steps.</summary>
	static Tutorial GameTutorial(string name, Transform ui, params string[] steps)
	{
		var go = Kit.Ui(name, ui, 240, 330);
		var tutorial = go.AddComponent<Tutorial>();
		tutorial.items = steps.Select(s => Kit.Off(Kit.Label(s, go.transform, 240, 330, s).gameObject).transform).ToArray();
		return tutorial;
	}

	static GameObject GiftPrefab(string name)
	{
		var gift = Kit.Prefab(name);
		Kit.Look(gift, name);
		Engine.RegisterResource("Gifts/" + name, gift);
		return gift;
	}
}
