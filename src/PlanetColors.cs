using UnityEngine;

public class PlanetColors : MonoBehaviour {

	public Color32 mainColor;
	public Color32 secondColor;

	MeshRenderer[] mats;
	// Use this for initialization
	void Start () {
		GetComponent<MeshRenderer>().material.SetColor("_Color",mainColor);
		mats =transform.GetChild(0).GetComponentsInChildren<MeshRenderer>();

		foreach(MeshRenderer mat in mats)
		{
			mat.material.SetColor("_Color",secondColor);
		}
	}
}
