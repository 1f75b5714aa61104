/*
 * Drives two looping sounds from this object's Rigidbody2D each frame (a spin sound from angular
 * velocity and a dash sound from linear speed) and plays a random hit clip on each collision.
 * LateUpdate caches the speed, so Update and the collision handler read the value stored at the
 * end of the previous frame.
 */
using UnityEngine;

public class HitSounds : MonoBehaviour
{
    AudioSource source, playerSource, dashSource;
    AudioClip Impact;
    float speed, lerp, lastValue;
    int min = 1, max = 11;
	// Use this for initialization
	void Start ()
    {
        playerSource = GetComponent<AudioSource>();
        // The dash AudioSource is expected on the first child of this object.
        dashSource = transform.GetChild(0).GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update ()
    {
		// Fast spin, in degrees per second, drives volume and pitch directly; at 900 the volume is
		// 0.9 and the pitch is 9 at normal time scale.
		if (Mathf.Abs(GetComponent<Rigidbody2D>().angularVelocity) > 800f)
        {
            playerSource.volume = Mathf.Abs(GetComponent<Rigidbody2D>().angularVelocity) / 1000f;
            playerSource.pitch = Mathf.Abs(GetComponent<Rigidbody2D>().angularVelocity) / 100f * Time.timeScale;
            lastValue = Mathf.Abs(GetComponent<Rigidbody2D>().angularVelocity);
            lerp = 0;
        }
        else
        {
            // Below the threshold, both values fade from the last fast reading to zero as lerp
            // grows at 2 per second, reaching silence after half a second.
            playerSource.volume = Mathf.Lerp(lastValue / 1000f, 0, lerp);
            playerSource.pitch = Mathf.Lerp(lastValue / 360f, 0, lerp) * Time.timeScale;
            lerp += Time.deltaTime * 2f;
  
        }
        // Squared scaling: a speed of 15 gives pitch 1, and the volume reaches 1 at a speed of 35.
        dashSource.pitch = Mathf.Pow(speed / 15, 2) * Time.timeScale;
        dashSource.volume = Mathf.Pow(speed / 35, 2);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // The integer Random.Range excludes max, so clips Hit1 to Hit10 are chosen.
        Impact = Resources.Load("sound/hits/Hit" + Random.Range(min, max)) as AudioClip;
        GameObject instance = Instantiate(Resources.Load("SoundSource"), transform) as GameObject;
        AudioSource source = instance.GetComponent<AudioSource>();
        source.volume = Mathf.Pow(speed / 35, 2);
        source.pitch = Random.Range(0.8f, 1.2f) * Time.timeScale;
        source.PlayOneShot(Impact);
        // The temporary source is removed after one second, so longer clips are cut off.
        Destroy(instance, 1f);
    }

    void OnCollisionStay2D(Collision2D col)
    {

    }

    void OnCollisionExit2D(Collision2D col)
    {
        
    }

    void LateUpdate()
    {
        speed = GetComponent<Rigidbody2D>().velocity.magnitude;
    }
}
