// Stand-in for NGUI's UIButton: isEnabled turns the button's collider on or off, so a disabled
// button gets no clicks from UICamera.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return col != null && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (col != null)
			{
				col.enabled = value;
			}
		}
	}
}
