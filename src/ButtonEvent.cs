/*
 * Handles clicks, submits and activations for the game's UI buttons. Each button carries a
 * ButtonEvent, and the handler picks its action from the name of that GameObject rather than from
 * a separate handler per button. OnClick switches on base.name to load scenes, spend coins or
 * hints, advance tutorials, open gift boxes, start store purchases and send Facebook requests. If
 * the clicked object also carries a MainMenuGift, OnClick then fills the gift panel and spawns a
 * preview copy, which is held in a static field so another ButtonEvent, such as the buy or close
 * button, can destroy it. OnSubmit and Start serve the profile-name input, and OnActivate switches
 * highscore boards and scopes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

public class ButtonEvent : MonoBehaviour
{

    /// <summary>
    /// Backing value for LevelNum; the "Button_Level_Unlocked" click stores it under the
    /// "LevelToTest" preference before the game scene loads.
    /// </summary>
    private int levelNum = 0;

    #region Member-Variables

    /// <summary>
    /// Static rather than per instance: the gift button that spawns the preview copy and the buy or
    /// close button that destroys it are different ButtonEvent components, so they must share one
    /// slot. Only one copy is tracked at a time; a new spawn overwrites the reference.
    /// </summary>
    private static GameObject giftCopy;

    public GameObject shop;

    public UILabel giftDescriptionLabel;

    public UILabel giftPriceLabel;

    public Transform hintShopRoot;

    public Transform copiedGiftParent;

    public GameObject actionHighScoreList;

    public GameObject arcadeHighScoreList;

    public UILabel listNameLabel;

    public GameObject birthdayLockedPopup;

    public GameObject noMoneyPopup;

    public AudioSource noMoneyPopupAudio;

    public Tutorial relatedTutorial;

    public Tutorial mainMenuTutorial;

    public GameObject optionsPanel;

    /// <summary>
    /// Collection index passed to CollectionTweener.GoToCollection when a "CollectionButton" is
    /// clicked.
    /// </summary>
    public int targetCollection;

    /// <summary>
    /// Suffix for the in-app product id of "BuyoutButton"; a value of 2 gives the product
    /// "unlock2".
    /// </summary>
    public int collectionSku;

    public GameObject scoreFacebookSuccess;

    /// <summary>
    /// Replaced by a scene lookup of "CantSendPopup" each time the popup is shown or closed, so any
    /// value set beforehand is not kept.
    /// </summary>
    public GameObject cantSendPanel;

    #endregion

    internal int LevelNum
    {
        get
        {
            return this.levelNum;
        }
        set
        {
            this.levelNum = value;
        }
    }

    /// <summary>
    /// Normalises a submitted profile name to upper-case ASCII and stores it in three places: the
    /// input field, FacebookSceneClient.playerName and the "ProfileName" preference. Only the
    /// object named "ProfileName" reacts.
    /// </summary>
    private void OnSubmit()
    {
        if (base.name == "ProfileName")
        {
            UIInput component = base.GetComponent<UIInput>();
            // An empty field or the placeholder text becomes "Player" plus a random number; the
            // int overload of Random.Range excludes its upper bound, so the number runs from 0 to
            // 9998.
            if (component.text == string.Empty || component.text == "PROFILE NAME")
            {
                component.text = "Player" + UnityEngine.Random.Range(0, 9999);
            }
            // Lower-casing first means most of the upper-case replacements below find nothing left
            // to replace. For example, "şöför" becomes "sofor" and is stored as "SOFOR".
            string text = component.text.ToLowerInvariant();
            string newValue = text;
            newValue = text.Replace('ç', 'c');
            newValue = newValue.Replace('ı', 'i');
            newValue = newValue.Replace('ğ', 'g');
            newValue = newValue.Replace('ö', 'o');
            newValue = newValue.Replace('ş', 's');
            newValue = newValue.Replace('ü', 'u');
            newValue = newValue.Replace('â', 'a');

            newValue = newValue.Replace('Ç', 'c');
            newValue = newValue.Replace('İ', 'i');
            newValue = newValue.Replace('Ğ', 'g');
            newValue = newValue.Replace('Ö', 'o');
            newValue = newValue.Replace('Ş', 's');
            newValue = newValue.Replace('Ü', 'u');
            newValue = newValue.Replace('â', 'a');
            base.GetComponent<UIInput>().text = newValue.ToUpperInvariant();
            FacebookSceneClient.playerName = newValue.ToUpperInvariant();


            // Advances the main tutorial only while it is showing its profile-name step, so
            // submitting the name at any other time leaves the tutorial where it is.
            if (this.relatedTutorial.IsPlaying() && this.relatedTutorial.CurrentItemName() == "1ProfileName")
            {
                base.StartCoroutine(this.relatedTutorial.NextItem(0f));
            }
            PlayerPrefs.SetString("ProfileName", newValue.ToUpperInvariant());
        }
    }

    /// <summary>
    /// Sets up the initial state of the buttons that depend on a saved name or on the Facebook
    /// session.
    /// </summary>
    private void Start()
    {
        if (base.name == "ProfileName")
        {
            // Without a saved name, a random "PLAYER" default from 1 to 9998 is shown. It is not
            // saved here; it is only written to preferences once OnSubmit runs.
            base.GetComponent<UIInput>().text = PlayerPrefs.GetString("ProfileName", "PLAYER" + UnityEngine.Random.Range(1, 9999)).ToUpperInvariant();
        }
        // The logout button is hidden when there is no valid session; with a valid session it
        // keeps whatever active state the scene gave it.
        if (base.name == "Button_Facebook_Logout" && !FacebookAndroid.isSessionValid())
        {
            base.gameObject.SetActive(false);
        }
        if (base.name == "Button_Facebook" && !FacebookAndroid.isSessionValid())
        {
            base.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Dispatches on the GameObject's name, so renaming a button in the scene changes or removes
    /// its behaviour. After the switch, any clicked object that also has a MainMenuGift opens the
    /// gift panel. The only exit before that step is an already-opened gift box.
    /// </summary>
    private void OnClick()
    {
        switch (base.name)
        {
            case "CollectionButton":
                CollectionTweener.Instance.GoToCollection(this.targetCollection);
                break;
            case "BtnReplay":
                // Turns off texture changes and flags a repeat before reloading the same level;
                // "ButtonNext" sets canChange back to true.
                TextureRandomizer.canChange = false;
                TextureRandomizer.isRepeat = true;
                // Saves the music's playback position before leaving the scene;
                // "Button_BackToMain" and "ButtonHighscore" do the same through the legacy audio
                // shortcut.
                Settings.SaveMusicTime(GameObject.Find("Music").GetComponent<AudioSource>());
                base.StartCoroutine(AsyncLoading.Load("Game", "LoadingPanel", ThreadPriority.High));
                break;
            // Undo works in the second-level tutorial; the checks below advance it when its
            // current step is either of the two undo steps.
            case "BtnUndo":
                GameScript.instance.MakeUndo();
                if (GameButton.instance.tutorialLevel2.IsPlaying() && GameButton.instance.tutorialLevel2.CurrentItemName() == "3Undo")
                {
                    base.StartCoroutine(GameScript.instance.tutorialLevel2.NextItem(0f));
                }
                if (GameButton.instance.tutorialLevel2.IsPlaying() && GameButton.instance.tutorialLevel2.CurrentItemName() == "4Undo")
                {
                    base.StartCoroutine(GameScript.instance.tutorialLevel2.NextItem(0f));
                }
                break;
            case "BtnHint":
                // The first hint in a level costs one stored hint and sets the "level{n}hintused"
                // flag (for example "level5hintused" for level 5). Later presses in that level
                // show the hint again without spending.
                if (PlayerPrefs.GetInt("level" + GameScript.instance.levelToPlay + "hintused") == 0)
                {
                    if (PlayerInventory.Instance.SpendHint())
                    {
                        GameScript.instance.ShowHint();
                        PlayerPrefs.SetInt("level" + GameScript.instance.levelToPlay + "hintused", 1);
                    }
                    else
                    {
                        // No hints left: the hint shop opens instead and the flag stays 0, so the
                        // next press tries to spend again.
                        GameButton.instance.hintShopRoot.gameObject.SetActive(true);
                    }
                }
                else
                {
                    GameScript.instance.ShowHint();
                }
                if (GameButton.instance.tutorialLevel3.IsPlaying() && GameButton.instance.tutorialLevel3.CurrentItemName() == "1UseHint")
                {
                    base.StartCoroutine(GameButton.instance.tutorialLevel3.NextItem(0f));
                }
                break;
            case "BtnGameBack":
                GameButton.instance.guiLock = true;
                base.StartCoroutine(AsyncLoading.Load("Menu", "LoadingPanel", ThreadPriority.High));
                break;
            // The three gift-box cases differ only in the index passed to CreateGift and to
            // giftBoxes. The shared boxOpened flag lets just the first box clicked open; after
            // that, clicks on any box return before the gift-panel step at the end of OnClick.
            case "GiftBox0":
                if (!GiftBoxEventHandler.instance.boxOpened)
                {
                    Debug.Log("First box");
                    // Removing this box's collider stops it from receiving further clicks.
                    UnityEngine.Object.Destroy(base.GetComponent<BoxCollider>());

                    if (Settings.IsSound())
                    {
                        AudioSource.PlayClipAtPoint(GiftBoxEventHandler.instance.giftOpeningAudio, Vector3.zero);
                    }

                    GameObject gift = null;
                    // CreateGift places the new gift under this box's transform and hands it back
                    // through the ref argument, which SetLayerRecursively then needs to be
                    // non-null.
                    GiftGenerator.Instance.CreateGift(transform, 0, ref gift);
                    // Moves the gift and every child to layer 10 in one pass.
                    SetLayerRecursively(gift, 10);
                    GiftBoxEventHandler.instance.selectYourGiftLabel.SetActive(false);
                    GiftBoxEventHandler.instance.levelFinishMenuButtons.SetActive(true);
                    GiftBoxEventHandler.instance.StartAnimations(GiftBoxEventHandler.instance.giftBoxes[0] as GameObject);
                    // Progress is saved only once a box is opened, after the end-of-level buttons
                    // are shown.
                    AssemblyCSharp.Player.SavePuzzleLevelProgress();
                    GiftBoxEventHandler.instance.boxOpened = true;
                }
                else
                {
                    return;
                }
                break;
            case "GiftBox1":
                if (!GiftBoxEventHandler.instance.boxOpened)
                {
                    Debug.Log("Second box");
                    UnityEngine.Object.Destroy(base.GetComponent<BoxCollider>());

                    if (Settings.IsSound())
                    {
                        AudioSource.PlayClipAtPoint(GiftBoxEventHandler.instance.giftOpeningAudio, Vector3.zero);
                    }

                    GameObject gift = null;
                    GiftGenerator.Instance.CreateGift(transform, 1, ref gift);
                    SetLayerRecursively(gift, 10);
                    GiftBoxEventHandler.instance.selectYourGiftLabel.SetActive(false);
                    GiftBoxEventHandler.instance.levelFinishMenuButtons.SetActive(true);
                    GiftBoxEventHandler.instance.StartAnimations(GiftBoxEventHandler.instance.giftBoxes[1] as GameObject);
                    AssemblyCSharp.Player.SavePuzzleLevelProgress();
                    GiftBoxEventHandler.instance.boxOpened = true;
                }
                else
                {
                    return;
                }
                break;
            case "GiftBox2":
                if (!GiftBoxEventHandler.instance.boxOpened)
                {
                    Debug.Log("Third box");
                    UnityEngine.Object.Destroy(base.GetComponent<BoxCollider>());

                    if (Settings.IsSound())
                    {
                        AudioSource.PlayClipAtPoint(GiftBoxEventHandler.instance.giftOpeningAudio, Vector3.zero);
                    }

                    GameObject gift = null;
                    GiftGenerator.Instance.CreateGift(transform, 2, ref gift);
                    SetLayerRecursively(gift, 10);
                    GiftBoxEventHandler.instance.selectYourGiftLabel.SetActive(false);
                    GiftBoxEventHandler.instance.levelFinishMenuButtons.SetActive(true);
                    GiftBoxEventHandler.instance.StartAnimations(GiftBoxEventHandler.instance.giftBoxes[2] as GameObject);
                    AssemblyCSharp.Player.SavePuzzleLevelProgress();
                    GiftBoxEventHandler.instance.boxOpened = true;
                }
                else
                {
                    return;
                }
                break;
            // Resets the stored tutorial progress, closes the options panel and immediately starts
            // the main-menu tutorial again with no delay.
            case "ButtonResetTutorial":
                Tutorial.ResetTutorials();
                this.optionsPanel.SetActive(false);
                this.mainMenuTutorial.StartTutorial(0f);
                break;
            // Birthday page 1 opens without a check; pages 2 and 3 first require every gift of the
            // preceding page to be unlocked.
            case "Button_Bday1":
                CollectionTweener.Instance.currentCollection = 3;
                if (this.relatedTutorial.IsPlaying() && this.relatedTutorial.CurrentItemName() == "3FirstBirthday")
                {
                    base.StartCoroutine(this.relatedTutorial.NextItem(0.2f));
                }
                break;
            case "Button_Puzzle":
                FlurryAndroid.logEvent("PUZZLE_MODE");
                CollectionTweener.Instance.currentCollection = 2;
                if (this.relatedTutorial.IsPlaying() && this.relatedTutorial.CurrentItemName() == "2OpenPuzzle")
                {
                    base.StartCoroutine(this.relatedTutorial.NextItem(0.2f));
                }
                break;
            case "Button_Collection":
                CollectionTweener.Instance.currentCollection = 1;
                break;
            case "RateButton":
                Application.OpenURL("market://details?id=net.solnozo.birthdaygift");
                break;
            case "CollectionMenuButton":
                // Starts MoveMainMenu on every MainMenuMover on this object, so several movers run
                // in parallel, one coroutine each.
                MainMenuMover[] components = base.GetComponents<MainMenuMover>();
                MainMenuMover[] array = components;
                for (int i = 0; i < array.Length; i++)
                {
                    MainMenuMover mainMenuMover = array[i];
                    base.StartCoroutine(mainMenuMover.MoveMainMenu());
                }
                break;
            case "Button_Facebook_Logout":
                FacebookAndroid.logout();
                FacebookSceneClient.Instance.facebookLogoutButton.SetActive(false);
                FacebookSceneClient.Instance.facebookConnectButton.SetActive(true);
                break;
            case "GiftReceivedButton":
                // Removes the clicked gift row from the list before destroying it, then shows the
                // next queued row, if any, at index 0.
                FacebookSceneClient.Instance.receivedGiftsList.Remove(base.transform.parent.gameObject);
                UnityEngine.Object.Destroy(base.transform.parent.gameObject);
                if (FacebookSceneClient.Instance.receivedGiftsList.Count > 0)
                {
                    FacebookSceneClient.Instance.receivedGiftsList[0].SetActive(true);
                }
                break;
            // Accepts the most recent friend request. requestedGiftNames and requesteeIDs are read
            // and trimmed from the end in step, so they must stay the same length and both hold at
            // least one entry; an empty list makes the index or RemoveAt throw.
            case "RequestReceivedButton":
                if (GiftGenerator.Instance.IsGiftUnlocked(FacebookSceneClient.Instance.lastRequestedGiftName))
                {
                    // The overload rechecks that the gift is unlocked and, without a valid
                    // Facebook session, starts a login instead of sending.
                    this.SendGiftWithFacebook(FacebookSceneClient.Instance.requestedGiftNames[FacebookSceneClient.Instance.requestedGiftNames.Count - 1], FacebookSceneClient.Instance.requesteeIDs[FacebookSceneClient.Instance.requesteeIDs.Count - 1]);
                }
                else
                {
                    this.cantSendPanel = GameObject.Find("CantSendPopup");
                    // Enumerating a Transform yields its direct children; the popup is shown by
                    // activating each child, while the "CantSendPopup" object itself is only
                    // looked up.
                    foreach (Transform transform in this.cantSendPanel.transform)
                    {
                        transform.gameObject.SetActive(true);
                    }
                }
                // The request is consumed whether or not the gift could be sent, so a declined
                // send cannot be retried from this row.
                FacebookSceneClient.Instance.receivedGiftsList.Remove(base.transform.parent.gameObject);
                FacebookSceneClient.Instance.requesteeIDs.RemoveAt(FacebookSceneClient.Instance.requesteeIDs.Count - 1);
                FacebookSceneClient.Instance.requestedGiftNames.RemoveAt(FacebookSceneClient.Instance.requestedGiftNames.Count - 1);
                UnityEngine.Object.Destroy(base.transform.parent.gameObject);
                if (FacebookSceneClient.Instance.receivedGiftsList.Count > 0)
                {
                    FacebookSceneClient.Instance.receivedGiftsList[0].SetActive(true);
                }
                break;
            case "Button_Bday2":
                // Argument 1 checks the first birthday page's gifts; when they are not all
                // unlocked the locked popup shows and the shared no-money sound plays.
                if (BirthdayPageManager.Instance.IsAllBirthdayGiftsUnlocked(1))
                {
                    CollectionTweener.Instance.currentCollection = 4;
                }
                else
                {
                    this.birthdayLockedPopup.SetActive(true);
                    this.noMoneyPopupAudio.Play();
                }
                break;
            case "Button_Bday3":
                if (BirthdayPageManager.Instance.IsAllBirthdayGiftsUnlocked(2))
                {
                    CollectionTweener.Instance.currentCollection = 5;
                }
                else
                {
                    this.birthdayLockedPopup.SetActive(true);
                    this.noMoneyPopupAudio.Play();
                }
                break;
            case "Button_Action":
                FlurryAndroid.logEvent("ACTION_MODE");
                base.StartCoroutine(AsyncLoading.Load("ActionScene", "LoadingPanel", ThreadPriority.High));
                FlurryAndroid.logEvent("Action mode started");
                break;
            case "Button_Arcade":
                FlurryAndroid.logEvent("ARCADE_MODE");
                base.StartCoroutine(AsyncLoading.Load("ArcadeScene", "LoadingPanel", ThreadPriority.High));
                break;
            case "Button_Level_Unlocked":
                // The level button's LevelNum travels to the game scene only through the
                // "LevelToTest" preference.
                if (this.relatedTutorial.IsPlaying() && this.relatedTutorial.CurrentItemName() == "4FirstLevel")
                {
                    base.StartCoroutine(this.relatedTutorial.NextItem(0f));
                }
                PlayerPrefs.SetInt("LevelToTest", LevelNum);
                FlurryAndroid.logEvent("Level " + LevelNum + " started");
                Settings.SaveMusicTime(GameObject.Find("Music").GetComponent<AudioSource>());
                base.StartCoroutine(AsyncLoading.Load("Game", "LoadingPanel", ThreadPriority.High));
                break;
            case "Button_BackToMain":
                Settings.SaveMusicTime(GameObject.Find("Music").audio);
                base.StartCoroutine(AsyncLoading.Load("Menu", "LoadingPanel", ThreadPriority.High));
                break;
            case "Button_ReplayAction":
                base.StartCoroutine(AsyncLoading.Load("ActionScene", "LoadingPanel", ThreadPriority.High));
                break;
            case "ButtonHome":
                base.StartCoroutine(AsyncLoading.Load("Menu", "LoadingPanel", ThreadPriority.High));
                break;
            // After levels 39, 69 and 99 the birthday-finished panel is shown instead of moving on
            // with NextLevel.
            case "ButtonNext":
                TextureRandomizer.canChange = true;
                if (GameScript.instance.levelToPlay == 39 || GameScript.instance.levelToPlay == 69 || GameScript.instance.levelToPlay == 99)
                {
                    GameScript.instance.birthdayFinishedPanel.SetActive(true);
                }
                else
                {
                    // Looks up the GameScript by object name here, unlike the static instance used
                    // just above.
                    GameObject.Find("GameScript").GetComponent<GameScript>().NextLevel();
                }
                break;
            case "ButtonRestart":
                TextureRandomizer.canChange = false;
                Settings.SaveMusicTime(GameObject.Find("Music").GetComponent<AudioSource>());
                base.StartCoroutine(AsyncLoading.Load("Game", "LoadingPanel", ThreadPriority.High));
                break;
            case "ButtonCollection":
                if (this.relatedTutorial.IsPlaying() && this.relatedTutorial.CurrentItemName() == "3GoToCollection")
                {
                    base.StartCoroutine(this.relatedTutorial.NextItem(0f));
                }
                // A generated name containing "Gift" but not "Coin" must have a digit as its fifth
                // character, which becomes the collection tab the menu opens on. For example, a
                // name whose fifth character is '2' gives index 2. A non-digit there makes
                // int.Parse throw; coins and other names fall back to tab 0.
                if (GiftGenerator.Instance.generatedGiftName.Contains("Gift") && !GiftGenerator.Instance.generatedGiftName.Contains("Coin"))
                {
                    string s = GiftGenerator.Instance.generatedGiftName.Substring(4, 1);
                    CollectionTweener.autoStartCollectionTweenIndex = int.Parse(s);
                }
                else
                {
                    CollectionTweener.autoStartCollectionTweenIndex = 0;
                }
                base.StartCoroutine(AsyncLoading.Load("Menu", "LoadingPanel", ThreadPriority.High));
                break;
            // The three collection buttons map to collection indices 0, 1 and 2.
            case "ButtonCollection1":
                base.StartCoroutine(CollectionTweener.Instance.MoveToCollection(0, true));
                break;
            case "ButtonCollection2":
                base.StartCoroutine(CollectionTweener.Instance.MoveToCollection(1, true));
                break;
            case "ButtonCollection3":
                base.StartCoroutine(CollectionTweener.Instance.MoveToCollection(2, true));
                break;
            // Posting is allowed only with a valid session. The button stays disabled until
            // completionHandler re-enables it after an error; after a successful post it stays
            // disabled.
            case "ActionShareFacebook":
                Debug.Log("Shared on facebook");
                if (FacebookAndroid.isSessionValid())
                {
                    this.GetComponent<UIButton>().isEnabled = false;
                    Facebook.instance.postMessageWithLink("I've just made " + GridManager.instance.score + " points in Birthday Gift Action mode!", "http://gamecenter.solnozo.net/birthdaygift/applink.php", "Birthday Gift", new System.Action<string, object>(this.completionHandler));
                }
                else
                {
                    FacebookAndroid.login();
                }
                break;
            case "ArcadeShareFacebook":
                Debug.Log("Shared on facebook");
                if (FacebookAndroid.isSessionValid())
                {
                    this.GetComponent<UIButton>().isEnabled = false;
                    // Arcade scores are cast to int before they go into the message, so any
                    // fractional part is cut off.
                    Facebook.instance.postMessageWithLink("I've just made " + (int)ArcadeGameScript.instance.score + " points in Birthday Gift Arcade mode!", "http://gamecenter.solnozo.net/birthdaygift/applink.php", "Birthday Gift", new System.Action<string, object>(this.completionHandler));
                }
                else
                {
                    FacebookAndroid.login();
                }
                break;
            case "ActionButtonHome":
                base.StartCoroutine(AsyncLoading.Load("Menu", "LoadingPanel", ThreadPriority.High));
                break;
            case "ActionButtonHighscore":
                Top10SceneClient.boardNameToLoad = "action";
                base.StartCoroutine(AsyncLoading.Load("Highscore", "LoadingPanel", ThreadPriority.High));
                break;
            case "ActionButtonRestart":
                Settings.SaveMusicTime(GameObject.Find("Music").GetComponent<AudioSource>());
                base.StartCoroutine(AsyncLoading.Load("ActionScene", "LoadingPanel", ThreadPriority.High));
                break;
            case "ButtonHighscore":
                Settings.SaveMusicTime(GameObject.Find("Music").audio);
                base.StartCoroutine(AsyncLoading.Load("Highscore", "LoadingPanel", ThreadPriority.High));
                break;
            case "ArcadeButtonHome":
                base.StartCoroutine(AsyncLoading.Load("Menu", "LoadingPanel", ThreadPriority.High));
                break;
            case "ArcadeButtonHighscore":
                Top10SceneClient.boardNameToLoad = "arcade";
                base.StartCoroutine(AsyncLoading.Load("Highscore", "LoadingPanel", ThreadPriority.High));
                break;
            case "ArcadeButtonRestart":
                Settings.SaveMusicTime(GameObject.Find("Music").GetComponent<AudioSource>());
                base.StartCoroutine(AsyncLoading.Load("ArcadeScene", "LoadingPanel", ThreadPriority.High));
                break;
            // The stored setting is toggled first, and the new value is then pushed to every sound
            // source through SettingsClient.
            case "Checkbox_Sound":
                Settings.ToggleSound();
                SettingsClient.Instance.SetAllSound(Settings.IsSound());
                break;
            case "ButtonShop":
                if (this.shop != null)
                    this.shop.SetActive(true);
                FlurryAndroid.logEvent("Shop opened");
                break;
            case "BuyButton1":
                // The four coin packs differ only in product id; the purchase result is handled
                // outside this method.
                GoogleIAB.purchaseProduct("coin10k");
                break;
            case "BuyButton2":
                GoogleIAB.purchaseProduct("coin20k");
                break;
            case "BuyButton3":
                GoogleIAB.purchaseProduct("coin50k");
                break;
            case "BuyButton4":
                GoogleIAB.purchaseProduct("coin100k");
                break;
            case "BuyoutButton":
                GoogleIAB.purchaseProduct("unlock" + this.collectionSku);
                break;
            case "CloseShop":
                if (this.shop != null)
                    this.shop.SetActive(false);
                break;
            // Spends the selected gift's price. On failure it shows the no-money popup and sound,
            // destroys the preview copy and hides the panel. On success it marks the gift owned
            // through the "<gift name>state" preference, reloads and redraws that gift, and
            // refreshes the birthday buttons so they see the new unlock.
            case "ButtonBuyGift":
                if (!PlayerInventory.Instance.SpendCoins(MainMenuDataContainer.Instance.lastSelectedGift.price))
                {
                    Debug.Log("Not enough money");
                    this.noMoneyPopup.SetActive(true);
                    this.noMoneyPopupAudio.Play();
                    UnityEngine.Object.Destroy(ButtonEvent.giftCopy);
                    MainMenuDataContainer.Instance.giftPanel.SetActive(false);
                }
                else
                {
                    PlayerPrefs.SetInt(MainMenuDataContainer.Instance.lastSelectedGift.gameObject.name + "state", 1);
                    MainMenuDataContainer.Instance.lastSelectedGift.LoadState();
                    MainMenuDataContainer.Instance.lastSelectedGift.RefreshState();
                    MainMenuDataContainer.Instance.giftPanel.SetActive(false);
                    BirthdayPageManager.Instance.RefreshBirthdayButtons();
                    UnityEngine.Object.Destroy(ButtonEvent.giftCopy);
                }
                break;
            case "Button_Facebook":
                Debug.Log("Facebook login pressed");
                FacebookAndroid.login();
                FlurryAndroid.logEvent("Facebook login pressed");
                break;
            case "ButtonSendGift":
                this.SendGiftWithFacebook();
                break;
            case "ButtonAskGift":
                this.AskForGiftOnFacebook();
                break;
            // Hint packs convert coins to hints: 1500 for 1, 6000 for 5, 10000 for 10, 40000 for
            // 40. Only a successful spend adds hints and saves the count; a failed one closes the
            // hint shop, if assigned, before showing the no-money popup.
            case "ButtonBuy1Hint":
                if (PlayerInventory.Instance.SpendCoins(1500))
                {
                    PlayerInventory.Instance.AddHints(1);
                    PlayerInventory.Instance.SaveHints();
                }
                else
                {
                    UnityEngine.Debug.Log("Not enough money");
                    // UnityEngine.Object's bool conversion is false for an unassigned or destroyed
                    // transform, so the close is skipped rather than throwing.
                    if (hintShopRoot)
                    {
                        hintShopRoot.gameObject.SetActive(false);
                    }
                    this.noMoneyPopup.SetActive(true);
                    this.noMoneyPopupAudio.Play();
                }
                break;
            case "ButtonBuy5Hint":
                if (PlayerInventory.Instance.SpendCoins(6000))
                {
                    PlayerInventory.Instance.AddHints(5);
                    PlayerInventory.Instance.SaveHints();
                }
                else
                {
                    UnityEngine.Debug.Log("Not enough money");
                    if (hintShopRoot)
                    {
                        hintShopRoot.gameObject.SetActive(false);
                    }
                    this.noMoneyPopup.SetActive(true);
                    this.noMoneyPopupAudio.Play();
                }
                break;
            case "ButtonBuy10Hint":
                if (PlayerInventory.Instance.SpendCoins(10000))
                {
                    PlayerInventory.Instance.AddHints(10);
                    PlayerInventory.Instance.SaveHints();
                }
                else
                {
                    UnityEngine.Debug.Log("Not enough money");
                    if (hintShopRoot)
                    {
                        hintShopRoot.gameObject.SetActive(false);
                    }
                    this.noMoneyPopup.SetActive(true);
                    this.noMoneyPopupAudio.Play();
                }
                break;
            case "ButtonBuy50Hint":
                if (PlayerInventory.Instance.SpendCoins(40000))
                {
                    PlayerInventory.Instance.AddHints(40);
                    PlayerInventory.Instance.SaveHints();
                }
                else
                {
                    UnityEngine.Debug.Log("Not enough money");
                    if (hintShopRoot)
                    {
                        hintShopRoot.gameObject.SetActive(false);
                    }
                    this.noMoneyPopup.SetActive(true);
                    this.noMoneyPopupAudio.Play();
                }
                break;
            case "ButtonCloseHintShop":
                if (hintShopRoot)
                {
                    hintShopRoot.gameObject.SetActive(false);
                }
                break;
            // Only the preview copy is destroyed here; the gift panel itself is not deactivated by
            // this case.
            case "ButtonCloseGiftPanel":
                UnityEngine.Object.Destroy(ButtonEvent.giftCopy);
                break;
            case "GoalProceedButton":
                // Puts the time scale back to normal; whatever set it to another value is outside
                // this method.
                Time.timeScale = 1f;
                break;
            case "CloseCantSendPopup":
                this.cantSendPanel = GameObject.Find("CantSendPopup");
                // Mirror of the show step: every direct child of "CantSendPopup" is deactivated
                // while the parent stays as it is.
                foreach (Transform transform2 in this.cantSendPanel.transform)
                {
                    transform2.gameObject.SetActive(false);
                }
                break;

        }
        // Reached by every case except an already-opened gift box, but it only acts on objects
        // that also carry a MainMenuGift.
        if (base.gameObject.GetComponent<MainMenuGift>() == null)
        {
            return;
        }
        MainMenuGift component2 = base.GetComponent<MainMenuGift>();
        // Records the selected gift in two places: MainMenuDataContainer keeps the component for
        // "ButtonBuyGift", and FacebookSceneClient keeps the object name for the send and ask
        // requests.
        MainMenuDataContainer.Instance.lastSelectedGift = component2;
        this.giftDescriptionLabel.text = component2.description;
        this.giftPriceLabel.text = component2.price.ToString();
        FacebookSceneClient.lastSelectedGift = base.gameObject.name;
        // The copy is spawned at copiedGiftParent's position, turned 180 degrees around Y and
        // shrunk to 0.003 of its scale. Its collider is turned off so the copy cannot start this
        // handler itself, and it is unlocked so it is shown as an owned gift.
        ButtonEvent.giftCopy = (UnityEngine.Object.Instantiate(base.gameObject, copiedGiftParent.position, Quaternion.Euler(0f, 180f, 0f)) as GameObject);
        ButtonEvent.giftCopy.collider.enabled = false;
        ButtonEvent.giftCopy.GetComponent<MainMenuGift>().Unlock();
        ButtonEvent.giftCopy.transform.localScale *= 0.003f;
        // An owned gift can only be sent, so send is enabled with a white label and ask and buy
        // are greyed out. A locked gift gets the opposite setup.
        if (GiftGenerator.Instance.IsGiftUnlocked(component2.name))
        {
            MainMenuDataContainer.Instance.giftPanel.transform.Find("ButtonSendGift").GetComponent<UIButton>().isEnabled = true;
            MainMenuDataContainer.Instance.giftPanel.transform.Find("ButtonSendGift/Label").GetComponent<UILabel>().color = Color.white;
            MainMenuDataContainer.Instance.giftPanel.transform.Find("ButtonAskGift").GetComponent<UIButton>().isEnabled = false;
            MainMenuDataContainer.Instance.giftPanel.transform.Find("ButtonAskGift/Label").GetComponent<UILabel>().color = Color.grey;
            MainMenuDataContainer.Instance.giftPanel.transform.Find("ButtonBuyGift").GetComponent<UIButton>().isEnabled = false;
            MainMenuDataContainer.Instance.giftPanel.transform.Find("ButtonBuyGift/Label").GetComponent<UILabel>().color = Color.grey;
        }
        else
        {
            MainMenuDataContainer.Instance.giftPanel.transform.Find("ButtonSendGift").GetComponent<UIButton>().isEnabled = false;
            MainMenuDataContainer.Instance.giftPanel.transform.Find("ButtonSendGift/Label").GetComponent<UILabel>().color = Color.grey;
            MainMenuDataContainer.Instance.giftPanel.transform.Find("ButtonAskGift").GetComponent<UIButton>().isEnabled = true;
            MainMenuDataContainer.Instance.giftPanel.transform.Find("ButtonAskGift/Label").GetComponent<UILabel>().color = Color.white;
            MainMenuDataContainer.Instance.giftPanel.transform.Find("ButtonBuyGift").GetComponent<UIButton>().isEnabled = true;
            MainMenuDataContainer.Instance.giftPanel.transform.Find("ButtonBuyGift/Label").GetComponent<UILabel>().color = Color.white;
        }
    }

    /// <summary>
    /// Switches the highscore list between the action and arcade boards and between the "Genel" and
    /// "Local" scopes. Activations in the first second after the level loads are ignored.
    /// </summary>
    private void OnActivate()
    {
        if (Time.timeSinceLevelLoad < 1f)
        {
            return;
        }
        // Nothing happens when the tab's board is already active. Otherwise the other board's rows
        // are cleared and hidden, and the first page is fetched for the active scope.
        if (base.name == "ActionHighscoreTab" && TopListScript.instance.activeBoard != "action")
        {
            // Stops only coroutines this component started, before the list is refilled.
            base.StopAllCoroutines();
            this.DeleteAllChildren(this.arcadeHighScoreList.transform);
            this.arcadeHighScoreList.SetActive(false);
            this.actionHighScoreList.SetActive(true);
            TopListScript.instance.activeBoard = "action";
            TopListScript.instance.GetScore("action", 0, TopListScript.instance.activeScope);
            this.listNameLabel.text = "TOP 10 ACTION";
        }
        else if (base.name == "ArcadeHighscoreTab" && TopListScript.instance.activeBoard != "arcade")
        {
            base.StopAllCoroutines();
            this.DeleteAllChildren(this.actionHighScoreList.transform);
            this.actionHighScoreList.SetActive(false);
            this.arcadeHighScoreList.SetActive(true);
            TopListScript.instance.activeBoard = "arcade";
            TopListScript.instance.GetScore("arcade", 0, TopListScript.instance.activeScope);
            this.listNameLabel.text = "TOP 10 ARCADE";
        }
        // Scope buttons reload the current board with the new scope and rebuild its list. When
        // activeBoard is null or any other value, only the scope check runs and nothing changes.
        if (base.name == "WorldButton" && TopListScript.instance.activeScope != "Genel")
        {
            string activeBoard = TopListScript.instance.activeBoard;
            if (activeBoard != null)
            {
                if (!(activeBoard == "action"))
                {
                    if (activeBoard == "arcade")
                    {
                        base.StopAllCoroutines();
                        this.DeleteAllChildren(this.arcadeHighScoreList.transform);
                        TopListScript.instance.activeScope = "Genel";
                        TopListScript.instance.GetScore("arcade", 0, "Genel");
                        this.listNameLabel.text = "TOP 10 ARCADE";
                    }
                }
                else
                {
                    base.StopAllCoroutines();
                    this.DeleteAllChildren(this.actionHighScoreList.transform);
                    TopListScript.instance.activeScope = "Genel";
                    TopListScript.instance.GetScore("action", 0, "Genel");
                    this.listNameLabel.text = "TOP 10 ACTION";
                }
            }
        }
        else if (base.name == "LocalButton" && TopListScript.instance.activeScope != "Local")
        {
            string activeBoard = TopListScript.instance.activeBoard;
            if (activeBoard != null)
            {
                if (!(activeBoard == "action"))
                {
                    if (activeBoard == "arcade")
                    {
                        base.StopAllCoroutines();
                        this.DeleteAllChildren(this.arcadeHighScoreList.transform);
                        TopListScript.instance.activeScope = "Local";
                        TopListScript.instance.GetScore("arcade", 0, "Local");
                        this.listNameLabel.text = "TOP 10 ARCADE";
                    }
                }
                else
                {
                    base.StopAllCoroutines();
                    this.DeleteAllChildren(this.actionHighScoreList.transform);
                    TopListScript.instance.activeScope = "Local";
                    TopListScript.instance.GetScore("action", 0, "Local");
                    this.listNameLabel.text = "TOP 10 ACTION";
                }
            }
        }
    }

    /// <summary>
    /// Destroy is deferred until the end of the frame, so every child is still present while the
    /// loop walks the parent's direct children.
    /// </summary>
    private void DeleteAllChildren(Transform parent)
    {
        foreach (Transform transform in parent)
        {
            UnityEngine.Object.Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// Opens a request dialog with no fixed recipient. Its data field is the last selected gift's
    /// name followed by "send"; without a valid session it starts a login instead.
    /// </summary>
    private void SendGiftWithFacebook()
    {
        if (FacebookAndroid.isSessionValid())
        {
            Dictionary<string, string> dialogParams = new Dictionary<string, string>
        {
            {
                "message",
                "I have a gift for you!"
            },

            {
                "data",
                FacebookSceneClient.lastSelectedGift + "send"
            }
        };
            FacebookAndroid.showDialog("apprequests", dialogParams);
            return;
        }
        FacebookAndroid.login();
    }

    /// <summary>
    /// Sends a named gift to one recipient id, but only if that gift is unlocked. Otherwise it
    /// shows the cant-send popup's children and logs the refusal.
    /// </summary>
    private void SendGiftWithFacebook(string giftName, string to)
    {
        if (GiftGenerator.Instance.IsGiftUnlocked(giftName))
        {
            if (FacebookAndroid.isSessionValid())
            {
                Dictionary<string, string> dialogParams = new Dictionary<string, string>
            {
                {
                    "message",
                    "I have a gift for you!"
                },

                {
                    "data",
                    giftName + "send"
                },

                {
                    "to",
                    to
                }
            };
                FacebookAndroid.showDialog("apprequests", dialogParams);
                return;
            }
            FacebookAndroid.login();
            return;
        }
        this.cantSendPanel = GameObject.Find("CantSendPopup");
        foreach (Transform transform in this.cantSendPanel.transform)
        {
            transform.gameObject.SetActive(true);
        }
        Debug.Log("You don't have that gift");
    }

    /// <summary>
    /// Same as the plain send, except the data field ends in "want" and the message asks for the
    /// gift rather than offering it.
    /// </summary>
    private void AskForGiftOnFacebook()
    {
        if (FacebookAndroid.isSessionValid())
        {
            Dictionary<string, string> dialogParams = new Dictionary<string, string>
        {
            {
                "message",
                "Please send me this gift!"
            },

            {
                "data",
                FacebookSceneClient.lastSelectedGift + "want"
            }
        };
            FacebookAndroid.showDialog("apprequests", dialogParams);
            return;
        }
        FacebookAndroid.login();
    }

    /// <summary>
    /// Depth-first walk that sets the layer on the object and on every descendant; Transform
    /// enumeration visits direct children only, so the recursion reaches the deeper levels.
    /// </summary>
    private void SetLayerRecursively(GameObject go, int targetLayer)
    {
        go.layer = targetLayer;
        foreach (Transform transform in go.transform)
        {
            SetLayerRecursively(transform.gameObject, targetLayer);
        }
    }

    /// <summary>
    /// Callback for both Facebook share posts. On error it asks for publish permission again, logs
    /// the error and re-enables this object's share button so the post can be retried. On success
    /// it shows the success object and leaves the button disabled.
    /// </summary>
    private void completionHandler(string error, object result)
    {
        if (error != null)
        {

            FacebookAndroid.reauthorizeWithPublishPermissions(new string[]
                {
                    "publish_actions"
                }, FacebookSessionDefaultAudience.Everyone);
            Debug.LogError(error);
            GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            scoreFacebookSuccess.SetActive(true);
        }
    }
}
