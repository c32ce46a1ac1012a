/*
 * Picks the camera's field of view from the screen aspect ratio once, at start.
 */
using UnityEngine;

public class Resolution : MonoBehaviour {

	Camera myCamera;

	// Use this for initialization
	void Start () {
		myCamera=GetComponent<Camera>();

		var currRatio = (float)Screen.width/Screen.height;

		// Example: 16:9 (1.78) gives 60, 16:10 (1.6) gives 68 and 4:3 (1.33) gives 72. Exact
		// boundaries such as 1.65, and ratios outside these bands, fall through to 64.
		if(currRatio < 1.8f && currRatio > 1.65f)
		{
			myCamera.fieldOfView=60;
		}
		else if(currRatio < 1.65f && currRatio > 1.45f)
		{
			myCamera.fieldOfView=68;
		}
		else if(currRatio < 1.45f && currRatio > 1.3f)
		{
			myCamera.fieldOfView=72;
		}
		else
		{
			myCamera.fieldOfView=64;
		}
	}
}
