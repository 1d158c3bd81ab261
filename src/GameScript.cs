using System.Collections;
using UnityEngine;

/// <summary>
/// The puzzle level in scene Game: which level is played, and the undo, hint and next-level
/// actions of its buttons, and its end. The level is played on the box board (GridManager).
/// </summary>
public class GameScript : MonoBehaviour
{
    public static GameScript instance;

    /// <summary>
    /// Read from PlayerPrefs "LevelToTest", which the menu's level buttons write.
    /// </summary>
    internal int levelToPlay;

    public Tutorial tutorialLevel2;
    public GameObject birthdayFinishedPanel;

    private bool levelEnded;

    private void Awake()
    {
        instance = this;
        // Read here, not in Start: GiftBoxEventHandler.Start already needs it.
        levelToPlay = PlayerPrefs.GetInt("LevelToTest", 0);
    }

    /// <summary>
    /// The board's goal met before its time runs out finishes the level; the time running out
    /// first loses it, with no gift and no high score. Either way the board stops.
    /// </summary>
    private void Update()
    {
        if (levelEnded)
        {
            return;
        }
        var board = GridManager.instance;
        if (board.IsGoalMet())
        {
            StartCoroutine(FinishLevel());
        }
        else if (board.remainingTime <= 0f)
        {
            Debug.Log("Level lost");
        }
        else
        {
            return;
        }
        levelEnded = true;
        board.isGameOver = true;
    }

    /// <summary>
    /// Undo and hint hide and the finish overlay plays; only then do the gift boxes show.
    /// </summary>
    private IEnumerator FinishLevel()
    {
        var handler = GiftBoxEventHandler.instance;
        handler.undoButton.SetActive(false);
        handler.hintButton.SetActive(false);
        handler.gameFinishedOverlayAnimation.Play();
        yield return new WaitForSeconds(handler.gameFinishedOverlayAnimation.clip.length);
        ShowGiftBoxes();
    }

    /// <summary>
    /// Shows the gift boxes, and SELECT YOUR GIFT while none is open.
    /// </summary>
    internal void ShowGiftBoxes()
    {
        var handler = GiftBoxEventHandler.instance;
        foreach (var box in handler.giftBoxes)
        {
            box.SetActive(true);
        }
        handler.selectYourGiftLabel.SetActive(!handler.boxOpened);
    }

    public void MakeUndo()
    {
        GridManager.instance.MakeUndo();
    }

    /// <summary>
    /// Runs the board's own hint coroutine, the one it shows after 5 s without a swap.
    /// </summary>
    public void ShowHint()
    {
        GridManager.instance.StartCoroutine("ShowHint");
    }

    public void NextLevel()
    {
        PlayerPrefs.SetInt("LevelToTest", levelToPlay + 1);
        StartCoroutine(AsyncLoading.Load("Game", "LoadingPanel", ThreadPriority.High));
    }
}
