using UnityEngine;

public class CursorScript : MonoBehaviour 
{
	Camera cam;

	void Start ()
	{
		cam = Camera.main;
	}
	
	void Update () // Always keeps the cursor where the mouse is because the normal cursor is funky
	{
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Confined;

		var pos = cam.ScreenToWorldPoint(Input.mousePosition);
		
		transform.position = new Vector3(pos.x, pos.y, -1);
	}
}
