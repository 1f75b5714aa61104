/*
 * Drives one player ball. Start picks that player's input axis names and pointer triangle from the
 * object's name. Update flashes white while stunned, aims the pointer, then applies rolling, jump
 * and dash forces from input. When the ball goes more than 50 units from the origin, it scores for
 * the last player it hit and destroys itself. The collision callbacks refill the jump and dash and
 * record the last hit.
 */
using UnityEngine;


public class PlayerMovement : MonoBehaviour 
{
	string playerColor;
	
	string xAxis;
	string RStickX;
	string RStickY;
	string jump;
	string dash;
	string triName;

	string lastHit;
	
	GameObject pointer;

	Rigidbody2D rigid;

	public int flashTime = 5;
	int flashIndex;
	float flashTimer;

	bool inAir;
	bool inAirDash;
	bool hasJumped;
	bool hasDashed;

	float stunTimer;
	float timeStamp;
	float cooldown;

	float jumpPower = 400;
	/// <summary>
	/// Starting stunned makes the spawn flash run before any input is accepted.
	/// </summary>
	bool isStunned = true;
	public bool stunned = true;

	Color color;

	void Start()
	{
		switch (name)
		{
			case "Blue":
			xAxis = "Horizontal1";
			RStickX = "RStickX1";
			RStickY = "RStickY1";
			jump = "Jump1";
			dash = "Dash1";
			triName = "Blue Triangle";
			break;
			
			case "Red":
			xAxis = "Horizontal2";
			RStickX = "RStickX2";
			RStickY = "RStickY2";
			jump = "Jump2";
			dash = "Dash2";
			triName = "Red Triangle";
			break;
			
			case "Green":
			xAxis = "Horizontal3";
			RStickX = "RStickX3";
			RStickY = "RStickY3";
			jump = "Jump3";
			dash = "Dash3";
			triName = "Green Triangle";
			break;
			
			case "Yellow":
			xAxis = "Horizontal4";
			RStickX = "RStickX4";
			RStickY = "RStickY4";
			jump = "Jump4";
			dash = "Dash4";
			triName = "Yellow Triangle";
			break;

			default:
			Debug.Log("There is a player script on something that's not a player");
			break;
		}

		rigid = gameObject.GetComponent<Rigidbody2D>();
		pointer = GameObject.Find(triName);

		color = gameObject.GetComponent<Renderer>().material.color;

		// An AI component disables this script, so Update never runs for that player.
		if (gameObject.GetComponent<AI>())
			enabled = false;
	}
	
	void Update () 
	{
		// Setting the public stunned flag restarts the stun: it is copied into isStunned, the
		// flash count is reset, and the flag is cleared.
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
		

		if (name == "Blue") // Pointing
		{
			pointer.transform.position = transform.position + new Vector3(0, 0, -1);
			pointer.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, 1), GameObject.Find("Cursor").transform.position - transform.position);
			pointer.transform.Translate(Vector2.up, Space.Self);
		}

		else
		{
			pointer.transform.position = transform.position + new Vector3(0, 0, -1);
			pointer.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, 1), new Vector3(Input.GetAxis(RStickX), -Input.GetAxis(RStickY), -1).normalized);
			pointer.transform.Translate(Vector2.up, Space.Self);
		}



		// Input only adds spin and push while the angular speed is under 500 either way.
		if (rigid.angularVelocity < 500 && rigid.angularVelocity > -500 && !isStunned) // Movement under an angular velocity cap
		{
			rigid.AddTorque(Input.GetAxis(xAxis) * Time.deltaTime * -500);
			rigid.AddForce(Vector2.left * Input.GetAxis(xAxis) * Time.deltaTime * -500);
		}

		// inAir is set only after 0.3 s without contact, so a jump made just after leaving a
		// surface does not use up the air jump.
		if (!rigid.IsTouchingLayers())
		{
			inAirDash = true;
			if (timeStamp < Time.time - .3f)
				inAir = true;
		}

		// A jump counts against hasJumped only while inAir, which allows one extra jump in the
		// air.
		if (Input.GetButtonDown(jump) && !hasJumped && !isStunned) // Jump
		{
			rigid.velocity = new Vector2(rigid.velocity.x, 0);
			rigid.AddForce(Vector2.up * jumpPower);
			if (inAir) hasJumped = true;
		}

		if (Input.GetAxis(dash) > .3f && !hasDashed && cooldown < Time.time && !isStunned) // Dash
		{
			rigid.velocity = new Vector2(0, 0);
			// The dash is an impulse of 50 toward the pointer, with a 1.5 s cooldown.
			rigid.AddForce(50 * (pointer.transform.position - transform.position).normalized, ForceMode2D.Impulse);
			cooldown = Time.time + 1.5f;
			if (inAirDash) hasDashed = true;
		}

		// Drag stays at 5 for the first 0.5 s of a dash. For example, a dash at t = 10 sets
		// cooldown to 11.5, so drag applies until t = 10.5.
		if (cooldown - 1 > Time.time) rigid.drag = 5;
		else rigid.drag = 0;

		if (transform.position.magnitude > 50)
		{
			// The score goes to the text object named after the last player hit, and only if that
			// player still exists.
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

	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "Player")
			lastHit = col.gameObject.name;
	}

	/// <summary>
	/// Any ongoing contact refills the jump and dash and restarts the 0.3 s air timer.
	/// </summary>
	void OnCollisionStay2D(Collision2D col)
	{
		inAir = false;
		hasJumped = false;
		hasDashed = false;
		timeStamp = Time.time;
	}

	void FlashColor()
	{
		// Every 0.1 s flashIndex goes up by one. Even counts show white and odd counts show the
		// player's color. With flashTime 5, the stun ends after about 0.5 s.
		if (Time.time > flashTimer) // This function is just used when the player is created and they flash their color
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
