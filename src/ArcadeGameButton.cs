/*
 * Turns taps on scene objects into arcade button actions. A press records the pointer position and
 * the object hit by a ray from the tagged camera. Moving more than 20 pixels while held cancels
 * the tap, and release acts on the hit object by its name. Once the back button sets guiLock, no
 * button reacts and Escape quits.
 */
using UnityEngine;

public class ArcadeGameButton : MonoBehaviour
{
		GameObject currentBtn;
		bool     oneTouch;
		Vector2  mousePos;
		RaycastHit hit;
		bool guiLock;
		Camera currentCam;
	

	void Start ()
		{
				currentCam = GameObject.FindWithTag ("Camera").camera;
		}
	
		// Update is game main loop 
		void Update ()
		{

				//exit app on back button
				if (Input.GetKeyUp (KeyCode.Escape) && guiLock) {
						Application.Quit ();
				}

				//####################	INPUT MOUSE GET POSITION	###################//
				Ray ray = currentCam.ScreenPointToRay (Input.mousePosition);


				// Update mouse control
				if (Input.GetMouseButtonDown (0)) {
						mousePos = Input.mousePosition;
						oneTouch = true;
						// The ray reaches 100 units; a miss or a set guiLock clears currentBtn, so
						// the matching release does nothing.
						if (Physics.Raycast(ray,out hit, 100) && !guiLock) {
								currentBtn = hit.transform.gameObject;
						} else {
								currentBtn = null;
						}
			
						
				}
		
		// check mouse movement
				if (Input.GetMouseButton(0)) {					
					// Example: press at x=100 and drag to x=125, a gap of 25 > 20, so the release
					// is ignored.
					if (Mathf.Abs (mousePos.x - Input.mousePosition.x) > 20) {
						oneTouch = false;
					}
					if (Mathf.Abs (mousePos.y - Input.mousePosition.y) > 20) {
						oneTouch = false;
					}
					
					
				}

				if (Input.GetMouseButtonUp (0)) {

						if (oneTouch && currentBtn != null) {
								if (currentBtn.transform.name == "BtnReplay"  && !guiLock) {
									StartCoroutine(AsyncLoading.Load("ArcadeScene","LoadingPanel", ThreadPriority.High));
								}
								if (currentBtn.transform.name == "BtnUndo"  && !guiLock) {
										// Needs an ArcadeGameScript on this same GameObject.
										gameObject.GetComponent<ArcadeGameScript> ().MakeUndo ();

								}
								if (currentBtn.transform.name == "BtnHint"  && !guiLock) {

								}	
								if(currentBtn.transform.name == "BtnGameBack" && !guiLock){
					                    // Locks further button presses and switches Escape to
					                    // quitting while the menu scene loads.
					                    guiLock = true;
										StartCoroutine(AsyncLoading.Load("Menu","LoadingPanel", ThreadPriority.High));
								}
							

						}
			
				}
		
		
		}
}
