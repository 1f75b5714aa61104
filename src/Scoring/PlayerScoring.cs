/*
 * Handles one player's collisions. Against another player it pushes this player away, shakes the
 * camera, and above a speed spawns gibs tinted for the player that was hit and stuns that player.
 * Against obstacles it spawns sparks that are retuned while contact lasts and released on exit.
 * LateUpdate caches speed for the next frame's handlers and raises a lowered time scale back
 * toward 1.
 */
using UnityEngine;

public class PlayerScoring : MonoBehaviour
{
    CameraShake shakeScript;
    public GameObject sparksPrefab;
    public GameObject gibsPrefab;
    Rigidbody2D rigid;
    GameObject sparks;
    GameObject gibs;
    Vector2 velocityVector;
    float colForce = 200.0f;
    float impactReductionModifier = 5f;
    float speed;
    public AudioSource concrete;
    bool timeStop;
    float hitTimer;

    void Start()
    {
        // The name check only logs; it has no other effect.
        switch (name)
        {
            case ("Blue"):
                break;

            case ("Red"):
                break;

            case ("Green"):
                break;

            case ("Yellow"):
                break;

            default:
                Debug.Log("There is a player script on something that's not a player");
                break;
        }
        shakeScript = Camera.main.GetComponent<CameraShake>();
        rigid = gameObject.GetComponent<Rigidbody2D>();
        // The integer Random.Range gives a spawn x from -30 to 29 and a y from 1 to 29.
        transform.position = new Vector3(Random.Range(-30, 30), Random.Range(1, 30), 0);
    }


    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            // The push runs along the unnormalised offset between the two centres; with an offset
            // of length 1 and a speed of 10, the force is 200 * 10 / 5 = 400.
            rigid.AddForce((transform.position - col.transform.position) * colForce * rigid.velocity.magnitude / impactReductionModifier);
 
            // A speed of 20 gives a shake of 0.1 * 20 / 5 = 0.4.
            if (speed > 1f && speed < 40f)
                shakeScript.shakeIntesity = 0.1f * speed / impactReductionModifier;

            // The gibs are parented to the player that was hit and face away from this one.
            if (speed > 5f)
            {
                gibs = Instantiate(gibsPrefab, col.transform.position, Quaternion.LookRotation(col.transform.position - transform.position), col.transform) as GameObject;
                if (col.gameObject.GetComponent<AI>())
                {
                    // Integer division: a speed of 13.7 floors to 13, giving a flash time of 3.
                    col.gameObject.GetComponent<AI>().flashTime = Mathf.FloorToInt(speed) / 4;
                    col.gameObject.GetComponent<AI>().stunned = true;
                }
                if (col.gameObject.GetComponent<PlayerMovement>())
                {
                    col.gameObject.GetComponent<PlayerMovement>().flashTime = Mathf.FloorToInt(speed) / 4;
                    col.gameObject.GetComponent<PlayerMovement>().stunned = true;
                }
                // The gib colour is chosen by the name of the player that was hit.
                switch (col.gameObject.name)
                {
                    case ("Blue"):
                        gibs.GetComponent<ParticleSystem>().startColor = Color.cyan;
                        break;

                    case ("Red"):
                        gibs.GetComponent<ParticleSystem>().startColor = new Color(1.0f, 0.33f, 0.0f);
                        break;

                    case ("Green"):
                        gibs.GetComponent<ParticleSystem>().startColor = new Color(0.0f, 1.0f, 0.42f);
                        break;

                    case ("Yellow"):
                        gibs.GetComponent<ParticleSystem>().startColor = Color.yellow;
                        break;

                    default:
                        Debug.Log("Not real");
                        break;
                }
            }
        }
        // Sparks appear at the first contact point, facing along z with their up vector along this
        // player's velocity, and they follow this player as its child. A speed of 8 gives an
        // emission rate of 800 and a start speed of 80.
        if (col.gameObject.tag == "Obstacle" && speed > 6f)
        {
            if (speed > 10f)
                concrete = gameObject.GetComponent<AudioSource>();

            sparks = Instantiate(sparksPrefab, col.contacts[0].point, Quaternion.LookRotation(new Vector3 (0f, 0f, 1f), rigid.velocity), transform) as GameObject;
            var emission = sparks.GetComponent<ParticleSystem>().emission;
            emission.rate = speed * 100f;
            sparks.GetComponent<ParticleSystem>().startSpeed = speed * 10f;

        }
    }

    /// <summary>
    /// While touching any non-player, the rate is capped at 1000 (reached above speed 10), and the
    /// start speed drops to the raw speed.
    /// </summary>
    void OnCollisionStay2D(Collision2D col)
    {
        if (col.gameObject.tag != "Player")
        {
            // Only the most recently spawned sparks object is tracked; the Unity null check also
            // skips one that has been destroyed.
            if (sparks)
            {
                var emission = sparks.GetComponent<ParticleSystem>().emission;
                emission.rate = Mathf.Clamp(speed * 100f, 0f, 1000f);
                sparks.GetComponent<ParticleSystem>().startSpeed = speed;

            }
        }
    }

    void OnCollisionExit2D(Collision2D col)
    {
        if (col.gameObject.tag != "Player")
        {
            if (sparks)
            {
                // Destruction is scheduled before detaching. The Sparks script sees no parent and
                // stops emitting, so particles already out can fade for the remaining second.
                Destroy(sparks, 1f);
                sparks.transform.parent = null;
            }
        }
    }

    void LateUpdate()
    {
        // Any slowdown recovers at four times the frame delta until the time scale reaches 1.
        if (Time.timeScale < 1.0f)
            Time.timeScale += Time.deltaTime * 4.0f;
        speed = rigid.velocity.magnitude;
        velocityVector = rigid.velocity;
    }
}
