// Stand-in for NGUI's UICamera: on the camera object, turns a press and release of the mouse (a
// host tap) on the same collider, seen through this camera, into "OnClick" on that object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public bool useMouse = true;
	public bool useTouch = true;
	public int eventReceiverMask = -1;

	GameObject mPressed;

	void Update()
	{
		// A host tap counts as both mouse and touch, so either switch turns it off.
		if (!useMouse || !useTouch)
		{
			mPressed = null;
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			mPressed = Raycast();
		}
		if (Input.GetMouseButtonUp(0))
		{
			GameObject released = Raycast();
			if (released != null && released == mPressed)
			{
				released.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			mPressed = null;
		}
	}

	GameObject Raycast()
	{
		Camera cam = GetComponent<Camera>();
		if (cam == null || !cam.enabled)
		{
			return null;
		}
		RaycastHit hit;
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit, float.PositiveInfinity, cam.cullingMask & eventReceiverMask))
		{
			return hit.collider.gameObject;
		}
		return null;
	}
}
