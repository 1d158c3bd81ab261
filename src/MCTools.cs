/*
 * Persists across scene loads and, on Start, calls a static register method on an Android Java
 * class.
 */
using UnityEngine;

public class MCTools : MonoBehaviour {

	public static string device_id = string.Empty;
	
	AndroidJavaClass clazz;
	// Use this for initialization
	void Awake () {	
		DontDestroyOnLoad(this);
	}
	
	void Start () {
		clazz = new AndroidJavaClass("net.solnozo.tools.Main");
		clazz.CallStatic("register");
	}
}
