/*
 * Enemy ship. It drives forward along its local z until its stretched trigger box meets a Wall or
 * the Core, then brakes, stops and fires pooled shots every reloadTime. At the Core it first turns
 * to face it with the Rotate coroutine; at a wall it fires straight ahead. When its target
 * disappears or the trigger is left, Exit turns it toward x = 0 and resumes driving if a forward
 * raycast finds the way free. For beam ships, ShipBeam.owner links a live beam to this ship, which
 * stops it being refired and lets it be pooled on exit or destruction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ship : MonoBehaviour {
	public GameObject shipShot;
	public int scoreMoney;
	public int score;
	/// <summary>
	/// Colour index passed to ColorService.GetColor for the hull and copied to the wreck fragment.
	/// </summary>
	public int color;
	public float rotationSpeed;
	public float reloadTime;
	private float reloadTimer;
	/// <summary>
	/// Starts false, so the first shot comes one reloadTime after the ship stops.
	/// </summary>
	private bool loaded;


	private bool move;
	private bool attack;
	
	public float speed;
	public float direction;
	public float sightRange = 3.0f;

	/// <summary>
	/// The Wall or Core being engaged. Once it is destroyed or inactive, FixedUpdate sends the ship
	/// to Exit.
	/// </summary>
	public Collider dummyCollider;

	private Vector3 vecDirection = Vector3.zero;
	private Vector3 vecColliderSize;
	private Transform mytransform;
	private float speedFaktor; 
	public float breakSpeed;
	public Transform shotStartPos;
	private GameObject shot;
	public bool beam;

	bool rotated;
	/// <summary>
	/// Never cleared. Once the core is entered, later trigger enters and exits are ignored.
	/// </summary>
	private bool coreEntered;
	void Start () {
		speedFaktor = 1.0f;
		mytransform = gameObject.transform;
		SetColor ();
		vecColliderSize = gameObject.GetComponent<BoxCollider> ().size;
		// Stretches the trigger forward: depth sightRange with its centre sightRange ahead. With
		// sightRange 3 the box spans local z 1.5 to 4.5, so targets are detected before the hull
		// reaches them.
		vecColliderSize = new Vector3 (vecColliderSize.x, vecColliderSize.y, sightRange);
		gameObject.GetComponent<BoxCollider> ().size = vecColliderSize;
		gameObject.GetComponent<BoxCollider> ().center = new Vector3 (0, 0, sightRange);
		move = true;
		// Translate works in local space, so the ship drives along its own facing.
		vecDirection.z = direction * speed;
	}
	
	void FixedUpdate () {
		if (move) {
			MoveShip ();
		} else {
			if (dummyCollider == null || !dummyCollider.gameObject.activeInHierarchy){
				Exit();
			}else{
				// A plain ship fires on every reload. A beam ship fires only when its last beam is
				// gone or owned by another ship, but the reload restarts either way.
				if(attack && loaded ){
					if(!beam){
						Attack();
					}else if(shot == null || shot.GetComponent<ShipBeam>().owner != this){
						Attack();
					}
					loaded = false;
				}
				if(!loaded){
					// Example: with reloadTime 1 and a 0.02 s step, 50 steps accumulate before
					// loaded is set again.
					if(reloadTimer<reloadTime){
						reloadTimer += Time.deltaTime;
					}else{
						loaded = true;
						reloadTimer = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// Flattened onto the XZ plane, so LookRotation yields only a yaw toward the target.
	/// </summary>
	private Vector3 CalculateVector(){
		float vecX = dummyCollider.transform.position.x - transform.position.x;
		float vecZ = dummyCollider.transform.position.z - transform.position.z;
		return new Vector3 (vecX, 0f, vecZ);
	}

	private Quaternion AimRotation(){
		return Quaternion.LookRotation(CalculateVector());
	}



	private void MoveShip(){
		mytransform.Translate (vecDirection*Time.deltaTime);
	}
	/// <summary>
	/// Each frame speedFaktor moves deltaTime*breakSpeed of the way to 0 while the ship creeps
	/// forward by the shrinking amount. With breakSpeed 5 at 60 fps it falls below 0.1 after about
	/// 27 frames, then resets to 1 for the next stop.
	/// </summary>
	IEnumerator Breakship() {
		while(speedFaktor>0.1) {
			speedFaktor = Mathf.Lerp(speedFaktor, 0, Time.deltaTime*breakSpeed);
			mytransform.Translate (vecDirection*speedFaktor*Time.deltaTime);
			yield return null;
		}
		speedFaktor = 1.0f;
	}

	/// <summary>
	/// time grows by deltaTime*rotationSpeed, so the turn takes about 1/rotationSpeed seconds.
	/// Firing is enabled only after the loop ends.
	/// </summary>
	IEnumerator Rotate(Quaternion rot) {
		float time = 0;
		Quaternion rotationFrom = mytransform.rotation;
		while (time < 1)   {
			mytransform.rotation = Quaternion.Lerp(rotationFrom, rot, time);
			time+= Time.deltaTime*rotationSpeed;
			yield return null;
		}
		rotated = true;
		attack = true;
	}

	private void Attack() {
		// startPosShot is set as well as the position because ShipBeam draws its line from it.
		shot = ObjectPool.instance.GetObjectForType (shipShot.name, false);
		shot.GetComponent<Shot>().startPosShot = shotStartPos.position;
		shot.transform.position = shotStartPos.position;
		shot.transform.rotation = mytransform.rotation;
		if (beam) shot.GetComponent<ShipBeam>().owner = this;
	}


	void OnTriggerEnter(Collider collObject){
		if(collObject.tag == "Wall" || collObject.tag == "Core"){
			if(!coreEntered){
				dummyCollider = collObject;
				// Braking starts only while still moving, so a second enter doesn't start another
				// brake.
				if(move){
					StartCoroutine("Breakship");
				}
				move = false;
				if(collObject.tag == "Core"){
					coreEntered = true;
					Quaternion rot = AimRotation();
					StartCoroutine("Rotate", rot);	
				}else{
					attack = true;
				}
			}
		}
	}
	/// <summary>
	/// TowerBase also counts here. Leaving any of these before the core is reached sends the ship
	/// to Exit.
	/// </summary>
	void OnTriggerExit(Collider collObject){
		if(collObject.tag == "Wall" || collObject.tag == "Core" || collObject.tag == "TowerBase"){
			if(!coreEntered)
			{
				Exit();
			}
		}
	}
	
	/// <summary>
	/// Re-applied every physics step: an active wall keeps the ship halted and firing, a
	/// deactivated wall triggers Exit, and at the core firing waits until the rotation has
	/// finished.
	/// </summary>
	void OnTriggerStay(Collider collObject){
		if (collObject.tag == "Wall") {
			if (collObject.gameObject.activeInHierarchy) {
				move = false;
				attack = true;
			}else{
				Exit();
			}
		}else if(collObject.tag == "Core"){
			move = false;
			if(rotated)
				attack = true;
		}
	}

	/// <summary>
	/// Pools an owned beam, then faces along -x (yaw 270) when x &gt; 0 and +x (yaw 90) otherwise.
	/// Movement resumes only if CheckFrontFree; otherwise the ship stays stopped, and FixedUpdate
	/// retries Exit while dummyCollider is gone.
	/// </summary>
	void Exit () {

		if (beam && shot != null && shot.GetComponent<ShipBeam>().owner == this) {
			shot.GetComponent<ShipBeam>().PoolShoot();
			shot = null;
		}
		if (transform.position.x > 0) {
			mytransform.rotation = Quaternion.Euler (0, 270, 0);		
		} else {
			mytransform.rotation = Quaternion.Euler (0, 90, 0);	
		}
		if (CheckFrontFree ()) {
			move = true;
			attack = false;
		}
	}
	
	void SetColor () {
		// materials returns per-renderer copies whose names carry the " (Instance)" suffix, so the
		// name match finds this ship's copy of the main colour material.
		Material[] mats = gameObject.GetComponentInChildren<MeshRenderer> ().materials;
		foreach (Material m in mats) {
			if (m.name == "maincolourship (Instance)") {
				m.SetColor ("_Color", ColorService.GetColor(color));
			}	
		}
	}

	bool CheckFrontFree(){
		RaycastHit hit;
		Vector3 fwd = transform.TransformDirection(Vector3.forward);
		Ray ray = new Ray (transform.position, fwd);
		// Only layers 8 and 15 are cast against, up to sightRange + 1 units, and only a Wall or
		// TowerBase hit blocks.
		LayerMask mask = (1 << 8) | (1 << 15);
		Debug.DrawRay(transform.position, fwd*1.5f, Color.green);
		if (Physics.Raycast (ray, out hit, (sightRange+1), mask)) {
			if(hit.transform.tag == "Wall" || hit.transform.tag == "TowerBase"){
				Debug.Log("false");
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Pools an owned beam and credits scoreMoney and score. Random.Range with ints excludes its
	/// upper bound, so the wreck is child 3, 4 or 5. The fragment is detached so it survives
	/// Destroy.
	/// </summary>
	public void DestroyShip () {
		if (beam && shot != null && shot.GetComponent<ShipBeam>().owner == this) {
			shot.GetComponent<ShipBeam>().PoolShoot();
			shot = null;
		}
		MoneyController.GetMoney (scoreMoney);
		ScoreController.PositivScore (score);
		
		Debug.Log (name + "Fragment" + Random.Range (1, 4));
		GameObject  frag = mytransform.GetChild (Random.Range (3, 6)).gameObject;
		frag.SetActive (true);
		frag.GetComponent<Fragment> ().color = color;
		frag.transform.parent = null;
		Object.Destroy (gameObject);
	}
}
