using System.Collections.Generic;
using UnityEngine;

/// A campaign wave: the ships a spawn point sends, in order.
[System.Serializable]
public class Wave {
	public List<WaveShip> ships = new List<WaveShip> ();
}

[System.Serializable]
public class WaveShip {
	public GameObject ship;
	public int color;
}
