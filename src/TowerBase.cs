/*
 * Keeps at most one tower per base and builds, sells and upgrades it, with sounds, lights on the
 * base and neighbouring walls, and the upgrade marker UI. actualTower points at the instantiated
 * prefab root, whose Tower sits at GetChild(0).GetChild(0). Selling only starts the tower's sell
 * animation, so actualTower stays set until the tower object is destroyed, and towerDestroying
 * reports that phase.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerBase : MonoBehaviour {

	public AudioClip[] upgradeSounds;
	public AudioClip[] buildDestroySounds;
    public GameObject actualTower;
	public GameObject arrow;
    public GameObject waveClickMark;
    private BaseLight lighter;
	public GameObject wallLeft;
	public GameObject wallRight;
	public GameObject upgradeUi;
    private Transform myTransform;
    private AudioSource source;

    void Awake()
    {
        source = gameObject.GetComponent<AudioSource>();
    }

    void Start () {
        
        // Child order matters: child 1 is the arrow and child 2 the click mark, and these replace
        // any Inspector values.
        arrow = transform.GetChild(1).gameObject;
        waveClickMark = transform.GetChild(2).gameObject;
        lighter = gameObject.GetComponent<BaseLight>();
    }

	public void showUpgradeUI()
    {
        if (actualTower != null)
        {
            upgradeUi.SetActive(true);
        }
    }

    public void BuildTower(int color, GameObject tower)
    {
        // Building is refused while a tower occupies the base, including one still playing its
        // sell animation.
        if (actualTower == null)
        {
			arrow.SetActive(false);
			actualTower = Instantiate(tower, transform.position, transform.rotation);
			source.clip = buildDestroySounds[0];
			source.Play();
			actualTower.transform.parent = gameObject.transform;
            // Set before the tower's Start, which uses it for coloring.
            actualTower.transform.GetChild(0).GetChild(0).GetComponent<Tower>().myColor = color;
			if (wallLeft != null && wallLeft.activeInHierarchy)
			{
				// Walls get side 0 for left and 1 for right.
				wallLeft.GetComponent<BaseLight>().turnBaseOnWall(color, 0);
			}
			if (wallRight != null && wallRight.activeInHierarchy)
			{
				wallRight.GetComponent<BaseLight>().turnBaseOnWall(color, 1);
			}
            //Light
            lighter.turnBaseOn(color);
			upgradeUi.GetComponent<UpgradeUI>().colorAll(color);
        }
    }

    public void sellTower()
    {
        if (actualTower != null)
        {
			// Sound, lights and UI switch off at once, while the tower itself goes away only when
			// its sell animation ends.
			actualTower.GetComponentInChildren<Tower>().PlayDestroy();
            source.clip = buildDestroySounds[1];
            source.Play();
			if (wallLeft != null && wallLeft.activeInHierarchy)
			{
			    wallLeft.GetComponent<BaseLight>().turnBaseOffWall(0);
			}
			if (wallRight != null && wallRight.activeInHierarchy)
			{
			    wallRight.GetComponent<BaseLight>().turnBaseOffWall(1);
			}
            //Light
            lighter.turnBaseOff();
			upgradeUi.GetComponent<UpgradeUI>().resetUpgradeUI(gameObject.name);
            upgradeUi.SetActive(false);
        }
    }

    public bool towerDestroying()
    {
        // Assumes a tower exists; TowerControll checks actualTower before calling.
        return actualTower.GetComponentInChildren<Tower>().playingDestroy;
    }

	public void showArrow()
	{
		arrow.SetActive(true);
	}

    public void UpgradeTower()
    {
        int cost = actualTower.transform.GetChild(0).GetChild(0).GetComponent<Tower>().GetUpgradeCosts();
        // cost > 0 excludes a tower at its top stage, where GetUpgradeCosts returns 0.
        if (MoneyController.TakeOffMoney(cost) && cost > 0)
        {
            actualTower.transform.GetChild(0).GetChild(0).GetComponent<Tower>().Upgrade();
            // After upgrading, the stage is at least 1, so reaching stage 1 plays
            // upgradeSounds[0].
            source.clip = upgradeSounds[actualTower.transform.GetChild(0).GetChild(0).GetComponent<Tower>().upgradeStage - 1];
            source.Play();
            upgradeUi.GetComponent<UpgradeUI>().Upgrade();
        }
    }

    public int GetUpgradePriceTower()
    {
        if (actualTower != null)
        {
            return actualTower.transform.GetChild(0).GetChild(0).GetComponent<Tower>().GetUpgradeCosts();
        }
        else
        {
            return 0;
        }
    }
}
