using UnityEngine;

public class TowerShot : MonoBehaviour {

    public GameObject projectile;
    public GameObject explosion;
    public Transform target;
    public float speed;
    public float startDamage;
    public float damage;
	public float lifeTime;
    private float time;
    public int color;
    public Vector3 vecDirection = Vector3.zero;
    public Transform startPos;
    public Vector3 startPosShot;
    private bool enter;
	private bool move = true;

    void Awake()
    {
        damage = startDamage;
        startPos = transform;
        vecDirection.z = 1 * speed;
        time = 0;
    }

	void FixedUpdate () {

		if(move)
		{
        	MoveShot();
		}

		if (time >= lifeTime)
		{
			PoolShoot();
		}
		time += Time.deltaTime;
    }

    public virtual void MoveShot()
    {
        // change position of own gameobject according to speed, time and direction
		startPos.Translate(vecDirection * Time.deltaTime);
    }

    // OnTriggerEnter is a built-in function in Unity. It will be executed whenever a trigger collides with another object.
    // For more information: https://docs.unity3d.com/ScriptReference/Collider.OnTriggerEnter.html
    void OnTriggerEnter(Collider collObject)
    {
        // check if the game object the tower shot collides with is a ship body
        if (collObject.tag == "ShipBody" && target == collObject.transform)
		{
            // check if the color of the ship is the same as the color of the tower
            if (collObject.GetComponentInParent<Ship>().color == color && !enter)
			{
				move = false;
                enter = true;
                // damage the ship by default damage of the shot plus damage of the tower
                collObject.GetComponent<HealthManager>().Damage(damage);
                // show explosion effect
                explosion.SetActive(true);
                projectile.SetActive(false);
                // destroy the shot
                Invoke("PoolShoot", explosion.GetComponent<ParticleSystem>().duration);
            }
        }
        else
        {
            // check if the game object the tower shot collides with is the ground
            if (collObject.tag == "Ground")
            {
                PoolShoot();
            }
			else
			{
				if(collObject.tag == "BossShipBody" && target == collObject.transform)
				{
					if (collObject.GetComponentInParent<Wing>().color == color && !enter)
					{
						move = false;
		                enter = true;
		                // damage the ship by default damage of the shot plus damage of the tower
		                collObject.GetComponent<HealthManager>().Damage(damage);
		                // show explosion effect
		                explosion.SetActive(true);
		                projectile.SetActive(false);
		                // destroy the shot
		                Invoke("PoolShoot", explosion.GetComponent<ParticleSystem>().duration);
					}
				}
			}
        }
    }

    public void resetShot(int plusDamage)
    {
        damage = startDamage + plusDamage;
        time = 0;
        enter = false;
        explosion.SetActive(false);
        projectile.SetActive(true);
		move = true;
    }

	private void PoolShoot()
	{
		CancelInvoke("PoolShoot");
		PoolExtras();
        damage = startDamage;
        time = 0;
        enter = false;
        explosion.SetActive(false);
        projectile.SetActive(true);
		move = true;
        ObjectPool.instance.PoolObject(gameObject);
	}

	public virtual void PoolExtras()
	{
		
	}
}
