/*
 * Shows one player's score and enlarges the font whenever the score changes, shrinking it back
 * over one second. At a score of 5 it sets the camera script's winner and game-over flag, and it
 * does so on every frame while the score stays at 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreText : MonoBehaviour
{
    public int score;
    int lastScore;
    string playerName;
    float lerp = 1f;

    // Use this for initialization
    void Start()
    {
        switch (name)
        {
            case ("Blue Text"):
                playerName = "Blue";
                break;
            case ("Red Text"):
                playerName = "Red";
                break;
            case ("Green Text"):
                playerName = "Green";
                break;
            case ("Yellow Text"):
                playerName = "Yellow";
                break;
        }

    }

    // Update is called once per frame
    void Update()
    {
        GetComponent<Text>().text = "Score: " + score;
        // A changed score restarts the shrink animation at the large size.
        if (lastScore != score)
            lerp = 0f;

        if (score == 5)
        {
            Camera.main.GetComponent<CameraScript>().winner = playerName;
            Camera.main.GetComponent<CameraScript>().gameOverBegin = true;
        }

        // The font goes from 70 down to 27 over one second; Mathf.Lerp clamps lerp above 1, so the
        // size then stays at 27.
        GetComponent<Text>().fontSize = Mathf.RoundToInt(Mathf.Lerp(70.0f, 27.0f, lerp));
        lerp += Time.deltaTime;
        lastScore = score;
    }
}
