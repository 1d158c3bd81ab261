using UnityEngine;

/// <summary>
/// This script makes it easy to toggle another object's active state such as for panels that you want activated from some action.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	/// <summary>
	/// Object that will be activated or deactivated.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// The state that the target will be set to when the button is clicked.
	/// </summary>

	public bool state = true;

	void OnClick()
	{
		if (target != null)
		{
			NGUITools.SetActive(target, state);
		}
	}
}
