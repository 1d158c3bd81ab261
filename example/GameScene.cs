// PLACEHOLDER: being written.
using UnityEngine;

static partial class Scenes
{
	static void Game()
	{
		UICamera uiCamera;
		Common(out uiCamera);
	}
}
