using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu's Facebook side: the player's id and name, the connect/logout buttons, and the gift
/// requests received, shown one row at a time (a gift sent to the player, or a friend's request).
/// </summary>
public class FacebookSceneClient : MonoBehaviour
{
    private static FacebookSceneClient instance;

    internal static string playerID;
    internal static string lastSelectedGift;

    /// <summary>
    /// The profile name, kept in PlayerPrefs "ProfileName", so every scene sends the saved one.
    /// </summary>
    internal static string playerName
    {
        get { return PlayerPrefs.GetString("ProfileName", "PLAYER"); }
        set { PlayerPrefs.SetString("ProfileName", value); }
    }

    internal static FacebookSceneClient Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(FacebookSceneClient)) as FacebookSceneClient;
            }
            return instance;
        }
    }

    public GameObject facebookLogoutButton;
    public GameObject facebookConnectButton;

    /// <summary>
    /// Row prefabs: one holds a child "GiftReceivedButton", the other "RequestReceivedButton"
    /// (both with ButtonEvent); each has a UILabel child "Label". Rows go under receivedRowsParent.
    /// </summary>
    public GameObject giftReceivedRowPrefab;
    public GameObject requestReceivedRowPrefab;
    public Transform receivedRowsParent;

    public List<GameObject> receivedGiftsList = new List<GameObject>();
    public List<string> requesteeIDs = new List<string>();
    public List<string> requestedGiftNames = new List<string>();

    /// <summary>
    /// The gift of the newest request not yet answered: the one RequestReceivedButton answers.
    /// </summary>
    internal string lastRequestedGiftName
    {
        get { return requestedGiftNames.Count > 0 ? requestedGiftNames[requestedGiftNames.Count - 1] : null; }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        FacebookManager.sessionOpenedEvent += OnSessionOpened;
    }

    private void OnDisable()
    {
        FacebookManager.sessionOpenedEvent -= OnSessionOpened;
    }

    private void Start()
    {
        if (FacebookAndroid.isSessionValid())
        {
            OnSessionOpened();
        }
    }

    private void OnSessionOpened()
    {
        facebookLogoutButton.SetActive(true);
        facebookConnectButton.SetActive(false);
        Facebook.instance.graphRequest("me", OnMeReceived);
        Facebook.instance.graphRequest("me/apprequests", OnRequestsReceived);
    }

    private void OnMeReceived(string error, object result)
    {
        var me = result as Hashtable;
        if (error != null || me == null)
        {
            Debug.Log("Facebook me failed: " + error);
            return;
        }
        playerID = (string)me["id"];
    }

    /// <summary>
    /// Rebuilds the rows from the requests: "<gift>send" unlocks that gift, "<gift>want" is a
    /// friend asking for it.
    /// </summary>
    private void OnRequestsReceived(string error, object result)
    {
        var answer = result as Hashtable;
        if (error != null || answer == null || !(answer["data"] is ArrayList))
        {
            Debug.Log("Facebook apprequests failed: " + error);
            return;
        }

        foreach (var oldRow in receivedGiftsList)
        {
            Destroy(oldRow);
        }
        receivedGiftsList.Clear();
        requesteeIDs.Clear();
        requestedGiftNames.Clear();

        foreach (var item in (ArrayList)answer["data"])
        {
            var request = item as Hashtable;
            if (request == null || !(request["data"] is string)) continue;
            var data = (string)request["data"];
            var from = request["from"] as Hashtable ?? new Hashtable();
            var senderName = from["name"] as string;

            if (data.EndsWith("send"))
            {
                var gift = data.Substring(0, data.Length - 4);
                PlayerPrefs.SetInt(gift + "state", 1);
                RefreshGift(gift);
                AddRow(giftReceivedRowPrefab, senderName + " sent you " + gift);
            }
            else if (data.EndsWith("want"))
            {
                var gift = data.Substring(0, data.Length - 4);
                requesteeIDs.Add(from["id"] as string);
                requestedGiftNames.Add(gift);
                AddRow(requestReceivedRowPrefab, senderName + " wants " + gift);
            }
        }
    }

    /// <summary>
    /// Shows a newly unlocked gift in the menu and re-checks the birthdays it may complete.
    /// </summary>
    private void RefreshGift(string giftName)
    {
        var giftObject = GameObject.Find(giftName);
        var gift = giftObject != null ? giftObject.GetComponent<MainMenuGift>() : null;
        if (gift != null)
        {
            gift.LoadState();
            gift.RefreshState();
        }
        if (BirthdayPageManager.Instance != null)
        {
            BirthdayPageManager.Instance.RefreshBirthdayButtons();
        }
    }

    /// <summary>
    /// Rows lie on one another, the newest first, as the buttons answer the newest request; only
    /// the first is shown, the buttons show the next one.
    /// </summary>
    private void AddRow(GameObject prefab, string text)
    {
        var row = Instantiate(prefab) as GameObject;
        var rowTransform = row.transform;
        rowTransform.parent = receivedRowsParent;
        rowTransform.localPosition = Vector3.zero;
        rowTransform.localRotation = Quaternion.identity;
        rowTransform.localScale = prefab.transform.localScale;
        rowTransform.Find("Label").GetComponent<UILabel>().text = text;
        foreach (var olderRow in receivedGiftsList)
        {
            olderRow.SetActive(false);
        }
        receivedGiftsList.Insert(0, row);
    }
}
