/*
 * Adds a random offset of up to ±shakeIntesity to the camera's position in each LateUpdate; the
 * intensity stays between 0 and 1 and drops by 1 per second, so 0.5 dies out after half a second.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	public bool startShake;
	public float shakeIntesity;
	int index;
	Vector3 startPos;

	void LateUpdate() // Bascilly just shakes the camera
	{
		if (startShake)
		{
			startPos = transform.position;
			startShake = false;
		}

		shakeIntesity -= Time.deltaTime;
		shakeIntesity = Mathf.Clamp(shakeIntesity, 0, 1);

		RandomLerp();
	}

	void RandomLerp()
	{
		transform.position = Vector3.Lerp(startPos, transform.position + new Vector3(Random.Range(-shakeIntesity, shakeIntesity), Random.Range(-shakeIntesity, shakeIntesity), -10), 1);	
	}
}
