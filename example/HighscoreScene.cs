// PLACEHOLDER: being written.
using UnityEngine;

static partial class Scenes
{
	static void Highscore()
	{
		UICamera uiCamera;
		Common(out uiCamera);
	}
}
