using UnityEngine;

/// <summary>
/// The puzzle level in scene Game: which level is played, and the undo, hint and next-level
/// actions of its buttons. The level is played on the box board (GridManager).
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

    private void Awake()
    {
        instance = this;
        // Read here, not in Start: GiftBoxEventHandler.Start already needs it.
        levelToPlay = PlayerPrefs.GetInt("LevelToTest", 0);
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
