// Stand-in for NGUI's UICheckbox: a click flips isChecked and sends "OnActivate" with the new
// state to its own GameObject.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	[SerializeField] bool mChecked = true;

	public bool isChecked
	{
		get { return mChecked; }
		set { mChecked = value; }
	}

	void OnClick()
	{
		mChecked = !mChecked;
		gameObject.SendMessage("OnActivate", mChecked, SendMessageOptions.DontRequireReceiver);
	}
}
