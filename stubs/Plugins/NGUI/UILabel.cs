// Stand-in for NGUI's UILabel: a widget that holds a text and its colour (nothing is drawn here).
using UnityEngine;

public class UILabel : MonoBehaviour
{
	[SerializeField] string mText = "";
	[SerializeField] Color mColor = Color.white;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}
}
