using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {

	public Sprite[] images;
	private int counter;
	public int levelId; //The scene the player should get loaded after the tutorial

	void Awake()
	{
		gameObject.GetComponent<Image>().sprite = images[counter];
		counter++;
	}

	public void Next()
	{
		if (counter < images.Length)
		{
			gameObject.GetComponent <Image> ().sprite = images[counter];
			counter++;
		}
		else
		{
			gameObject.SetActive (false);
			gameObject.GetComponent <Image> ().sprite = images [0];
			counter = 1;

			if(SaveManager.GetPlayTime() == 0 && levelId != 0)		//If this is the first time the player sees the tutorial (0 = first time)
			{
				SaveManager.SetPlayTime (1);	//Set the announcement of the first time to 1
				if(levelId != 3)	//Level 3 is endless
				{
					SceneManager.LoadScene (levelId, LoadSceneMode.Single);	//Load the campaign level
				}
				else
				{
					GameLoader.LoadEndless();
				}
			}
		}

	}
}
