/*
 * Emits particles at 100 times the parent body's speed, draining 5000 per second, then detaches: a
 * speed of 20 gives 2000, which lasts 0.4 s.
 */
using UnityEngine;

public class Gibs : MonoBehaviour 
{
	ParticleSystem system;

	void Start () 
	{
		system = gameObject.GetComponent<ParticleSystem>();
		if (transform.parent)
			system.emissionRate = transform.parent.GetComponent<Rigidbody2D>().velocity.magnitude * 100;
	}
	
	void Update () // Pewpewpewpewpewpewpewpew
	{
		system.emissionRate -= Time.deltaTime * 5000;
		
		if (system.emissionRate <= 0)
			transform.parent = null;
	}
}
