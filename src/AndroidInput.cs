/*
 * Handles the Escape key each frame. In the Game, ArcadeScene, ActionScene and Highscore scenes it
 * starts one asynchronous load of the Menu scene. In the Menu scene it reads the shared
 * CollectionTweener.Instance.currentCollection to step back one level, either by moving the main
 * menu or by tweening from a back-button object. It quits the application when no listed
 * collection is open.
 */
using UnityEngine;

public class AndroidInput : MonoBehaviour {
	private bool isLoading = false;

	[SerializeField] private MainMenuMover mainMenuMover;
	[SerializeField] private GameObject birthdaysBackButton;
	[SerializeField] private GameObject birthday1BackButton;
	[SerializeField] private GameObject birthday2BackButton;
	[SerializeField] private GameObject birthday3BackButton;

	void Update(){
		UpdateAndroidInput();
	}
	
	
	/// <summary> 
	/// Method that updates the android input. 
	/// If the back button is pressed a specific action is preformed depending on which scene and animation condition the game is in.
	/// </summary>
	void UpdateAndroidInput() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (Application.loadedLevelName == "Game" || Application.loadedLevelName == "ArcadeScene" ||
			    Application.loadedLevelName == "ActionScene" || Application.loadedLevelName == "Highscore" ) {
				
				// isLoading is never cleared in this class, so further Escape presses during the
				// load cannot start a second load.
				if (!isLoading) {
					StartCoroutine(AsyncLoading.Load("Menu", "LoadingPanel", ThreadPriority.High));
					isLoading = true;
				}
			}
			if (Application.loadedLevelName == "Menu") {
				// Collections 3 to 5 step back to 2, and collections 1 and 2 step back to -1; -1
				// or any unlisted value reaches default and quits.
				switch (CollectionTweener.Instance.currentCollection) {
				case 1:
					CollectionTweener.Instance.currentCollection = -1;
					StartCoroutine (mainMenuMover.MoveMainMenu ());
					break;

				case 2:
					CollectionTweener.Instance.currentCollection = -1;
					CollectionTweener.Instance.PlayCollectionTweens(birthdaysBackButton);
					break;

				case 3:
					CollectionTweener.Instance.currentCollection = 2;
					CollectionTweener.Instance.PlayCollectionTweens(birthday1BackButton);
					break;

				case 4:
					CollectionTweener.Instance.currentCollection = 2;
					CollectionTweener.Instance.PlayCollectionTweens(birthday2BackButton);
					break;

				case 5:
					CollectionTweener.Instance.currentCollection = 2;
					CollectionTweener.Instance.PlayCollectionTweens(birthday3BackButton);
					break;

				default:
					Application.Quit();
					break;
				}
			}
		}
	}
}
