// Stand-in for NGUI's UIFilledSprite: a sprite shown filled to a part (0..1) in a colour.
using UnityEngine;

public class UIFilledSprite : MonoBehaviour
{
	[SerializeField] float mFillAmount = 1f;
	[SerializeField] Color mColor = Color.white;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}
}
