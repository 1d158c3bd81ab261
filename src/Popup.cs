/*
 * Requests an advertisement from a server, shows it in a popup, and records which ads have been
 * shown. Start hides the popup and, unless Settings.adShowed is set, calls CheckAdvertise after
 * 0.2 seconds. WaitAdvertise then parses the JSON reply, blocks UI camera input, fills in the
 * texts and loads one image. Update treats a short press and release on a named collider as a tap:
 * yes, banner or icon opens the link and reports the click, while no or Escape calls Cancel.
 * Cancel saves the ad id, restores input and destroys the object after the closing animation.
 */
using UnityEngine;
using System.Collections;
using OldPrime31;

public class Popup : MonoBehaviour
{	
	private GameObject currentBtn;
	/// <summary>
	/// Stays true only while the pointer stays within 20 pixels of its press point on each axis.
	/// </summary>
	private bool oneTouch = false;	
	private Vector2 mousePos;
	private RaycastHit hit;
	
	private string adId;
	private WWW www;
	private string adURL = string.Empty;
	
	public GameObject bgObj;
	public GameObject popupObj;
	public TextMesh Text;
	public TextMesh TextYes;
	public TextMesh TextNo;
	
	public GameObject Icon;
	public GameObject Banner;
	
	public UICamera pubUICam;
	
	void Start()
	{	
		bgObj.SetActiveRecursively(false);
		popupObj.SetActiveRecursively(false);	
		
		if (!Settings.adShowed){
			Invoke("CheckAdvertise",0.2f);
		}
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape)){Cancel();}
		
		// Casts from this object's own camera, so only colliders within 100 units of it can be
		// tapped.
		Ray ray = camera.ScreenPointToRay (Input.mousePosition);
		
		if(Input.GetMouseButtonDown(0)){
			mousePos = Input.mousePosition;
			oneTouch = true;
				
			if(Physics.Raycast(ray,out hit,100f)){
					currentBtn = hit.transform.gameObject;
			}else{
				currentBtn = null;
			}
		}
		
		if (Input.GetMouseButton(0)){
			// For example, a press at x=100 dragged to x=121 moves 21 pixels, which is over 20 and
			// cancels the tap, while x=120 keeps it.
			if (Mathf.Abs(mousePos.x - Input.mousePosition.x) > 20){
				oneTouch = false;	
			}
			if (Mathf.Abs(mousePos.y - Input.mousePosition.y) > 20){
				oneTouch = false;
			}
		}
		
		if(Input.GetMouseButtonUp(0) && oneTouch && currentBtn != null){
			Debug.Log(currentBtn.transform.name);
			
			if(currentBtn.transform.name == "PopupYes" 
				|| currentBtn.transform.name == "PopupBanner" 
				|| currentBtn.transform.name == "PopupIcon" ){
                // Until an ad has loaded, adURL is empty, so these buttons do nothing.
                if (adURL != string.Empty){
					Application.OpenURL(adURL);
					clickedAdvertise();
					Cancel();
				}
			}
			if(currentBtn.transform.name == "PopupNo"){
				Cancel();
			}
		}
	}
	
	void Cancel()
	{
		// Returns at once when the popup is not active, so Escape before an ad appears, or a
		// second Cancel, changes nothing.
		if(!popupObj.activeSelf){return;}
		
		pubUICam.useMouse = true;
		pubUICam.useTouch = true;
		
		Hashtable adDB = new Hashtable();
		
		if (!PlayerPrefs.GetString("Advertise", string.Empty).Equals(string.Empty)){
			adDB = (Hashtable)Json.jsonDecode(PlayerPrefs.GetString("Advertise", string.Empty)); 
		}
		
		// Each ad id is stored once with the value "1"; ids already present are kept as they are.
		if(!adDB.ContainsKey(adId.ToString())){
			adDB.Add(adId.ToString(),"1");	
		}
		
		// This saved map is sent as the "old" field by the next CheckAdvertise.
		PlayerPrefs.SetString("Advertise",Json.jsonEncode(adDB));
		
		animation.Play("popup_going");
		Invoke("KillMe",0.5f);
	}
	
	private void KillMe(){
   		Destroy(gameObject);
    }
	
	public void clickedAdvertise()
	{   
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("game_code",Settings.gameCode);
		wwwForm.AddField("version",Settings.gameVersionCode);
		wwwForm.AddField("platform",Application.platform.ToString());
		wwwForm.AddField("lang",Application.systemLanguage.ToString());
		wwwForm.AddField("device_id",SystemInfo.deviceUniqueIdentifier.ToString());	
		wwwForm.AddField("ad_id",adId.ToString());
		
		// The click report is sent without waiting for or reading its response.
		www = new WWW (Settings.advertiseURL,wwwForm);
	}
    
    public void CheckAdvertise()
	{
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("game_code",Settings.gameCode);
		wwwForm.AddField("version",Settings.gameVersionCode);
		wwwForm.AddField("platform",Application.platform.ToString());
		wwwForm.AddField("lang",Application.systemLanguage.ToString());
		wwwForm.AddField("device_id",SystemInfo.deviceUniqueIdentifier.ToString());
		wwwForm.AddField("old",PlayerPrefs.GetString("Advertise", string.Empty));
		
		www = new WWW(Settings.advertiseURL,wwwForm);
		StartCoroutine (WaitAdvertise(www));		
	}
    
    private IEnumerator WaitAdvertise(WWW www)
	{
		yield return www;
			
		if (www.error == null){
			
			// Set on any error-free reply, even an empty one, so later Start calls skip the
			// request while it stays true.
			Settings.adShowed = true;
			
			if (www.text != string.Empty){
					
				//Text stuff
      			Hashtable AdInfo  = new Hashtable();
			    AdInfo = (Hashtable)Json.jsonDecode(www.text);
				adId = (string)AdInfo["id"];
				
				pubUICam.useMouse = false;
				pubUICam.useTouch = false;
				
				bgObj.SetActiveRecursively(true);
				popupObj.SetActiveRecursively(true);
				// Both images stay hidden until a download finishes; when an icon is given, the
				// banner is not loaded.
				Icon.GetComponent<MeshRenderer>().enabled = false;
				Banner.GetComponent<MeshRenderer>().enabled = false;
				Text.text = (string)AdInfo["text"];
				TextYes.text = (string)AdInfo["yes"];
				TextNo.text = (string)AdInfo["no"];
				adURL  = (string)AdInfo["link"];
				
				if ((string)AdInfo["icon"] != string.Empty)
				{
					//icon stuff
					www = new WWW(Settings.advertiseIMG + (string)AdInfo["icon"]);
					StartCoroutine(WaitIcon(www, Icon));
				}
				else if ((string)AdInfo["banner"] != string.Empty)
				{				
					www = new WWW(Settings.advertiseIMG + (string)AdInfo["banner"]);
					StartCoroutine(WaitIcon(www, Banner));				
				}
				animation.Play("popup_coming");
			}else{
				Debug.Log("No Advertise " + www.text);
			}
		}else{
			Debug.Log("Advertise Error");
		}
	}
	
    IEnumerator WaitIcon(WWW wwwIcon, GameObject obj)
    {
		// wait until the download is done
        yield return wwwIcon;
		
		// Leaves the renderer hidden when the download fails or the target is gone.
		if (wwwIcon.error == null &&  obj != null){
			obj.renderer.material.mainTexture = wwwIcon.texture;
			obj.GetComponent<MeshRenderer>().enabled = true;
		}
    }
}
