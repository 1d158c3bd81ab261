/*
 * Sends scores to the top-list server and reads rankings from it over WWW, with one coroutine per
 * request. SendScore posts a form with board, name, score, system language and device id, and
 * PostScore logs a network error or any reply other than "ok". GetScore remembers the board and
 * starts LoadScores, which asks for one page by offset, scope and language and decodes the reply
 * as a JSON list. It then clears the matching board's list object and builds a row for each object
 * entry. A failure at any step ends the coroutine with a log and leaves the old rows in place.
 */
using System;
using System.Collections;
using Prime31;
using UnityEngine;

/// <summary>
/// Talks to the top-list server (Settings.topListURL): posts scores and fills a board's list
/// object with a row (Rank, Name, Score labels) per entry of its top 10.
/// </summary>
public class TopListScript : MonoBehaviour
{
    public static TopListScript instance;

    /// <summary>
    /// "action" or "arcade"; GetScore records the board it asks for.
    /// </summary>
    internal string activeBoard = "action";

    /// <summary>
    /// "Genel" (world) or "Local" (players of the same language).
    /// </summary>
    internal string activeScope = "Genel";

    public GameObject actionHighScoreList;
    public GameObject arcadeHighScoreList;
    public GameObject rowPrefab;
    public float rowSpacing = 40f;

    private void Awake()
    {
        instance = this;
    }

    public void GetScore(string board, int offset, string scope)
    {
        activeBoard = board;
        StartCoroutine(LoadScores(board, offset, scope));
    }

    public void SendScore(string score, string board, string playerName)
    {
        var form = new WWWForm();
        form.AddField("board", board);
        form.AddField("name", playerName ?? string.Empty);
        form.AddField("score", score);
        form.AddField("lang", Application.systemLanguage.ToString());
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        StartCoroutine(PostScore(new WWW(Settings.topListURL, form)));
    }

    private IEnumerator PostScore(WWW www)
    {
        yield return www;
        if (www.error != null)
        {
            Debug.Log("Top list send failed: " + www.error);
        }
        else if (www.text != "ok")
        {
            Debug.Log("Top list send refused: " + www.text);
        }
    }

    private IEnumerator LoadScores(string board, int offset, string scope)
    {
        // Each text value is URL-escaped, while offset is an int and needs no escaping.
        var www = new WWW(Settings.topListURL + "?board=" + Uri.EscapeDataString(board) + "&offset=" + offset
            + "&scope=" + Uri.EscapeDataString(scope) + "&lang=" + Uri.EscapeDataString(Application.systemLanguage.ToString()));
        yield return www;
        if (www.error != null)
        {
            Debug.Log("Top list failed: " + www.error);
            yield break;
        }

        var entries = Json.jsonDecode(www.text) as ArrayList;
        if (entries == null)
        {
            Debug.Log("Top list answer is not a list: " + www.text);
            yield break;
        }

        // Any board other than "arcade" fills the action list.
        var list = board == "arcade" ? arcadeHighScoreList : actionHighScoreList;
        if (list == null) yield break;

        // Unity defers Destroy to the end of the frame, so the children can be walked while they
        // are destroyed, and old and new rows are both children until then.
        foreach (Transform oldRow in list.transform)
        {
            Destroy(oldRow.gameObject);
        }

        for (var i = 0; i < entries.Count; i++)
        {
            var entry = entries[i] as Hashtable;
            if (entry == null) continue;

            var row = Instantiate(rowPrefab) as GameObject;
            var rowTransform = row.transform;
            // Setting parent keeps the world position, so position, rotation and scale are reset
            // afterwards relative to the list.
            rowTransform.parent = list.transform;
            // Rows stack downwards by index: with rowSpacing 40, entry 2 sits at y = -80. Because
            // i also counts skipped non-object entries, a skipped entry leaves a gap.
            rowTransform.localPosition = new Vector3(0f, -i * rowSpacing, 0f);
            rowTransform.localRotation = Quaternion.identity;
            rowTransform.localScale = rowPrefab.transform.localScale;
            SetLabel(rowTransform, "Rank", entry["rank"]);
            SetLabel(rowTransform, "Name", entry["name"]);
            SetLabel(rowTransform, "Score", entry["score"]);
        }
    }

    /// <summary>
    /// A row without the named child is left unchanged, and a null value clears the label's text.
    /// </summary>
    private static void SetLabel(Transform row, string labelName, object value)
    {
        var label = row.Find(labelName);
        if (label != null)
        {
            label.GetComponent<UILabel>().text = value == null ? string.Empty : value.ToString();
        }
    }
}
