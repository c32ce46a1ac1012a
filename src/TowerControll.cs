/*
 * Routes build-menu actions to the tower base the player last clicked. BaseClicked stores that
 * base and opens the menu in build mode for an empty base, or in upgrade mode for a tower that is
 * not being sold. The build, sell, upgrade and price methods all act on the stored base, so they
 * rely on BaseClicked having run and HideMenue not having cleared it since.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerControll : MonoBehaviour
{
    private GameObject tempClickedBase;
    private GameObject buildMenu;
    public GameObject[] towers;
	private Transform myTransform;

    void Awake()
    {
        myTransform = gameObject.transform;
        // Looked up in Awake because tag search only finds active objects, and Start deactivates
        // the menu.
        buildMenu = GameObject.FindGameObjectWithTag("BuildingMenue");
    }

    void Start()
    {
        buildMenu.GetComponent<BuildingMenue>().towerControll = gameObject;
        buildMenu.SetActive(false);
        buildMenu.GetComponent<BuildingMenue>().SetButtons();
    }

    public void BaseClicked (GameObject clickedBase)
    {
        // Closes the open menu first when the player switches bases.
        if(buildMenu.activeInHierarchy)
        {
            buildMenu.GetComponent<BuildingMenue>().close();
        }
        tempClickedBase = clickedBase;
        ShowMenue();
    }

    private void ShowMenue()
    {
        //check if base has a tower or not
        if (tempClickedBase.GetComponent<TowerBase>().actualTower == null)
        {
            openMenu();
            buildMenu.GetComponent<BuildingMenue>().ShowTower();
        }
        else if(clickedTowerActive())
        {
            openMenu();
            buildMenu.GetComponent<BuildingMenue>().ShowUpgrade();
        }
    }

    private void openMenu()
    {
        //activate the Building Menue
        buildMenu.SetActive(true);
        //Show click mark
        tempClickedBase.GetComponent<TowerBase>().waveClickMark.SetActive(true);
        tempClickedBase.GetComponent<TowerBase>().showUpgradeUI();
    }

    public void HideMenue()
    {
        if (tempClickedBase != null)
        {
            tempClickedBase.GetComponent<TowerBase>().waveClickMark.SetActive(false);
            tempClickedBase.GetComponent<TowerBase>().upgradeUi.GetComponent<UpgradeUI>().hide();
        }
        buildMenu.SetActive(false);
        // Cleared so later actions have no base until the next click.
        tempClickedBase = null;
        
    }

    public void BuildTower(int color, int typeID)
    {
        // typeID is 1-based: 1 picks towers[0].
        GameObject selectedTower = towers[typeID-1];
        // The price is read from the prefab's nested Tower before anything is built.
        if(MoneyController.TakeOffMoney(selectedTower.transform.GetChild(0).GetChild(0).GetComponent<Tower>().towerCosts))
        {
            tempClickedBase.GetComponent<TowerBase>().BuildTower(color, selectedTower);
        }
    }

    public void SellTower()
    {
        tempClickedBase.GetComponent<TowerBase>().sellTower();
    }

    public void UpgradeTower()
    {
        tempClickedBase.GetComponent<TowerBase>().UpgradeTower();
    }

    private bool clickedTowerActive()
    {
        if (!tempClickedBase.GetComponent<TowerBase>().towerDestroying())
        {
            return true;
        }
        return false;
    }

    public int GetUpgradePriceActualTower()
    {
        return tempClickedBase.GetComponent<TowerBase>().GetUpgradePriceTower();
    }

    public void ShutDownAllTowers()
    {
        TowerBase[] tempChilds = myTransform.GetComponentsInChildren<TowerBase>();
        foreach (TowerBase b in tempChilds)
        {
            // sellTower itself skips bases without a tower.
            b.sellTower();
        }
    }


}
