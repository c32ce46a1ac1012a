using UnityEngine;

/// <summary>
/// A boss ship's wing: a target of its colour until it dies and turns grey.
/// </summary>
public class Wing : MonoBehaviour {

	public int color;
	public bool dead;
	public bool changingSide;

	void Start()
	{
		SetColor(ColorService.GetColor(color));
	}

	public void TurnColorOff()
	{
		SetColor(ColorService.GetBaseColorBoss());
	}

	void SetColor(Color newColor)
	{
		foreach (Material m in GetComponentInChildren<MeshRenderer>().materials)
		{
			if (m.name == "maincolourship (Instance)")
			{
				m.SetColor("_Color", newColor);
			}
		}
	}
}
