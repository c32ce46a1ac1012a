/*
 * Turns a built tower toward a same-colored ship inside its trigger range and fires pooled shots
 * at it. The trigger enter and exit callbacks maintain the targets list. When no target is set,
 * FixedUpdate picks the oldest valid entry, rotates toward it, and fires once the reload time has
 * passed and a forward raycast confirms the aim. Fire cycles through the barrel start positions
 * and sets up each pooled TowerShot with the stage's damage bonus, the tower's color and the
 * target to hit. TowerBase sets myColor right after instantiation, drives upgrades through Upgrade
 * and GetUpgradeCosts, and starts selling with PlayDestroy, which stops further target searches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tower : MonoBehaviour
{

    public Transform barrelFlameTransform;
    public bool isBuild;
    /// <summary>
    /// Set by PlayDestroy; while it is true, FixedUpdate no longer picks new targets.
    /// </summary>
    private bool destroy;
    public Transform[] startPositions;
    public AudioClip shotSound;
    public int towerCosts;
    /// <summary>
    /// Indexed at upgradeStage + 1 to get the next price, and the last index is the highest stage,
    /// so a Length of 4 allows stages 0 to 3.
    /// </summary>
    public int[] upgradeCosts;
    /// <summary>
    /// Read at index upgradeStage when firing, so it needs at least as many entries as
    /// upgradeCosts.
    /// </summary>
    public int[] upgradeShotDamageIncrease;
    public float rotationSpeed;
    public int myColor;
    public Transform target;
    public float reloadTime;
    public List<Transform> targets = new List<Transform>();
    /// <summary>
    /// Time.time at which the next shot is allowed; it starts at 0, so the first aimed shot can
    /// fire at once.
    /// </summary>
    private float nextShoot;
    public GameObject towerShot;
    private Quaternion rot;
    public int upgradeStage;
    private Transform myTransform;
    private int barrels;
    /// <summary>
    /// Index into startPositions of the barrel for the next shot; it wraps at the start of Fire.
    /// </summary>
    private int actualBarrel;
    private Animator animator;
    public bool playingDestroy;
    private AudioSource myAudio;

    void Awake()
    {

        myTransform = gameObject.transform;
		myAudio = gameObject.GetComponent<AudioSource>();
		myAudio.mute = SaveManager.IsEffectMute();
        animator = GetComponent<Animator>();
        // The barrel count bounds the round robin in Fire.
        barrels = startPositions.Length;
        // The range child stays hidden until IsBuild shows it.
        myTransform.GetChild(0).gameObject.SetActive(false);         //Show range
    }

    void Start()
    {

        // Coloring waits for Start because TowerBase assigns myColor just after Instantiate, and
        // Instantiate runs Awake before that assignment.
        SetColor();
    }

    void FixedUpdate()
    {
        
        Vector3 t = myTransform.TransformDirection(Vector3.forward);
        Debug.DrawRay(myTransform.position, t * 100, Color.green);
		// Nothing happens until IsBuild sets isBuild.
		if (isBuild)
        {
            if (target)
            {
                rot = AimRotation();
                // Each step covers a fraction of the remaining turn (deltaTime times
                // rotationSpeed), so the turn slows as it nears the aim.
                myTransform.rotation = Quaternion.Lerp(gameObject.transform.rotation, rot, Time.deltaTime * rotationSpeed);

                if (nextShoot <= Time.time)
                {
                    // The shot is held back until the barrel actually points at the target, even
                    // when reload has passed.
                    if (isAimingOnTarget())
                    {
                        // The reload is spent before the boss check, so dropping a dead or
                        // side-changing wing still costs one reload interval.
                        nextShoot = Time.time + reloadTime;
						if (target.tag == "BossShip")
						{
							if (!target.GetComponent<Wing>().dead && !target.GetComponent<Wing>().changingSide)
							{
								Fire();
							}
							else
							{
								// Clearing the target lets the else branch pick a new one on the
								// next step.
								target = null;
							}
						}
						else
						{
							Fire();
						}
                    }
                }
            }
            else
            {
                if (!destroy)
                {
                    target = NewTarget();
                }
            }
        }
    }

    private Quaternion AimRotation()
    {
        // Aims at the target's first child rather than its pivot; Fire sends the shot to the
        // second child.
        Vector3 pos = target.GetChild(0).position;
        Vector3 vectorToTarget = new Vector3(pos.x - transform.position.x, pos.y - transform.position.y, pos.z - transform.position.z);
        return Quaternion.LookRotation(vectorToTarget);

    }

    private void Fire()
    {
        animator.SetTrigger("Shoot");

        // Wraps before use, so with 2 barrels the shots go 0, 1, 0, 1.
        if (actualBarrel >= barrels)
        {
            actualBarrel = 0;
        }
        // if there is an effect at all (means if it is not one of the black towers)
        if (barrelFlameTransform != null)
        {
            // set the position of its parent
            barrelFlameTransform.position = startPositions[actualBarrel].position;
            // activate its parent
            barrelFlameTransform.gameObject.SetActive(true);
            // invoke the deactivation by adding reloadTime / 2 (because the effect has a maximum duration smaller than the shot frequency)
            Invoke("DeactivateBarrelFlame", reloadTime / 2);
        }
        myAudio.Play();

		GameObject tempShot = ObjectPool.instance.GetObjectForType (towerShot.name, false);
		// resetShot clears the damage, lifetime and hit state left over from the pooled shot's
		// previous use.
		tempShot.GetComponent<TowerShot> ().resetShot (upgradeShotDamageIncrease [upgradeStage]);
		tempShot.transform.position = startPositions [actualBarrel].position;
		tempShot.GetComponent<TowerShot> ().startPosShot = startPositions [actualBarrel].position;
		tempShot.transform.rotation = myTransform.rotation;
		tempShot.GetComponent<TowerShot> ().color = myColor;
		tempShot.GetComponent<TowerShot> ().target = target.GetChild (1).transform;

		actualBarrel++;

    }

    // OnTriggerEnter is a built-in function in Unity. It will be executed whenever a trigger hits another game object.
    // For more information: https://docs.unity3d.com/ScriptReference/Collider.OnTriggerEnter.html
    void OnTriggerEnter(Collider collObject)
    {
        // check if the game object the tower hit is a ship
        if (collObject.tag == "Ship")
        {
            // check if the ship is of the same color as the tower
            if (collObject.GetComponent<Ship>().color == myColor)
            {
                // Entries are appended in arrival order with no presence check; NewTarget takes
                // index 0, so the earliest arrival is targeted first.
                targets.Add(collObject.transform);
            }
        }
        else if (collObject.tag == "BossShip")
        {
            if (collObject.GetComponent<Wing>().color == myColor)
            {
                targets.Add(collObject.transform);
            }
        }
    }

    void OnTriggerExit(Collider collObject)
    {
        if (collObject.tag == "Ship")
        {
            if (collObject.GetComponent<Ship>().color == myColor)
            {
                // Dropping the current target makes FixedUpdate choose a new one on the next step.
                if (target == collObject.transform)
                {
                    target = null;
                }
                if (targets.Contains(collObject.transform))
                {
                    // Remove takes out only the first matching entry.
                    targets.Remove(collObject.transform);
                }
            }
        }
        else
        {
            if (collObject.tag == "BossShip")
            {
                if (collObject.GetComponent<Wing>().color == myColor)
                {
                    if (target == collObject.transform)
                    {
                        target = null;
                    }
                    if (targets.Contains(collObject.transform))
                    {
                        targets.Remove(collObject.transform);
                    }
                }
            }
        }
    }

    // The Transform class allows to change a game object's position, rotation and scaling.
    // For more information: https://docs.unity3d.com/ScriptReference/Transform.html
    Transform NewTarget()
    {
		

        // if there are no targets, return null
		if (targets.Count <= 0)
		{
			return null;
		}

		// Destroyed ships compare equal to null in Unity, so they are purged before indexing, and
		// the count is checked again afterwards.
		ClearList();

		if (targets.Count <= 0)
		{
			return null;
		}

        Transform newTarget = targets[0];
		if(newTarget.tag == "BossShip" && newTarget.GetComponent<Wing>().dead)
		{
			// Dead boss wings are removed and the search repeats; each call shrinks the list, so
			// the recursion ends at an empty list or a living target.
			targets.RemoveAt(0);
			return NewTarget ();
		}
		
		return newTarget;
   }

	void ClearList()
	{
		targets.RemoveAll(item => item == null);
	}

    private bool isAimingOnTarget()
    {
        // Bit mask selecting only layer 13.
        LayerMask hillLayer = 1 << 13;
        RaycastHit[] hits;
        Vector3 direc = myTransform.TransformDirection(Vector3.forward);
        // The ray is only 10 units long, so targets farther away never pass the aim check, even
        // when the barrel points straight at them.
        hits = Physics.RaycastAll(myTransform.position, direc, 10f, hillLayer); //needs to be the length of raycast
        Debug.DrawRay(myTransform.position, direc * 100, Color.green);
        foreach (var hit in hits)
        {
            // The hit collider sits on a child of the target, so its parent is what gets compared.
            if (hit.transform.parent.transform == target)
            {
                return true;
            }
        }
        return false;
    }

    private void SetColor()
    {
        // Only the first MeshRenderer, inactive ones included, is tinted; materials returns
        // per-renderer instances, hence the (Instance) suffix in the name check.
        Material[] mats = gameObject.GetComponentsInChildren<MeshRenderer>(true)[0].materials;

        foreach (Material mat in mats)
        {
            if (mat.name == "MainColorTower (Instance)")
            {
                mat.SetColor("_Color", ColorService.GetColor(myColor));
            }
        }
    }

    private void DeactivateBarrelFlame()
    {
        barrelFlameTransform.gameObject.SetActive(false);
    }

    public void Upgrade()
    {
        // Caps at the last index; with 4 costs, the stage stops at 3 and further calls do nothing.
        if (upgradeStage < upgradeCosts.Length - 1)
        {
            upgradeStage++;
        }
    }

    public int GetUpgradeCosts()
    {

        // Returns the next stage's price, or 0 at the top stage, which TowerBase treats as no
        // upgrade available.
        if (upgradeStage < upgradeCosts.Length - 1)
        {
            return upgradeCosts[upgradeStage + 1];
        }
        else
        {
            return 0;
        }


    }

    public void IsBuild()
    {
        isBuild = true;
        animator.SetBool("isBuild", true);
        // Shows the range child hidden in Awake.
        myTransform.GetChild(0).gameObject.SetActive(true);     //Show range
    }

    public void PlayDestroy()
    {
        playingDestroy = true;
        destroy = true;
        target = null;
        // Only starts the sell animation; the object is removed later by DestroyTower.
        animator.SetTrigger("Sell");
    }

    void DestroyTower()
    {
        // Walks up the hierarchy from the Tower through its holder and the instantiated root to
        // the TowerBase, mirroring the GetChild(0).GetChild(0) path TowerBase uses. The root is
        // then destroyed, after which TowerBase.actualTower compares equal to null again.
        myTransform.parent.parent.parent.gameObject.GetComponent<TowerBase>().showArrow();
        Destroy(myTransform.parent.parent.gameObject);
    }
}
