/*
 * Offers a repair button that restores every wall found at startup to full health, for a price
 * that grows with each repair. Update shows the button unless StopShowing(true) was called. The
 * button is enabled while any wall is below full health and the player can afford the current
 * cost. Repair refills life, clears smoke, reactivates destroyed walls and raises the cost by
 * 5000.
 */
using UnityEngine;
using UnityEngine.UI;

public class WallRepairController : MonoBehaviour
{
    private GameObject[] hexWalls;
    private MoneyController moneyController;
    public GameObject repairButton;
    public int repairCost = 10000;
    private int increaseCost = 5000;
    private float startLife;
    private bool stopShowing;

    private void Awake()
    {
        // Only active walls are found, so every wall must be active when this runs.
        hexWalls = GameObject.FindGameObjectsWithTag("Wall");
        // The second wall's life is taken as full health for all walls.
        startLife = hexWalls[1].GetComponent<HealthManager>().life;
        // Integer division: 10000 shows as 10k, and 15500 would show as 15k.
        repairButton.GetComponentInChildren<Text>().text = "" + repairCost/1000 + "k";
    }

    // Update is called once per frame
    void Update()
    {
        if (!stopShowing)
        {
            repairButton.SetActive(true);
            CheckShowRepairButton();
        }
        else
        {
            repairButton.SetActive(false);
        }
    }
    private void CheckShowRepairButton()
    {
        if (canBeInteractive())
        {
            repairButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            repairButton.GetComponent<Button>().interactable = false;
        }
    }

    private bool canBeInteractive()
    {
        foreach (GameObject wall in hexWalls)
        {
            if (wall.GetComponent<HealthManager>().life < startLife && MoneyController.CheckMoney(repairCost))
            {
                return true;
            }
        }

        return false;
    }

    public void Repair()
    {
        if (MoneyController.TakeOffMoney(repairCost))
        {
            foreach (GameObject wall in hexWalls)
            {
                if (wall != null)
                {
                    wall.GetComponent<HealthManager>().life = startLife;
                    wall.GetComponent<Wall>().ResetSmoke();
                    // Only walls that had been deactivated by destruction play the rebuild sound.
                    if (!wall.activeInHierarchy)
                    {
                        wall.SetActive(true);
                        wall.GetComponent<AudioSource>().Play();
                    }
                }
            }
            // 10000 becomes 15000, then 20000 on the next repair.
            repairCost += increaseCost;
            repairButton.GetComponentInChildren<Text>().text = "" + repairCost / 1000 + "k";
        }


    }

    public void StopShowing(bool stop)
    {
        stopShowing = stop;
    }

}
