/*
 * Removes its own game object destroyDelay seconds after Start runs.
 */
using UnityEngine;

sealed class FloatingLabel : MonoBehaviour
{
	public float destroyDelay;	
	
	void Start()
	{
		AutoDestroy( destroyDelay );
	}
	
	void AutoDestroy( float delay )
	{
		Destroy( this.gameObject, delay );
	}
}
