/*
 * Beam form of Shot. It grows from the firing ship until it enters a Wall or CoreDmg trigger, then
 * stops there and damages that object every dmgReloadTime seconds. The LineRenderer on child 0
 * spans from startPosShot to the beam's head. owner ties the beam to its Ship; PoolShootExtra
 * clears owner and the line when the beam goes back to the pool.
 */
using UnityEngine;

public class ShipBeam : Shot {
	private GameObject hitObject;
	public float dmgReloadTime;
	private float timer;
	public Ship owner;
	// Update is called once per frame
	void Update () {
		if (move) 
			MoveShot ();	
		if (enter) {
			// If the hit object has been destroyed, the beam pools itself.
			if(hitObject == null){
				PoolShoot();
			}
			// timer is advanced by dmgReloadTime rather than set from Time.time, which keeps a
			// fixed cadence: a hit at 10 s with 0.5 damages at 10, 10.5, 11 and so on.
			if(Time.time >= timer){
				timer += dmgReloadTime;
				if(hitObject != null){
					hitObject.GetComponent<HealthManager>().Damage(damage);
				}
			}
		}
	}

	public override void MoveShot(){
		
		myTransform.GetChild (0).GetComponent<LineRenderer> ().SetPosition (0, startPosShot);
		myTransform.Translate (vecDirection * Time.deltaTime);
		myTransform.GetChild (0).GetComponent<LineRenderer> ().SetPosition (1, myTransform.position);
	}
	
	
	
	
	
	public override void PoolShootExtra()
	{
		enter = false;
		owner = null;
		myTransform.GetChild (0).GetComponent<LineRenderer> ().SetPosition (0, Vector3.zero);
		myTransform.GetChild (0).GetComponent<LineRenderer> ().SetPosition (1, Vector3.zero);
	}
	
	
	/// <summary>
	/// Unlike Shot, the projectile stays visible and no pooling is scheduled. The first damage
	/// lands at once and the next one dmgReloadTime later.
	/// </summary>
	public override void OnTriggerEnter (Collider collObject){
		if (!enter) {
			if (collObject.tag == "Wall" || collObject.tag == "CoreDmg") {
				move = false;
				enter = true;
				hitObject = collObject.gameObject;
				timer = Time.time + dmgReloadTime;
				collObject.GetComponent<HealthManager>().Damage(damage);
				explosion.SetActive(true);
			}			
		}		
	}
	
}
