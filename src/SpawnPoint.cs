/*
 * Spawns enemy ships at this transform, at most one per frame, while shipCount is positive and the
 * area is clear. Spawn(Wave) queues a wave's ships in order with their own prefab and colour.
 * Spawn(int, int, int) queues random ships drawn from the first types names and colours below
 * farben, each checked against DifficultController in a parent. Each spawn plays the child Warning
 * with the colour, takes a ship from ObjectPool and copies this transform's position and rotation.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {
	private Warning myWarning;
	/// <summary>
	/// Indexed by Random.Range(0, types), so types must be between 1 and 3.
	/// </summary>
	private string[] ship = new string[]{"LightShip", "MediumShip", "HeavyShip"};
	public int shipCount;
	private int shipColors;
	private bool spawnWithObject;
	private Wave tempSpawnList;
	/// <summary>
	/// Index of the next wave entry. Reset by Spawn(Wave).
	/// </summary>
	private int spawnCounter;
	private int shipTypes;

	public bool spawn = true;
	private string farbNameTemp;
	private Transform mytransform;
	void Awake () {
		mytransform = gameObject.transform;
		myWarning = GetComponentInChildren<Warning> ();
	}
	
	void Update () {

		if (shipCount > 0 && SpawnFree()) {
			if(spawnWithObject){
				SpawnShip(tempSpawnList);
			}else{
				SpawnShip();
			}
		}
	}


	public void Spawn(Wave spawnList){
		spawnCounter = 0;
		spawnWithObject = true;
		tempSpawnList = spawnList;
		shipCount = spawnList.ships.Count;
	}

	public void Spawn (int anzahl, int farben, int types) {
		shipCount = anzahl;
		shipColors = farben;
		shipTypes = types;
	}
	
	private void SpawnShip(Wave spawnList){
		myWarning.play (spawnList.ships[spawnCounter].color);
		GameObject s = ObjectPool.instance.GetObjectForType(spawnList.ships[spawnCounter].ship.name, false);
		s.transform.position = mytransform.position;
		s.transform.rotation = mytransform.rotation;
		s.GetComponent<Ship>().color = spawnList.ships[spawnCounter].color;
		shipCount--;
		spawnCounter++;
	}
	
	private void SpawnShip () {
		// When DifficultController rejects the colour, nothing spawns and shipCount is unchanged,
		// so a new colour is drawn next frame. The warning still plays for the rejected colour.
		int farbe = Random.Range (0,shipColors);
		myWarning.play (farbe);
		int shipType = Random.Range (0, shipTypes);
		if (gameObject.GetComponentInParent<DifficultController> ().GetColor (farbe)) {
			GameObject s = ObjectPool.instance.GetObjectForType(ship[shipType], false);
			s.transform.position = mytransform.position;
			s.transform.rotation = mytransform.rotation;
			s.GetComponent<Ship>().color = farbe;
			shipCount--;
		} else {
			Debug.Log ("Farbe nicht verfügbar");
		}
	}

	/// <summary>
	/// True only if every collider within 1.5 units is tagged Ground or BrokenParts. No colliders
	/// at all also counts as free.
	/// </summary>
	bool SpawnFree(){
		int counter = 0;
		Collider[] hitColliders = Physics.OverlapSphere(gameObject.transform.position, 1.5f);
		for(int i=0; i<hitColliders.Length; i++)
		{
			if(hitColliders[i].transform.tag == "Ground" || hitColliders[i].transform.tag == "BrokenParts")
			{
				counter++;
			}
		}
		if (hitColliders.Length == counter) {
			return true;
		}
		return false;

	}
}
