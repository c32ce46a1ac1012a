/*
 * Pauses and resumes play from the UI. pause blocks touch, freezes time and shows the end panel in
 * pause mode, passing the WaveController's endless flag. play reverses these steps.
 */
using UnityEngine;

public class PlayPause : MonoBehaviour {

	public GameObject endPanel;
	GameObject gameController;

	void Awake()
	{
		gameController= GameObject.FindGameObjectWithTag("GameController");
	}

	public void pause()
	{
		Touch.setTouchActiv(false);
		Time.timeScale=0;
		endPanel.SetActive(true);
		endPanel.GetComponent<EndPanel>().showPause(gameController.GetComponent<WaveController>().endless);
	}

	public void play()
	{
		endPanel.GetComponent<EndPanel>().hidePause();
		endPanel.SetActive(false);
		Touch.setTouchActiv(true);
		Time.timeScale=1;
	}
}
