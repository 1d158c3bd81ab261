/*
 * Shows the action or arcade top-10 list according to the static boardNameToLoad, set before the
 * scene starts, then asks TopListScript for that board's scores.
 */
using UnityEngine;

public class Top10SceneClient : MonoBehaviour {		

	internal static string boardNameToLoad = "action";
	// Use this for initialization
	void Start () {
		// Any other board name leaves both lists as they are but still requests scores.
		if (boardNameToLoad=="action")
		{
			actionHighScoreList.SetActive(true);
			arcadeHighScoreList.SetActive(false);
			scoreListName.text = "TOP 10 ACTION";
		}
		else if(boardNameToLoad=="arcade")
		{
			arcadeHighScoreList.SetActive(true);
			actionHighScoreList.SetActive(false);
			scoreListName.text = "TOP 10 ARCADE";
		}
		GetTop10();
	}
	
	public GameObject actionHighScoreList, arcadeHighScoreList;
	public UILabel scoreListName;
	
	void GetTop10() 
	{
        TopListScript.instance.GetScore(boardNameToLoad, 0, TopListScript.instance.activeScope);
	}
}
