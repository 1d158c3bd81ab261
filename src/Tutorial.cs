/*
 * Runs a step-by-step tutorial identified by its GameObject name, which is also its PlayerPrefs
 * completion key. Awake loads the four finished flags. OnEnable starts the matching tutorial when
 * it is unfinished and the scene or the LevelToTest value fits. StartTutorial shows items[0] after
 * a delay. Each NextItem call hides the current item, waits, and then shows the next one. After
 * the last item, Terminate turns touch back on, deactivates the object and saves it as finished.
 */
using UnityEngine;
using System.Collections;

public sealed class Tutorial : MonoBehaviour
{
    public Transform[] items;
    private bool isTutorialOpenPuzzleFinished;
    private bool isTutorialLevel1Finished;
    private bool isTutorialLevel2Finished;
    private bool isTutorialLevel3Finished;
    private int currentItemIndex;
    private bool isPlaying;

    private void Awake ()
    {
        Initialize();
    }

    private void Initialize()
    {
        LoadTutorialSaveState();
    }

    private void SaveTutorialAsFinished()
    {
        // The object name must match one of the keys read in LoadTutorialSaveState for the
        // finished flag to be seen on a later load.
        PlayerPrefs.SetInt(gameObject.name, 1);
    }

    private void LoadTutorialSaveState()
    {
        isTutorialOpenPuzzleFinished = PlayerPrefs.GetInt("TutorialOpenPuzzle", 0) == 1;
        isTutorialLevel1Finished = PlayerPrefs.GetInt("TutorialLevel1", 0) == 1;
        isTutorialLevel2Finished = PlayerPrefs.GetInt("TutorialLevel2", 0) == 1;
        isTutorialLevel3Finished = PlayerPrefs.GetInt("TutorialLevel3", 0) == 1;
    }
    
    /// <summary>
    /// Awake runs before the first OnEnable, so the finished flags are already loaded when this
    /// runs.
    /// </summary>
    private void OnEnable()
    {
        var levelToTest = PlayerPrefs.GetInt("LevelToTest", 0);

        switch (gameObject.name)
        {
            case "TutorialOpenPuzzle":
                // The opening tutorial starts only in the Menu scene during the first four seconds
                // since the game started, and its first item appears four seconds later.
                if (Application.loadedLevelName == "Menu"
                    && !isTutorialOpenPuzzleFinished
                    && Time.time <= 4.0f)
                {
                    StartTutorial(4.0f);
                }
                break;
            case "TutorialLevel1":
                // LevelToTest values 0, 1 and 2 select level tutorials 1, 2 and 3; with no key
                // stored, the default 0 selects the first one.
                if (levelToTest == 0 && !isTutorialLevel1Finished)
                {
                    StartTutorial(0.0f);
                }
                break;
            case "TutorialLevel2":
                if (levelToTest == 1 && !isTutorialLevel2Finished)
                {
                    StartTutorial(0.0f);
                }
                break;
            case "TutorialLevel3":
                if (levelToTest == 2 && !isTutorialLevel3Finished)
                {
                    StartTutorial(0.0f);
                }
                break;
        }
    }

    /// <summary>
    /// Clears all four completion flags and also writes "null" to the first unlocked-gift key.
    /// </summary>
    internal static void ResetTutorials()
    {
        PlayerPrefs.SetInt("TutorialOpenPuzzle", 0);
        PlayerPrefs.SetInt("TutorialLevel1", 0);
        PlayerPrefs.SetInt("TutorialLevel2", 0);
        PlayerPrefs.SetInt("TutorialLevel3", 0);

        //Reset Unlocked gifts
        PlayerPrefs.SetString("0UnlockedGift", "null");
    }

    internal void StartTutorial(float delay)
    {
        isPlaying = true;

        currentItemIndex = 0;
        StartCoroutine(ShowCurrentItem(delay));
    }

    /// <summary>
    /// Valid only while currentItemIndex is within items, which StartTutorial sets up by resetting
    /// it to 0.
    /// </summary>
    internal string CurrentItemName()
    {
        return items[currentItemIndex].name;
    }

    internal bool IsPlaying()
    {
        return isPlaying;
    }
    
    /// <summary>
    /// Runs as a coroutine, and touch input stays off for the whole delay. For example, with three
    /// items, a call at index 2 terminates the tutorial instead of advancing, and Terminate
    /// restores touch.
    /// </summary>
    internal IEnumerator NextItem(float delay)
    {
        var ngui = FindObjectOfType(typeof(UICamera)) as UICamera;
        if (ngui != null)
        {
            ngui.useTouch = false;
        }

        items[currentItemIndex].gameObject.SetActive(false);

        yield return new WaitForSeconds(delay);

        if (currentItemIndex == items.Length - 1)
        {
            Terminate();
            yield break;
        }

        if (ngui != null)
        {
            ngui.useTouch = true;
        }

        currentItemIndex++;
        // Started with no delay, because the wait has already happened above.
        StartCoroutine(ShowCurrentItem(0.0f));
    }

    internal IEnumerator ShowCurrentItem(float delay)
    {
        yield return new WaitForSeconds(delay);
        items[currentItemIndex].gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns touch back on even when NextItem left it off, hides the tutorial and saves it as
    /// finished under the object's name.
    /// </summary>
    internal void Terminate()
    {
        isPlaying = false;

        var ngui = FindObjectOfType(typeof(UICamera)) as UICamera;
        if (ngui != null)
        {
            ngui.useTouch = true;
        }

        gameObject.SetActive(false);
        Debug.Log("Tutorial Terminated");
        SaveTutorialAsFinished();
    }
}
