using UnityEngine;
using AssemblyCSharp;

/// <summary>
/// Controls a coin gameObject
/// </summary>
public class Coin : MonoBehaviour {

	/// <summary>
	/// Seconds the coin lives before exploding.
	/// </summary>
	private const float duration = 1.0f;
	public GameObject explosionObject;

	/// <summary>
	/// Explodes the coin. Adds explosion effect to the game.
	/// </summary>
	private void DestroyCoin()
	{
		Vector3 position = transform.position;
		
		// Instantiate explosion effect
		GameObject explosion = Instantiate(explosionObject, position, explosionObject.transform.rotation) as GameObject;
		
		if(explosion != null)
		{
			explosion.particleEmitter.emit = true;
		}
		
		// Destroy coin
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Sets coin's random velocity.
	/// </summary>
	private void RandomVelocity()
	{
		// Apply a random burst force
		rigidbody.velocity  = new Vector3(Random.Range(-3f, 3f), Random.Range(-0.5f, 1.5f), 0);
	}

	/// <summary>
	/// Unity's start method.
	/// </summary>
	void Start () {
		RandomVelocity();
		// Called by name, so renaming DestroyCoin stops the explosion.
		Invoke( "DestroyCoin", duration );
	}
	
}
