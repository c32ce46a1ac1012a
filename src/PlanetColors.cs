/*
 * Colors a planet at start. Its own mesh gets mainColor, and every mesh renderer under its first
 * child, that child included, gets secondColor through per-renderer material instances.
 */
using UnityEngine;

public class PlanetColors : MonoBehaviour {

	public Color32 mainColor;
	public Color32 secondColor;

	MeshRenderer[] renderers;
	// Use this for initialization
	void Start () {
		GetComponent<MeshRenderer>().material.SetColor("_Color",mainColor);
		renderers =transform.GetChild(0).GetComponentsInChildren<MeshRenderer>();

		foreach(MeshRenderer rend in renderers)
		{
			rend.material.SetColor("_Color",secondColor);
		}
	}
}
