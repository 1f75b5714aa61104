/*
 * Centres the orthographic camera on the average position of all "Player" objects, clamped to a
 * box, and whenever the player count changes starts a blend of about one second from the current
 * position and size. If gameOverBegin has been set when the count changes, it shows the winner's
 * name in that player's colour, zooms toward the winner and, in LateUpdate, slows the time scale.
 * "Reset" quits the application and "Reload" reloads the active scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CameraScript : MonoBehaviour 
{
	GameObject[] players;
	Vector3 averagePos;
	Vector3 startPos;
	int lastPlayerLength;

	float lerp;
	float timeLerp = 1;

	float startSize;

	public bool gameOverBegin;
	bool gameOver;
	/// <summary>
	/// True when the next change in player count may start a new blend; ResetCam sets it back only
	/// once the blend finishes, so a change during a blend does not restart it.
	/// </summary>
	bool start = true;
	public string winner = "none";

	GameObject winnerText;

	void Start ()
	{
		players = GameObject.FindGameObjectsWithTag("Player");
		lastPlayerLength = players.Length;
		winnerText = GameObject.Find("Winner Text");
		winnerText.GetComponent<Text>().enabled = false;
	}
	
	void Update ()
	{
		if (Input.GetButtonDown("Reset"))
			Application.Quit();

		if (Input.GetButtonDown("Reload"))
			SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);

		players = GameObject.FindGameObjectsWithTag("Player");
		averagePos = Vector3.zero;

		for (var i = 0; i < players.Length; i++)
		{
			averagePos += players[i].transform.position;
		}

		averagePos /= players.Length;

		// An average x of 12 becomes 7; z is later replaced by -10.
		averagePos = new Vector3(Mathf.Clamp(averagePos.x, -7, 7), Mathf.Clamp(averagePos.y, -3, 8), 1);

		// After game over the camera follows the winner, without the clamp.
		if (gameOver && GameObject.Find(winner))
			averagePos = GameObject.Find(winner).transform.position;

		if (players.Length <= 0 || players.Length != lastPlayerLength)
		{
			if (gameOverBegin) // This is the actions that will happen after the game has ended
			{
				start = true;
				gameOverBegin = false;
				gameOver = true;

				winnerText.GetComponent<Text>().enabled = true;
				winnerText.GetComponent<Text>().text = winner + " Wins!";
				switch(winner)
				{
					case "Blue":
						winnerText.GetComponent<Text>().color = Color.cyan;
						break;
					case "Red":
						winnerText.GetComponent<Text>().color = new Color(1, 0.33f, 0);
						break;
					case "Green":
						winnerText.GetComponent<Text>().color = new Color(0, 1, 0.42f);
						break;
					case "Yellow":
						winnerText.GetComponent<Text>().color = Color.yellow;
						break;
				}
			}
			// Captures the blend start; lerp climbs by deltaTime in ResetCam, so the blend takes
			// about one second of scaled time.
			if (start)
			{
				lerp = 0;
				startPos = transform.position;
				startSize = gameObject.GetComponent<Camera>().orthographicSize;
				start = false;
			}
		}
		
		else
		{
			transform.position = new Vector3(averagePos.x, averagePos.y, -10);
		}
		
		lastPlayerLength = players.Length;

		ResetCam();
	}

	/// <summary>
	/// Lerp reaching 1 holds the end position, since Slerp clamps t; with no players left the
	/// camera moves to the centre and widens to size 15, and with a winner it narrows to 5.
	/// </summary>
	void ResetCam() // When the player count changes; lerps the camera to a good position and makes it bigger
	{
		if (players.Length > 0 && !gameOver)
			transform.position = Vector3.Slerp(startPos, new Vector3(averagePos.x, averagePos.y, -10), lerp);

		else if (gameOver && GameObject.Find(winner))
		{
			gameObject.GetComponent<Camera>().orthographicSize = Mathf.Lerp(startSize, 5, lerp);
			transform.position = Vector3.Slerp(startPos, new Vector3(averagePos.x, averagePos.y, -10), lerp);
		}

		else
		{
			transform.position = Vector3.Slerp(startPos, new Vector3(0, 0, -10), lerp);
			gameObject.GetComponent<Camera>().orthographicSize = Mathf.Lerp(startSize, 15, lerp);
		}
		lerp += Time.deltaTime;
		
		if (lerp >= 1) 
			start = true;
	}

	/// <summary>
	/// Subtracting half of deltaTime, which shrinks as the time scale falls, brings the scale from
	/// 1 down to about 0.4 and then stops.
	/// </summary>
	void LateUpdate() // Lerps timescale to stop the game (could be done better)
	{
		if (gameOver)
		{
			Time.timeScale = timeLerp;
			
			if (timeLerp > .4f) 
				timeLerp -= Time.deltaTime / 2;
		}
	}
}
