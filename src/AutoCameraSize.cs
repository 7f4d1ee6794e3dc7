/*
 * Fits the attached orthographic camera to the screen once at start: the size grows with screen
 * height and shrinks with screen width.
 */
using UnityEngine;

public class AutoCameraSize : MonoBehaviour 
{
	private float devHeight = 9.6f;
	private float devWidth = 640f;

	void Start () 
	{
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;

		Debug.Log ("screenHeight = " + screenHeight);

		float widthScale = screenWidth / devWidth;
		float size = screenHeight / 200f;

		// For example, a 1280x1920 screen gives widthScale 2 and size 9.6 / 2 = 4.8.
		size /= widthScale;
		
		Camera camera = GetComponent<Camera> ();
		camera.orthographicSize = size;
	}
}
