// Stand-in for NGUI's NGUITools: the one helper the scripts use.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}
}
