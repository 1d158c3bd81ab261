/*
 * Picks the renderer's texture on Start from a static index shared by every instance; the index
 * advances only when canChange is true and isRepeat is false.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
internal sealed class TextureRandomizer : MonoBehaviour
{
	internal static bool isRepeat = false;
	internal static bool canChange = false;
	
	private static int currentBG = 0;
	
	[SerializeField]
	private Texture2D[] textures;

	void Start ()
	{
		AssignNextTexture();
	}
	
	private void AssignRandomTexture()
	{
		renderer.material.mainTexture = textures[Random.Range(0, textures.Length)];
	}
	
	private void AssignNextTexture()
	{
		if(canChange && !isRepeat)
		{
			currentBG++;
		}
		if(currentBG >= textures.Length)
		{
			currentBG = 0;
		}
		renderer.material.mainTexture = textures[currentBG];
		// Clearing the flag here means a repeat request holds for one assignment only; past the
		// last texture the index wraps to 0.
		isRepeat = false;
	}
}
