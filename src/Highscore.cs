/*
 * Stores the best arcade and action scores in PlayerPrefs and posts each new best to Facebook.
 */
using UnityEngine;

static class Highscore
{
    internal enum ScoreMode { Arcade, Action }

    /// <summary>
    /// Only a strictly higher score is saved and posted. The post truncates it to an int, so 123.9
    /// is saved as 123.9 but posted as 123.
    /// </summary>
    internal static void SetScore(float score, ScoreMode scoreMode)
    {
        float bestScore = 0f;
        switch (scoreMode)
        {
            case ScoreMode.Arcade:
                bestScore = PlayerPrefs.GetFloat("arcadeHighScore", 0f);
                if (score > bestScore)
                {
                    PlayerPrefs.SetFloat("arcadeHighScore", score);
                    Facebook.instance.postScore(FacebookSceneClient.playerID, (int)score, CompletionHandler);
                }
                break;
            case ScoreMode.Action:
                bestScore = PlayerPrefs.GetFloat("actionHighScore", 0f);
                if (score > bestScore)
                {
                    PlayerPrefs.SetFloat("actionHighScore", score);
                    Facebook.instance.postScore(FacebookSceneClient.playerID, (int)score, CompletionHandler);
                }
                break;
        }
    }

    internal static float GetHighScore(ScoreMode scoreMode)
    {
        switch (scoreMode)
        {
            case ScoreMode.Arcade:
                return PlayerPrefs.GetFloat("arcadeHighScore", 0f);
            case ScoreMode.Action:
                return PlayerPrefs.GetFloat("actionHighScore", 0f);
            default:
                // Reached only if a value outside the two enum members is cast in.
                return 0f;
        }
    }

    /// <summary>
    /// Logs only when the post reports an error.
    /// </summary>
    private static void CompletionHandler(bool error)
    {
        if (error)
        {
            Debug.LogError(error);
        }
    }
}
