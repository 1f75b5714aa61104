/*
 * Respawn controller for one coloured player. From its own name it picks the player's name and
 * whether that player respawns as the AI or the Player prefab. When another script sets the public
 * dead flag, it plays a random explosion, moves itself out of view, and five seconds later
 * instantiates a new player at a random spot with the matching name and material.
 */
using UnityEngine;
using UnityEngine.UI;

public class RespawnScript : MonoBehaviour {

    GameObject[] players;
    GameObject player;
    int pastPlayers;

    string newName, prefabName;
    public bool dead;
    bool spawn;
    Color playerColor;
    float timer;

    void Start () {
        players = GameObject.FindGameObjectsWithTag("Player");
        pastPlayers = GameObject.FindGameObjectsWithTag("Player").Length;

        // GameObject.Find below relies on one of these cases having set newName.
        switch (name)
        {
            case ("Blue Triangle"):
                playerColor = Color.cyan;
                newName = "Blue";
                break;
            case ("Red Triangle"):
                playerColor = new Color (255f, 84f, 0f);
                newName = "Red";
                break;
            case ("Green Triangle"):
                playerColor = new Color(0f, 255f, 107f);
                newName = "Green";
                break;
            case ("Yellow Triangle"):
                playerColor = Color.yellow;
                newName = "Yellow";
                break;
        }

        // The prefab type is fixed once, at start, from whether the live player has an AI
        // component.
        if (GameObject.Find(newName).GetComponent<AI>())
            prefabName = "AI";
        else
            prefabName = "Player";

        player = GameObject.Find(newName);
        // The existing player starts with a flash time of 50, against 5 after a respawn.
        if (player.GetComponent<AI>())
            player.GetComponent<AI>().flashTime = 50;
        else
            player.GetComponent<PlayerMovement>().flashTime = 50;

    }

    void Update()
    {
        if (dead)
        {
            // The flag is consumed at once, so one death schedules exactly one respawn, at
            // Time.time + 5.
            dead = false;
            spawn = true;
            timer = Time.time + 5;
            transform.position = new Vector3(100000f, 100000f, 10f);

            int min = 1;
            int max = 7;
            // The integer range 1 to 7 excludes 7, so Explosion1 to Explosion6 are used.
            AudioClip death = Resources.Load("sound/Explosions/Explosion" + Random.Range(min, max)) as AudioClip;
            GameObject instance = Instantiate(Resources.Load("SoundSource"), transform) as GameObject;
            AudioSource source = instance.GetComponent<AudioSource>();
            source.pitch = Random.Range(0.8f, 1.2f);
            source.PlayOneShot(death);
            Destroy(instance, 3);
        }

        // The spawn flag gates this block, because timer stays in the past once it has passed.
        if (Time.time >= timer && spawn)
        {
            spawn = false;

            // The position uses integer ranges, giving x from -20 to 19 and y from 1 to 29.
            player = Instantiate(Resources.Load(prefabName), 
                new Vector3(Random.Range(-20, 20), Random.Range(1, 30), 0), 
                transform.rotation) as GameObject;

            // The plain colour name is restored because other scripts, and this one's lookups,
            // match players by name. The material is loaded from Resources under that same name.
            player.name = newName;
            player.GetComponent<Renderer>().material = Resources.Load(newName) as Material;
            if (player.GetComponent<AI>())
                player.GetComponent<AI>().flashTime = 5;
            else
                player.GetComponent<PlayerMovement>().flashTime = 5;
        }

        pastPlayers = GameObject.FindGameObjectsWithTag("Player").Length;
    }
}
