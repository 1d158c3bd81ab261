using System.Collections;
using UnityEngine;

/// <summary>
/// Slides the menu between its pages and the gift collection view between the birthday
/// collections. Pages: -1 main menu, 1 collection, 2 birthdays, 3–5 levels of birthday 1–3.
/// </summary>
public class CollectionTweener : MonoBehaviour
{
    private static CollectionTweener instance;

    internal static CollectionTweener Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CollectionTweener)) as CollectionTweener;
            }
            return instance;
        }
    }

    /// <summary>
    /// The collection the view starts on when the menu loads; -1 starts on the main menu.
    /// </summary>
    internal static int autoStartCollectionTweenIndex = -1;

    /// <summary>
    /// The menu root is moved to pagePositions[page] (world), index 0 for the main menu (-1).
    /// </summary>
    public Transform menuRoot;
    public Vector3[] pagePositions;

    /// <summary>
    /// The gift collection strip is moved to collectionPositions[0..2] (world).
    /// </summary>
    public Transform collectionStrip;
    public Vector3[] collectionPositions;

    public float tweenTime = 0.5f;

    internal bool isMenuMoving;
    private bool isStripMoving;
    private int currentPage = -1;

    /// <summary>
    /// Setting another page slides the menu to it.
    /// </summary>
    internal int currentCollection
    {
        get { return currentPage; }
        set
        {
            if (value == currentPage) return;
            currentPage = value;
            MoveMenu(true);
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (autoStartCollectionTweenIndex >= 0)
        {
            currentPage = 1;
            StartCoroutine(MoveToCollection(autoStartCollectionTweenIndex, false));
            autoStartCollectionTweenIndex = -1;
        }
        MoveMenu(false);
    }

    public void GoToCollection(int collection)
    {
        currentCollection = collection;
    }

    /// <summary>
    /// Plays the move to the page of currentCollection, as the given back button does.
    /// </summary>
    public void PlayCollectionTweens(GameObject backButton)
    {
        // Setting the number has already started this move unless the menu is at rest.
        if (!isMenuMoving)
        {
            MoveMenu(true);
        }
    }

    /// <summary>
    /// Slides the collection strip to birthday collection 0–2; instant when not animated.
    /// </summary>
    public IEnumerator MoveToCollection(int index, bool animate)
    {
        isStripMoving = animate;
        Slide(collectionStrip, collectionPositions[index], animate, "OnStripArrived");
        while (isStripMoving) yield return null;
    }

    /// <summary>
    /// True when the menu is nearer to the first page than to the other.
    /// </summary>
    internal bool IsMenuNearer(int page, int otherPage)
    {
        var position = menuRoot.position;
        return Vector3.Distance(position, PagePosition(page)) < Vector3.Distance(position, PagePosition(otherPage));
    }

    private Vector3 PagePosition(int page)
    {
        return pagePositions[page < 0 ? 0 : page];
    }

    private void MoveMenu(bool animate)
    {
        isMenuMoving = animate;
        Slide(menuRoot, PagePosition(currentPage), animate, "OnMenuArrived");
    }

    /// <summary>
    /// A new slide stops the one running on the same object; its arrival message is sent here.
    /// </summary>
    private void Slide(Transform target, Vector3 position, bool animate, string arrivalMessage)
    {
        iTween.Stop(target.gameObject);
        if (!animate)
        {
            target.position = position;
            return;
        }

        Hashtable ht = new Hashtable();
        ht.Add("position", position);
        ht.Add("time", tweenTime);
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("oncomplete", arrivalMessage);
        ht.Add("oncompletetarget", gameObject);
        iTween.MoveTo(target.gameObject, ht);
    }

    private void OnMenuArrived()
    {
        isMenuMoving = false;
    }

    private void OnStripArrived()
    {
        isStripMoving = false;
    }
}
