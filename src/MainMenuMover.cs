using System.Collections;
using UnityEngine;

/// <summary>
/// Slides the main menu to the collection page and back, through CollectionTweener's pages.
/// </summary>
public class MainMenuMover : MonoBehaviour
{
    /// <summary>
    /// Goes to whichever of the two pages the menu is farther from, and waits until it is there.
    /// A back key that already set the main page finds the menu still at the collection.
    /// </summary>
    public IEnumerator MoveMainMenu()
    {
        var tweener = CollectionTweener.Instance;
        tweener.currentCollection = tweener.IsMenuNearer(1, -1) ? -1 : 1;
        while (tweener.isMenuMoving) yield return null;
    }
}
