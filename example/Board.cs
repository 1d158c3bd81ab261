// The box board as ActionScene, ArcadeScene and Game hold it: GridManager with every object it has
// wired, the box prefab (Fitil and bonus-time children), its effects, labels, sounds and the game
// over overlay. Art is blank.
using UnityEngine;

static class Board
{
	/// <summary>Builds the board; UI labels and buttons go under ui, in the free strip below the board.</summary>
	public static GridManager Build(Transform ui, string cameraTag)
	{
		Kit.BoardCam(cameraTag);
		var gmGo = Kit.Obj("GridManager");
		gmGo.tag = "GridManager";
		var gm = gmGo.AddComponent<GridManager>();
		// The swap's own match check runs before the 0.15 s swap move ends, so a line explodes
		// and a swap that makes none goes back at once.
		gm.boxAnimationDuration = 0.1f;
		gm.gameArea = Kit.Obj("GameArea").transform;

		var box = Kit.Prefab("Box");
		box.tag = "Box";
		Kit.Look(box, "Box");
		Kit.Collider(box, 0.01f, 0.01f, 0.5f);
		var boxScript = box.AddComponent<BoxGameObject>();
		Kit.Obj("Fitil", box.transform);
		boxScript.bonusTime = Kit.Obj("BonusTime", box.transform);
		gm.boxPrefab = box;
		gm.boxMaterialArray = new[] { Kit.Mat("Red"), Kit.Mat("Yellow"), Kit.Mat("Blue"), Kit.Mat("Green"), Kit.Mat("Teal"), Kit.Mat("Purple"), Kit.Mat("Gray") };
		gm.specialFlamePrefab = Kit.Prefab("Special_Flame");
		gm.specialStarPrefab = Kit.Prefab("Special_Star");
		gm.specialHyperPrefab = Kit.Prefab("Special_Hyper");
		gm.explosionObject = Effect("Explosion", 0.5f);
		gm.explosionParticle = Effect("ExplosionParticle", 1f);
		gm.explosionParticle.AddComponent<ParticleSystem>();
		Kit.Sound(gm.explosionParticle, "sparkle", 0.5f);
		gm.explosionParticle.AddComponent<PlaySoundOnStart>();
		var ribbon = Effect("Ribbon", 0.35f);
		ribbon.AddComponent<LineRenderer>();
		gm.ribbonLineRendererPrefab = ribbon;
		var scoreLabel = Effect("ScoreLabelContainer", 1f);
		Kit.Obj("ScoreLabel", scoreLabel.transform).AddComponent<UILabel>();
		gm.scoreLabelPrefab = scoreLabel;
		var combo = Kit.Prefab("ComboLabelContainer");
		var comboLabel = Kit.Obj("ComboLabel", combo.transform);
		comboLabel.AddComponent<UILabel>();
		comboLabel.AddComponent<AnimatedColor>();
		gm.comboTextLabel = combo;
		var coin = Kit.Prefab("Coin");
		coin.AddComponent<Rigidbody>();
		coin.AddComponent<Coin>().explosionObject = Effect("CoinExplosion", 0.5f);
		coin.GetComponent<Coin>().explosionObject.AddComponent<ParticleEmitter>();
		gm.coin = coin;
		gm.hintPrefab = Kit.Prefab("Hint");
		gm.verticalHint = Kit.Obj("VerticalHint", null, 5000, 5000, 5000);
		gm.horizontalHint = Kit.Obj("HorizontalHint", null, 5000, 5000, 5000);

		var star = Kit.Obj("ComboStar", null, 2.6f, 7.2f, -1);
		gm.starRendenderer = Kit.Look(star, "Star");
		gm.starAnimation = Kit.Anim(star, "StarPulse");
		gm.starMiddlePart = Kit.Obj("StarMiddle", star.transform);
		gm.starExtensionPart = Kit.Obj("StarExtension", star.transform);
		gm.multiplierTextGo = Kit.Obj("MultiplierText", star.transform);
		gm.multiplierTextGo.AddComponent<TextMesh>().text = "X1";
		gm.coinTextGo = Kit.Obj("CoinText", null, -2.6f, 7.2f, -1);
		gm.coinTextGo.AddComponent<TextMesh>();

		gm.last10SecondsAudio = new AudioClip("last10seconds", 10f);
		gm.bonusTimeAudio = new AudioClip("bonusTime", 1f);
		var sounds = Kit.Obj("Sounds");
		gm.explosionAudioSources = new AudioSource[5];
		for (int i = 0; i < 5; i++) gm.explosionAudioSources[i] = Kit.Sound(Kit.Obj("Explosion" + (i + 1), sounds.transform), "explosion" + (i + 1), 0.5f);
		gm.bombAudio = Kit.Sound(Kit.Obj("Bomb", sounds.transform), "bomb");
		gm.boxSwapAudio = Kit.Sound(Kit.Obj("BoxSwap", sounds.transform), "boxSwap", 0.3f);
		gm.hyperExplosionAudio = Kit.Sound(Kit.Obj("HyperExplosion", sounds.transform), "hyperExplosion");

		// The strip along the top of the screen: score, time and the combo bar (labels only).
		gm.scoreTextGo = Kit.Label("ScoreText", ui, 100, 780, "SCORE: 0").gameObject;
		var time = Kit.Label("TimeText", ui, 400, 780, "02:01");
		// The warning clip runs through the last 11 s; its event plays the last-10-seconds sound
		// when 10 s are left.
		var warning = new AnimationClip("TimeWarning", 11f);
		warning.AddEvent(new AnimationEvent { functionName = "PlayClip", time = 1f });
		Kit.Anim(time.gameObject).AddClip(warning, warning.name);
		time.gameObject.AddComponent<AnimationEvents>().last10secondsaudio = gm.last10SecondsAudio;
		gm.timeTextGo = time.gameObject;
		gm.timeFilledSprite = Kit.Ui("TimeBar", ui, 400, 765).AddComponent<UIFilledSprite>();
		gm.xpFilledSprite = Kit.Ui("ComboBar", ui, 240, 765).AddComponent<UIFilledSprite>();
		gm.xpFilledSprite.fillAmount = 0;
		gm.canvas = Kit.Off(Kit.Ui("LowTimeCanvas", ui, 240, 400));

		// The game over overlay: its labels, and the coin pool that flies coins to the coin label.
		var over = Kit.Ui("GameOverOverlay", ui, 240, 150);
		gm.gameOverOverlay = Kit.Anim(over, "GameOverShow");
		gm.scoreLabel = Kit.Label("GameOverScore", over.transform, 240, 250, "SCORE: 0");
		gm.highScoreLabel = Kit.Label("GameOverHighScore", over.transform, 240, 230, "HIGHSCORE: 0");
		gm.coinsLabel = Kit.Label("GameOverCoins", over.transform, 240, 210, "TOTAL COINS: 0");
		Kit.Anim(gm.coinsLabel.gameObject, "animCoinLabelIncrease", "animCoinLabelDecrease");
		gm.highScoreMadeLabel = Kit.Off(Kit.Label("HighScoreMade", over.transform, 240, 190, "NEW HIGHSCORE!").gameObject);
		Kit.Anim(gm.highScoreMadeLabel, "HighScoreMade");
		var pool = Kit.Off(Kit.Ui("CachedCoinPool", over.transform, 120, 170));
		var poolScript = pool.AddComponent<CachedCoinPool>();
		var flyingCoin = Kit.Prefab("FlyingCoin");
		Kit.Look(flyingCoin, "Coin");
		flyingCoin.layer = Kit.UiLayer;
		poolScript.coinPrefab = flyingCoin;
		poolScript.startPoint = pool.transform;
		poolScript.coinTarget = gm.coinsLabel.transform;
		gm.cachedCoinPool = pool;

		// A met goal's panel; its proceed button puts time back to normal and hides it.
		gm.goalPanel = Kit.Off(Kit.Ui("GoalPanel", ui, 240, 160));
		gm.goalHeaderLabel = Kit.Label("GoalHeader", gm.goalPanel.transform, 240, 200);
		gm.goalDescriptionLabel = Kit.Label("GoalDescription", gm.goalPanel.transform, 240, 180);
		var proceed = Kit.Button("GoalProceedButton", gm.goalPanel.transform, 240, 140);
		var hide = proceed.gameObject.AddComponent<UIButtonActivate>();
		hide.target = gm.goalPanel;
		hide.state = false;
		return gm;
	}

	/// <summary>A prefab that removes itself (FloatingLabel) a little after it appears.</summary>
	static GameObject Effect(string name, float life)
	{
		var go = Kit.Prefab(name);
		go.AddComponent<FloatingLabel>().destroyDelay = life;
		return go;
	}
}
