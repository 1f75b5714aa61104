/*
 * Start countdown driven by Time.time: this object's own text shows for the first five seconds,
 * then the object named "Go!" shows until seven seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartText : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The scene must contain an object named "Go!"; it is hidden until the five-second mark.
        GameObject.Find("Go!").GetComponent<Text>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time >= 5f)
        {
            gameObject.GetComponent<Text>().enabled = false;
            GameObject.Find("Go!").GetComponent<Text>().enabled = true;
        }
        if (Time.time >= 7f)
        {
            GameObject.Find("Go!").GetComponent<Text>().enabled = false;
        }
	}
}
