/*
 * Steers a homing shot. It first runs a short launch phase on its own, then turns toward its
 * target each frame and flies forward. Once the target is gone it flies straight. PoolExtras
 * resets the launch state so the shot can be reused.
 */
using UnityEngine;

public class Rocket : TowerShot {


	public float startRunsTime;
	public float counter;

	public bool rocketMove;
	public bool rotSet;

	public int rotationSpeed;

	public GameObject misileAnim;

	Vector3 startVecDir = new Vector3(0,2,0);

	public override void MoveShot ()
	{
		if(target != null)
		{
			if(rocketMove)
			{
				Vector3 targetPos = new Vector3(target.position.x - transform.position.x,
												target.position.y - transform.position.y,
												target.position.z - transform.position.z);


				// A Lerp factor of deltaTime*rotationSpeed turns only part of the way each frame,
				// which curves the approach. Translate works in local space, so vecDirection is
				// relative to the rocket's facing.
				Quaternion _lookRotation = Quaternion.LookRotation(targetPos);
 
       			 //over time
      			  gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, _lookRotation, Time.deltaTime * rotationSpeed); 

				gameObject.transform.Translate(vecDirection * Time.deltaTime);
			}
			else
			{
				StartMove();
			}
		}
		else
		{
			gameObject.transform.Translate(vecDirection * Time.deltaTime);
		}
	}

	public override void PoolExtras ()
	{
		misileAnim.SetActive(false);
		counter=0;
		rocketMove=false;
		rotSet=false;
	}


	public void StartMove()
	{
		Vector3 targetRot = transform.rotation.eulerAngles;


		startVecDir.z = 2*speed;
		misileAnim.SetActive(true);

		// counter accumulates seconds of launch. The -20 degree x rotation tilts the nose upward
		// while keeping the heading. The launch vector's z is twice the base speed.
		if(counter <= startRunsTime)
		{
			gameObject.transform.rotation = Quaternion.Euler(-20,targetRot.y, targetRot.z);
			gameObject.transform.Translate(startVecDir * Time.deltaTime);

			counter+=Time.deltaTime;
		}
		else
		{
			rocketMove=true;
		}
	}
}
