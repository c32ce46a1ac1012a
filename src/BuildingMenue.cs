/*
 * Wires a tower base's menu to TowerControll: build buttons, set by the parallel arrays of colours
 * and types, build and close; upgrade upgrades and redraws the upgrade view; sell sells and
 * closes. ShowTower and ShowUpgrade switch between the two halves.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu of a clicked tower base: build buttons for an empty base, upgrade and sell for a built one.
/// </summary>
public class BuildingMenue : MonoBehaviour {

	public GameObject towerControll;
	public Button[] towerButtons;
	public int[] towerColors;
	public int[] towerTypes;
	public GameObject towerPart;
	public GameObject upgradePart;
	public Button upgradeButton, sellButton, closeButton;
	public Text upgradePrice;
	private TowerControll controll;

	/// <summary>
	/// Must run before the other methods, since it sets controll; each call adds every listener
	/// again.
	/// </summary>
	public void SetButtons()
	{
		controll = towerControll.GetComponent<TowerControll>();
		for (int i = 0; i < towerButtons.Length; i++)
		{
			// Copied into locals on each pass so each button's lambda keeps its own colour and
			// type.
			int color = towerColors[i];
			int type = towerTypes[i];
			towerButtons[i].onClick.AddListener(() => { controll.BuildTower(color, type); close(); });
		}
		upgradeButton.onClick.AddListener(() => { controll.UpgradeTower(); ShowUpgrade(); });
		sellButton.onClick.AddListener(() => { controll.SellTower(); close(); });
		closeButton.onClick.AddListener(() => close());
	}

	public void ShowTower()
	{
		towerPart.SetActive(true);
		upgradePart.SetActive(false);
	}

	public void ShowUpgrade()
	{
		towerPart.SetActive(false);
		upgradePart.SetActive(true);
		int price = controll.GetUpgradePriceActualTower();
		// A price of zero or less hides the upgrade button but still writes the price.
		upgradeButton.gameObject.SetActive(price > 0);
		upgradePrice.text = "$: " + price;
	}

	public void close()
	{
		controll.HideMenue();
	}
}
