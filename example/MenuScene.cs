// PLACEHOLDER: being written.
using UnityEngine;

static partial class Scenes
{
	static void Menu()
	{
		UICamera uiCamera;
		Common(out uiCamera);
	}
}
