/*
 * Plays the warning clip at the world origin when sound is enabled.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
	public AudioClip last10secondsaudio;
	
	void PlayClip ()
	{
		if (Settings.IsSound())
		AudioSource.PlayClipAtPoint(this.last10secondsaudio, Vector3.zero);
	}
}
