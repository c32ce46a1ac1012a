/*
 * Writes the application version into this object's Text label on load.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionMark : MonoBehaviour 
{

	private void Awake()
	{
		gameObject.GetComponent<Text>().text = "version: " + Application.version;
	}

}
