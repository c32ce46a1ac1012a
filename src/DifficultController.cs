using UnityEngine;

/// Which ship colours are in play in this level.
public class DifficultController : MonoBehaviour {
	public bool[] colors;

	public bool GetColor (int color) {
		return color < colors.Length && colors[color];
	}
}
