using System.Collections;
using UnityEngine;

/// <summary>
/// Loads a scene in the background behind a loading panel.
/// </summary>
public static class AsyncLoading
{
    /// <summary>
    /// Coroutine: shows the children of the active object named loadingPanelName (when there is
    /// one), sets the background loading priority and waits until the level has loaded.
    /// </summary>
    public static IEnumerator Load(string level, string loadingPanelName, ThreadPriority priority)
    {
        var loadingPanel = GameObject.Find(loadingPanelName);
        if (loadingPanel != null)
        {
            foreach (Transform child in loadingPanel.transform)
            {
                child.gameObject.SetActive(true);
            }
        }

        Application.backgroundLoadingPriority = priority;
        yield return Application.LoadLevelAsync(level);
    }
}
