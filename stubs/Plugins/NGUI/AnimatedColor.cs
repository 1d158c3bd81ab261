// Stand-in for NGUI's AnimatedColor: a colour (set by scripts or animations) applied each frame
// to the UILabel on the same object.
using UnityEngine;

public class AnimatedColor : MonoBehaviour
{
	public Color color = Color.white;

	void Update()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null)
		{
			label.color = color;
		}
	}
}
