/*
 * Pooled projectile that flies along its local z at speed. On entering a Wall or CoreDmg trigger
 * it deals damage once to HealthManager, swaps the projectile for the explosion and returns to
 * ObjectPool after the explosion's particle duration; otherwise it is pooled after lifeTime
 * seconds. MoveShot, OnTriggerEnter and PoolShootExtra are virtual, so ShipBeam can replace
 * flight, hit handling and reset.
 */
using UnityEngine;

public class Shot : MonoBehaviour {
	public GameObject projectile;
	public GameObject explosion;
	public float speed;
	public float damage;
	public float lifeTime;
	/// <summary>
	/// Reset in PoolShoot, because Start runs only once per instance and not on each reuse from the
	/// pool.
	/// </summary>
	private float time;
	public bool enter;
	public Transform myTransform;
	/// <summary>
	/// Set by Ship.Attack and used by ShipBeam as the start of its line.
	/// </summary>
	public Vector3 startPosShot;
	public Vector3 vecDirection = Vector3.zero;
	public bool move = true;
	void Awake () {
		myTransform = gameObject.transform;
	}
	
	void Start () {
		vecDirection.z = 1 * speed;
		time = 0;
	}

	// Update is called once per frame
	void Update () {
		if (move) 
			MoveShot ();	
		if (time >= lifeTime) {
			PoolShoot();
		}
		time += Time.deltaTime;

	}

	public virtual void MoveShot(){
		myTransform.Translate (vecDirection * Time.deltaTime);

	}

	public virtual void OnTriggerEnter (Collider collObject)
	{
		if(!enter){
			if(collObject.tag == "Wall" || collObject.tag == "CoreDmg"){
				enter = true;
				collObject.GetComponent<HealthManager>().Damage(damage);
				explosion.SetActive(true);
				projectile.SetActive(false);
				move = false;
				// Waits the particle system's duration so the explosion plays out before the
				// object is reused.
				Invoke("PoolShoot", explosion.GetComponent<ParticleSystem>().duration);
			}
		}
	}

	/// <summary>
	/// CancelInvoke drops a pending delayed PoolShoot, so an object already pooled by its lifetime
	/// isn't pooled again later. Flags and visuals are reset and the subclass hook runs before the
	/// object returns to the pool.
	/// </summary>
	public void PoolShoot(){
		CancelInvoke("PoolShoot");
		enter = false;
		time = 0;
		explosion.SetActive(false);
		projectile.SetActive(true);
		move = true;
		PoolShootExtra();
		ObjectPool.instance.PoolObject (gameObject);
	}
	
	public virtual void PoolShootExtra(){}
}
