// Stand-in for NGUI's UIInput: an input field's text; Submit is what the host calls when the
// player has typed a text, and sends "OnSubmit" to its own GameObject as NGUI does on Enter.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public void Submit(string text)
	{
		this.text = text;
		gameObject.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
	}
}
