/*
 * Stage selection menu. loadLevel passes a level id to GameLoader, and OpenStages unlocks stage
 * buttons and shows their saved medals.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageMenu: MonoBehaviour {
	
	public Sprite[] medals;
	public GameObject[] stagesButtons;

	public void loadLevel(int levelId){
		GameLoader.LoadLevel(levelId);
	}

	/// <summary>
	/// For each of the first stages buttons, hides child 0, shows child 1 and reads the medal saved
	/// under level*10+i+1 (level 2, first button gives 21). An id above 0 shows medals[id-1].
	/// stages must not exceed stagesButtons.Length.
	/// </summary>
	public void OpenStages(int stages, int level){
		for (int i = 0; i< stages; i++){
			stagesButtons[i].transform.GetChild(0).gameObject.SetActive(false);
			stagesButtons[i].transform.GetChild(1).gameObject.SetActive(true);
			int medalId = SaveManager.GetLevelMedal(level*10+i+1);
			Debug.Log(medalId);
			if(medalId>0){
				stagesButtons[i].transform.GetChild(1).transform.GetChild(0).gameObject.GetComponent<Image>().sprite = medals[medalId-1];
				stagesButtons[i].transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
			}
		}
	}
}
