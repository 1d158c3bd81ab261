/*
 * Runs the gift-box opening: a click on an unopened box plays a sound, swaps the menu, saves level
 * progress and starts a chain of iTween steps. StartAnimations, AnimationStep2, ScaleAnimation and
 * ScaleAnimation2 call each other through iTween's oncomplete callbacks, which look the methods up
 * by name. The gift grown in the chain is the one last passed to SetScaleAnimTarget, so that call
 * must come before the box opens. For a level already finished, Start instead rebuilds the opened
 * box from the gift name and box index that GiftGenerator stored in PlayerPrefs.
 */
using System.Collections;
using UnityEngine;
using AssemblyCSharp;

public class GiftBoxEventHandler : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the most recently awoken handler wins.
    /// </summary>
    public static GiftBoxEventHandler instance;

    public ParticleSystem confettiParticleSystem;

    public GameObject nextLevelButton;

    public GameObject[] giftBoxes;

    public bool boxOpened = false;

    private Transform scaleAnimTarget;

    public GameObject undoButton, hintButton, selectYourGiftLabel, levelFinishMenuButtons;
    public Animation gameFinishedOverlayAnimation;
    private int giftBoxCount;

    /// <summary>
    /// Caches the box count on first read; while the array is empty the cache stays zero and is
    /// recomputed on each read.
    /// </summary>
    private int GiftBoxCount {
        get {
            if (giftBoxCount == 0) {
                giftBoxCount = this.giftBoxes.Length;
            }
            return giftBoxCount;
        }
    }

    public AudioClip giftOpeningAudio;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Moves the box to where it already is over 0.1 s, which acts as a short delay before
    /// AnimationStep2 runs with the box as its argument.
    /// </summary>
    public void StartAnimations(GameObject animatedBox)
    {
        Hashtable ht = new Hashtable();
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("movetopath", false);
        ht.Add("name", "step1");
        ht.Add("position", animatedBox.transform.position);
        ht.Add("oncomplete", "AnimationStep2");
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncompleteparams", animatedBox);
        ht.Add("time", 0.1F);

        iTween.MoveTo(animatedBox, ht);
    }

    private void AnimationStep2(GameObject animatedBox)
    {
        // Activate confetti at gift box position

        if (confettiParticleSystem != null)
        {
            confettiParticleSystem.transform.position = animatedBox.transform.position + new Vector3(0, 0, -1);
            confettiParticleSystem.Play(true);
        }

        // Lift the top part up and fade out the bottom part

        Transform giftBox = animatedBox.transform;

        // The box needs children named GiftBoxCover and GiftBoxBase, and the base needs BaseBack
        // and BaseFront; if one is missing, the lookups below hit a null reference.
        Transform giftBoxCover = giftBox.FindChild("GiftBoxCover");
        Transform giftBoxBase = giftBox.FindChild("GiftBoxBase");

        var topPart = giftBoxCover.gameObject;
        var bottomPart = giftBoxBase.gameObject;

        Hashtable ht = new Hashtable();
        ht.Add("easetype", iTween.EaseType.spring);
        ht.Add("movetopath", false);
        ht.Add("name", "step2_cover");
        // Lifts the cover 5 units up over 2.5 s while both base halves fade fully out over 1 s.
        ht.Add("position", giftBoxCover.position + new Vector3(0, 5, 0));
        ht.Add("delay", 0f);
        ht.Add("time", 2.5f);
        iTween.MoveTo(topPart, ht);

        iTween.FadeTo(bottomPart.transform.Find("BaseBack").gameObject, 0, 1.0F);
        iTween.FadeTo(bottomPart.transform.Find("BaseFront").gameObject, 0, 1.0F);

        // Needs scaleAnimTarget set beforehand by SetScaleAnimTarget.
        ScaleAnimation(scaleAnimTarget);
    }

    public void SetScaleAnimTarget(Transform animTarget)
    {
        scaleAnimTarget = animTarget;
        // Shrinks the target to 2% so that ScaleAnimation's ×20 brings it back: a scale of 1
        // becomes 0.02, then 1 again.
        scaleAnimTarget.localScale = scaleAnimTarget.localScale * 0.02f;
    }

    private void ScaleAnimation(Transform scaledTransform)
    {
        // Computed from the scale at call time, so it restores the original scale only if the
        // target is still at the shrunken 2%.
        Vector3 sacleTo = scaledTransform.localScale * 20;
        var gift = scaledTransform.gameObject;

        Hashtable ht = new Hashtable();
        ht.Add("delay", 0.2f);
        ht.Add("easetype", iTween.EaseType.spring);
        ht.Add("scale", sacleTo);
        ht.Add("name", "step3_gift");
        ht.Add("oncomplete", "ScaleAnimation2");
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncompleteparams", scaledTransform);
        ht.Add("time", 0.5f);
        iTween.ScaleTo(gift, ht);
    }

    private void ScaleAnimation2(Transform scaledTransform)
    {
        // Runs after the grow finishes and settles the gift at 60% of its full scale; for example,
        // 1 goes to 0.6.
        Vector3 sacleTo = scaledTransform.localScale * 0.6F;
        var gift = scaledTransform.gameObject;

        Hashtable ht = new Hashtable();
        ht.Add("easetype", iTween.EaseType.spring);
        ht.Add("scale", sacleTo);
        ht.Add("name", "step3_gift");
        ht.Add("time", 0.5f);
            ht.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(gift, ht);
    }

    private void Start()
    {
        if (Player.GetPuzzleLevelProgress() > GameScript.instance.levelToPlay)
        {
            // A level finished before shows its boxes at once, its gift on the one opened.
            GameScript.instance.ShowGiftBoxes();
            InitializeOpenedGift();
        }
    }

    private void InitializeOpenedGift()
    {
        // The keys are prefixed with the level number, matching what GiftGenerator.CreateGift
        // writes. The "null" default marks a level with no stored gift, and the index falls back
        // to box 1.
        string giftPrefabName = PlayerPrefs.GetString(GameScript.instance.levelToPlay + "UnlockedGift", "null");
        int giftIndex = PlayerPrefs.GetInt(GameScript.instance.levelToPlay + "GiftIndex", 1);
        if (giftPrefabName == "null")
        {
            return;
        }
        Debug.Log(GameScript.instance.levelToPlay + " " + giftPrefabName);
        Destroy(GameObject.Find("ConfettiParticleSystem"));
        GameObject giftPrefab = Resources.Load("Gifts/" + giftPrefabName) as GameObject;
        GameObject giftInstance = Instantiate(giftPrefab, this.giftBoxes[giftIndex].transform.position + new Vector3(0, 0, .1F), giftPrefab.transform.rotation) as GameObject;


        // Parented at local zero so the gift sits at the box's centre before the replayed
        // animation grows it.
        giftInstance.transform.parent = this.giftBoxes[giftIndex].transform;
        giftInstance.transform.localPosition = new Vector3(0, 0, 0);
        giftBoxes[giftIndex].transform.parent.GetComponent<GiftBoxEventHandler>().SetScaleAnimTarget(giftInstance.transform);
        StartAnimations(this.giftBoxes[giftIndex]);

        // Disable colliders for gift boxes
        foreach (GameObject giftBox in this.giftBoxes)
        {
            // Turns off every box's collider so no box can be clicked again.
            BoxCollider giftBoxCollider = giftBox.GetComponent<BoxCollider>();
            giftBoxCollider.enabled = false;
        }
        selectYourGiftLabel.SetActive(false);
        levelFinishMenuButtons.SetActive(true);

        GiftGenerator.Instance.generatedGiftName = giftPrefab.name;
        boxOpened = true;
        SetLayerRecursively(giftInstance, 10);
    }

    private void Update()
    {
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Physics.Raycast(ray, out hit);
        if (hit.collider == null)
        {
            return;
        }

        if (!boxOpened)
        {
            // Clicks are ignored until the finish overlay's clip has played to its end.
            if (gameFinishedOverlayAnimation[gameFinishedOverlayAnimation.clip.name].time < gameFinishedOverlayAnimation[gameFinishedOverlayAnimation.clip.name].length)
            {
                return;
            }
            for (int i = 0; i < GiftBoxCount; i++)
            {
                // Boxes are matched by collider name (GiftBox0, GiftBox1 and so on), so box i in
                // giftBoxes must carry that name.
                if (hit.collider.name == "GiftBox" + i)
                {
                    // Set first so later clicks skip this whole block and only one box opens.
                    boxOpened = true;

                    if (Settings.IsSound())
                    {
                        AudioSource.PlayClipAtPoint(giftOpeningAudio, Vector3.zero);
                    }

                    // Change menu items
                    selectYourGiftLabel.SetActive(false);
                    levelFinishMenuButtons.SetActive(true);

                    StartAnimations(this.giftBoxes[i]);

                     Player.SavePuzzleLevelProgress();
                }
            }
        }
    }
    /// <summary>
    /// Works depth-first: it sets the layer on the object, then on every descendant.
    /// </summary>
    private void SetLayerRecursively(GameObject go, int targetLayer)
    {
        go.layer = targetLayer;
        foreach (Transform child in go.transform)
        {
            SetLayerRecursively(child.gameObject, targetLayer);
        }
    }

}
