/*
 * Clicking this object asks the scene's GameScript to load the next level.
 */
using UnityEngine;

public class NextLevelButtonTEST : MonoBehaviour {

#region EVENT FUNCTIONS
	private void OnClick()
	{
		GameObject.Find("GameScript").GetComponent<GameScript>().NextLevel();
	}
#endregion
}
