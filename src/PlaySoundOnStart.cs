/*
 * Starts the attached audio during the particle system's first 0.1 seconds, unless it is already
 * playing.
 */
using UnityEngine;

internal sealed class PlaySoundOnStart : MonoBehaviour
{
	private void Update()
	{
		if (GetComponent<ParticleSystem>().time > 0 && GetComponent<ParticleSystem>().time < 0.1f && 
            !audio.isPlaying)
			audio.Play();
	}
}
