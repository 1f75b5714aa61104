/*
 * Drives a computer-controlled ball each frame: it picks the nearest other "Player"-tagged object,
 * casts a ray toward it, and either charges it with torque and force or, when an "Obstacle" blocks
 * the ray, rolls sideways toward x = 0. A separate pointer object, found by name, is kept one unit
 * from the body and turned toward the chosen direction, and dashes fire along it. Collision
 * callbacks clear the jump and dash flags and record the last player touched, who scores when this
 * object passes 50 units from the origin and is destroyed.
 */
using UnityEngine;

public class AI : MonoBehaviour 
{
	GameObject[] players;
	GameObject pointer;
	GameObject target;

	Rigidbody2D rigid;

	bool inAir;
	bool inAirDash;
	bool hasJumped;
	bool hasDashed;
	bool obstructed;

	float targetDist;

	float cooldown;
	float jumpCooldown;
	float timeStamp;
	float stunTimer;
	float jumpPower = 400;
	float dragTimer;

	public int flashTime = 5;
	int flashIndex;
	float flashTimer;

	/// <summary>
	/// Public request flag: Update copies it into isStunned and clears it, so setting it again
	/// restarts the flash from index 0; both start true, so a new object flashes and stays still at
	/// spawn.
	/// </summary>
	public bool stunned = true;
	bool isStunned = true;

	string lastHit;

	/// <summary>
	/// Slerp progress for the pointer: rotLerp for the sideways aim when obstructed, rotLerp2 for
	/// aiming at the target; each branch zeroes the other and stores its start rotation, so
	/// switching modes blends from the pointer's current angle.
	/// </summary>
	float rotLerp;
	float rotLerp2;
	Quaternion startRot;
	Quaternion startRot2;

	Color color;

	void Start () 
	{
		players = GameObject.FindGameObjectsWithTag("Player");
		pointer = GameObject.Find(name + " Triangle");
		rigid = gameObject.GetComponent<Rigidbody2D>();
		color = gameObject.GetComponent<Renderer>().material.color;
	}

	void Update () 
	{
		if (stunned)
		{
			isStunned = true;
			flashIndex = 0;
			stunned = false;
		}

		if (isStunned)
			FlashColor();

		else
		{
			gameObject.GetComponent<Renderer>().material.SetColor("_EmissionColor", color);
			gameObject.GetComponent<Renderer>().material.SetColor("_Color", color);
		}

		// Refreshed every frame because players are destroyed when knocked out.
		players = GameObject.FindGameObjectsWithTag("Player");

		NearestPlayer();

		if (target)
		{
			// The ray has no length limit and reports the first collider it meets; only a hit
			// tagged "Obstacle" counts, so hitting the target or anything else clears obstructed.
			RaycastHit2D hit = Physics2D.Raycast(pointer.transform.position, target.transform.position - pointer.transform.position, Mathf.Infinity);
			Debug.DrawRay(pointer.transform.position, target.transform.position - pointer.transform.position, Color.red);

			if (hit && hit.transform.tag == "Obstacle")
				obstructed = true;
			else
				obstructed = false;
		}

		else
		{
			// With up set to -position, the pointer's local up faces the origin, and
			// Translate(Vector3.up) moves it one unit along that local axis.
			pointer.transform.position = transform.position;
			pointer.transform.rotation = Quaternion.Slerp(startRot2, Quaternion.LookRotation(new Vector3(0, 0, 1), -transform.position), rotLerp2);
			pointer.transform.Translate(Vector3.up);
		}
		
		if (target && !obstructed)
		{
			pointer.transform.position = transform.position;
			pointer.transform.rotation = Quaternion.Slerp(startRot2, Quaternion.LookRotation(new Vector3(0, 0, 1), target.transform.position - pointer.transform.position), rotLerp2);
			pointer.transform.Translate(Vector3.up);
			rotLerp = 0;
			startRot = pointer.transform.rotation;
			rotLerp2 += Time.deltaTime * 4;

			// Pushing stops while spin is outside ±500, which caps the roll speed; nothing is
			// pushed while stunned.
			if (rigid.angularVelocity < 500 && rigid.angularVelocity > -500 && !isStunned)
			{
				if (transform.position.x > 0)
				{
					rigid.AddTorque(Time.deltaTime * 500);
					rigid.AddForce((target.transform.position - transform.position).normalized * Time.deltaTime * 500);
				}

				else
				{
					rigid.AddTorque(Time.deltaTime * -500);
					rigid.AddForce((target.transform.position - transform.position).normalized * Time.deltaTime * 500);
				}
				
				rotLerp += Time.deltaTime * 4;
			}
		}

		// Rolls toward x = 0: at x = -3 the force points right and the pointer turns toward
		// Vector2.right.
		if (target && obstructed)
		{
			pointer.transform.position = transform.position;

			if (rigid.angularVelocity < 500 && rigid.angularVelocity > -500 && !isStunned)
			{
				if (transform.position.x < 0)
				{
					rigid.AddTorque(Time.deltaTime * -500);
					rigid.AddForce(Vector2.right * Time.deltaTime * 500);

					pointer.transform.rotation = Quaternion.Slerp(startRot, Quaternion.LookRotation(new Vector3(0, 0, 1), Vector2.right), rotLerp);
				}

				else
				{
					rigid.AddTorque(Time.deltaTime * 500);
					rigid.AddForce(Vector2.right * Time.deltaTime * -500);

					pointer.transform.rotation = Quaternion.Slerp(startRot, Quaternion.LookRotation(new Vector3(0, 0, 1), Vector2.left), rotLerp);
				}
			}

			pointer.transform.Translate(Vector3.up);

			rotLerp += Time.deltaTime * 4;

			rotLerp2 = 0;
			startRot2 = pointer.transform.rotation;
		}

		// inAirDash is set at once on losing contact, but inAir only 0.3 s after the last
		// OnCollisionStay2D, so a jump just after leaving a surface still counts as grounded.
		if (!rigid.IsTouchingLayers())
		{
			inAirDash = true;
			if (timeStamp < Time.time - .3f)
				inAir = true;
		}

		// Jumps when the target is more than 1 unit higher, at most every 0.5 s; vertical speed is
		// zeroed first so the jump height does not depend on falling speed, and a jump made while
		// inAir uses up the single air jump.
		if (target && target.transform.position.y - transform.position.y > 1 && !hasJumped && jumpCooldown < Time.time && !isStunned)
		{
			jumpCooldown = Time.time + .5f;
			rigid.velocity = new Vector2(rigid.velocity.x, 0);
			rigid.AddForce(Vector2.up * jumpPower);
			if (inAir) hasJumped = true;
		}

		// Dashes within 7 units of the target or beyond |x| = 25: velocity is zeroed, then an
		// impulse of 50 goes toward the pointer, and the next dash waits a random 1.5 to 3 s.
		if (!hasDashed && cooldown < Time.time && !isStunned && !obstructed)
		{
			if (targetDist < 7 || Mathf.Abs(transform.position.x) > 25)
			{
				rigid.velocity = new Vector2(0, 0);
				rigid.AddForce(50 * (pointer.transform.position - transform.position).normalized, ForceMode2D.Impulse);
				cooldown = Time.time + Random.Range(1.5f, 3f);
				dragTimer = Time.time + 1.5f;
				if (inAirDash) hasDashed = true;
			}
		}

		// Drag applies only in the first 0.5 s after a dash: a dash at t = 10 sets dragTimer to
		// 11.5, so drag is 5 until t = 10.5.
		if (dragTimer - 1 > Time.time) rigid.drag = 5;
		else rigid.drag = 0;

		// The scorer's counter is found by name as lastHit plus " Text"; the pointer is flagged
		// dead and parked far away before this object is destroyed.
		if (transform.position.magnitude > 50)
		{
			if (GameObject.Find(lastHit))
				GameObject.Find(lastHit + " Text").GetComponent<ScoreText>().score++;

			pointer.GetComponent<RespawnScript>().dead = true;

			pointer.transform.position = new Vector2(10000, 10000);

			var fxExplode = Instantiate(Resources.Load("DeathExplosion"), transform.position, Quaternion.LookRotation(new Vector3(0, 0, 1), -transform.position)) as GameObject;
			fxExplode.GetComponent<ParticleSystem>().startColor = color;

			Camera.main.GetComponent<CameraShake>().shakeIntesity = .5f;
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Linear scan that skips destroyed entries and this object; the strict &lt; keeps the first of
	/// equal distances, and target becomes null when no one else is left.
	/// </summary>
	void NearestPlayer()
	{
		var shortDist = 1e9f; 
		GameObject nearestp = null;

		for (var i = 0; i < players.Length; i++)
		{
			if (players[i])
			{
				if ((players[i].transform.position - transform.position).magnitude < shortDist && players[i] != gameObject)
				{
					shortDist = (players[i].transform.position - transform.position).magnitude;
					nearestp = players[i];
				}
			}
		}
		if (nearestp)
		{
			target = nearestp;
			targetDist = (target.transform.position - transform.position).magnitude;
		}
		else
		{
			target = null;
		}
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "Player")
			lastHit = col.gameObject.name;
	}

	/// <summary>
	/// Any ongoing contact, not only with the ground, restores the jump and dash and stamps the
	/// time used by the 0.3 s air delay.
	/// </summary>
	void OnCollisionStay2D(Collision2D col)
	{
		inAir = false;
		hasJumped = false;
		hasDashed = false;
		timeStamp = Time.time;
	}

	/// <summary>
	/// Every 0.1 s flashIndex goes up by one; on other frames an even index shows white and an odd
	/// one the original colour, and after flashTime steps (5 steps, about 0.5 s) the stun ends.
	/// </summary>
	void FlashColor()
	{
		if (Time.time > flashTimer)
		{
			flashTimer = Time.time + .1f;
			flashIndex++;
		}

		else if (flashIndex % 2 == 0)
		{
			gameObject.GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.white);
			gameObject.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
		}

		else
		{
			gameObject.GetComponent<Renderer>().material.SetColor("_EmissionColor", color);
			gameObject.GetComponent<Renderer>().material.SetColor("_Color", color);
		}


		if (flashIndex >= flashTime)
			isStunned = false;
	}
}
