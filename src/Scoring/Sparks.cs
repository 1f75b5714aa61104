/*
 * Spark effect that destroys itself after five seconds. It stops emitting once detached from its
 * parent or one second after it starts, so particles already emitted can fade out.
 */
using UnityEngine;

public class Sparks : MonoBehaviour {
    float startTime;
	// Use this for initialization
	void Start () {
        Destroy(gameObject, 5f);
        startTime = Time.time;
	}

    void Update()
    {
        if (!transform.parent)
        {
            var emission = gameObject.GetComponent<ParticleSystem>().emission;
            emission.rate = 0f;
        }
        // Emission also stops after one second, even while the effect is still attached.
        if (Time.time > startTime + 1)
        {
            var emission = gameObject.GetComponent<ParticleSystem>().emission;
            emission.rate = 0f;
        }
    }
}
