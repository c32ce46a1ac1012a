/*
 * Fills the end-of-run and pause panel: each show method turns on one of four parts and writes the
 * score, and the endless and level versions keep the screenshot path and level id that ShareScreen
 * and NextLevel use later. Pause figures come from ScoreController, SaveManager and
 * MedalController.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The panel shown at the end of a run (endless, level won, level lost) and while paused.
/// </summary>
public class EndPanel : MonoBehaviour {

	public GameObject endlessPart, levelPart, losePart, pausePart;
	public Text scoreText;
	public GameObject newHighscoreMark;
	public Image medal;
	public GameObject nextLevelButton;
	public Text pauseText;

	private string screenPath;
	private int levelId;

	/// <summary>
	/// Exactly the given part ends up active; the other three are turned off.
	/// </summary>
	void showPart(GameObject part)
	{
		endlessPart.SetActive(part == endlessPart);
		levelPart.SetActive(part == levelPart);
		losePart.SetActive(part == losePart);
		pausePart.SetActive(part == pausePart);
	}

	void showScore(GameObject part, int score, bool newHighscore)
	{
		showPart(part);
		scoreText.text = "Score: " + score;
		newHighscoreMark.SetActive(newHighscore);
	}

	public void showEndless(int score, bool newHighscore, string screenPath)
	{
		showScore(endlessPart, score, newHighscore);
		this.screenPath = screenPath;
	}

	public void showLevel(int score, bool newHighscore, int medal, int levelId, string screenPath)
	{
		showScore(levelPart, score, newHighscore);
		this.medal.color = ColorService.GetMedalColor(medal);
		// The next-level button appears only with a medal above zero.
		nextLevelButton.SetActive(medal > 0);
		this.levelId = levelId;
		this.screenPath = screenPath;
	}

	public void showLevelLose(int score)
	{
		showScore(losePart, score, false);
	}

	public void showPause(bool endless)
	{
		showPart(pausePart);
		pauseText.text = "Score: " + ScoreController.GetScore();
		if (endless)
		{
			pauseText.text += "\nHighscore: " + SaveManager.GetHighscore();
		}
		else
		{
			// Entries 0, 1 and 2 are read as the bronze, silver and gold limits.
			int[] medals = MedalController.getMedalScores();
			pauseText.text += "\nBronze: " + medals[0] + "\nSilver: " + medals[1] + "\nGold: " + medals[2];
		}
	}

	public void hidePause()
	{
		pausePart.SetActive(false);
	}

	public void ShareScreen()
	{
		// Uses the path from the last showEndless or showLevel call; showLevelLose sets none.
		GetComponent<Share>().ShareScore(screenPath);
	}

	public void NextLevel()
	{
		Screenshot.DeleteTempScreen();
		// The last digit runs up to 6, then the next ten starts at 1: 15 gives 16, while 16 gives
		// (1 + 1) * 10 + 1 = 21.
		if (levelId % 10 < 6)
		{
			GameLoader.LoadLevel(levelId + 1);
		}
		else
		{
			GameLoader.LoadLevel((levelId / 10 + 1) * 10 + 1);
		}
	}

	public void Menu()
	{
		Screenshot.DeleteTempScreen();
		SceneManager.LoadScene(1);
	}
}
