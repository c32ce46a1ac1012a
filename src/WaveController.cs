/*
 * Runs one coroutine from Start that sends waves and waits for each to clear: endless mode gives
 * every spawn point a growing count per round and never finishes, while campaign mode sends each
 * wave to one spawn point and ends the game after the last.
 */
using System.Collections;
using UnityEngine;

/// Hands the campaign's waves, or endless rounds that grow, to the spawn points.
public class WaveController : MonoBehaviour {
	public bool endless;
	public SpawnPoint[] spawnPoints;
	public Wave[] waves;
	public float timeBetweenWaves;
	public int startShips;
	public int shipsPerRound;
	public int colors;
	public int types;
	private GameController gameController;

	void Start () {
		gameController = GetComponent<GameController> ();
		StartCoroutine (Run ());
	}

	IEnumerator Run () {
		for (int r = 0; endless || r < waves.Length; r++) {
			if (r > 0) {
				yield return new WaitForSeconds (timeBetweenWaves);
			}
			if (gameController.gameEnd) {
				yield break;
			}
			if (endless) {
				// Example: startShips 5 and shipsPerRound 2 give 5 + 2 * 2 = 9 ships per spawn
				// point in the third round (r = 2).
				int anzahl = startShips + r * shipsPerRound;
				Debug.Log ("Round " + (r + 1) + ": " + anzahl + " ships per spawn point");
				foreach (SpawnPoint s in spawnPoints) {
					s.Spawn (anzahl, colors, types);
				}
			} else {
				Debug.Log ("Wave " + (r + 1) + " of " + waves.Length);
				// Waves take the spawn points in turn: with 3 points, the fourth wave (r = 3) goes
				// to point 0.
				spawnPoints[r % spawnPoints.Length].Spawn (waves[r]);
			}
			while (!WaveGone ()) {
				if (gameController.gameEnd) {
					yield break;
				}
				yield return null;
			}
		}
		gameController.EndGameCampaign ();
	}

	/// <summary>
	/// Cleared only when no spawn point has ships left to send, every BossShip-tagged object, which
	/// must carry a Wing, is dead, and no active Ship-tagged object remains.
	/// </summary>
	bool WaveGone () {
		foreach (SpawnPoint s in spawnPoints) {
			if (s.shipCount > 0) {
				return false;
			}
		}
		foreach (GameObject wing in GameObject.FindGameObjectsWithTag ("BossShip")) {
			if (!wing.GetComponent<Wing> ().dead) {
				return false;
			}
		}
		return GameObject.FindGameObjectWithTag ("Ship") == null;
	}
}
