/*
 * Keeps one static score shared by all callers. Awake resets it, binds the inspector text to the
 * static reference and finds the main camera used to shake on penalties. stopCounting freezes both
 * adding and subtracting.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour 
{
	public Text scoreTextP;

	public static Text scoreText;
	public static GameObject shakeCamera;
	static int score;


	public static bool stopCounting;

	void Awake()
	{
		score= 0;
		scoreText = scoreTextP;
		UpdateScoreGui();

		shakeCamera= GameObject.FindGameObjectWithTag("MainCamera");
		stopCounting=false;
	}

	public static void PositivScore(int scoreToAdd)
	{
		if(!stopCounting)
		{
		score+=scoreToAdd;
		UpdateScoreGui();
		}
	}

	public static void NegativScore(int scoreToSubtraction)
	{
		if(!stopCounting)
		{
		// A subtraction that would go below zero is skipped, not clamped. For example, score 30
		// minus 50 stays 30, but the camera still shakes.
		if(score-scoreToSubtraction >= 0 )
		{
			score-= scoreToSubtraction;
			UpdateScoreGui();
		}

		//ShakeCam
		shakeCamera.GetComponent<CameraShake>().Shake();
		}
	}



	static void UpdateScoreGui()
	{
		scoreText.text= "Score: " + score;
	}

	public static int GetScore()
	{
		return score;
	}
}
