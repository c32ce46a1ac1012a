/*
 * Flashes a warning sprite chosen by color index. play restarts the warn coroutine, which toggles
 * the renderer every durationFlick seconds. Each switch back on counts as one flicker, and the
 * sprite is left hidden after flickerTimes flickers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Warning : MonoBehaviour 
{

	public Sprite[] warningSprites;
	private float time;
	public float durationFlick;
	public int flickerTimes;
	private SpriteRenderer mySpriteRenderer;

	void Awake()
	{
		mySpriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void play(int color)
	{
		mySpriteRenderer.sprite = warningSprites[color];
		// Started by name so that a previous run can be stopped by name.
		StopCoroutine("warn");
		StartCoroutine("warn");
	}

	private IEnumerator warn()
	{

		int count = 0;
		time = Time.time;

		while(count < flickerTimes)
		{
			if (time < Time.time)
			{
				if (mySpriteRenderer.enabled == true)
				{
					mySpriteRenderer.enabled = false;
				}
				else
				{
					mySpriteRenderer.enabled = true;
					count++;
				}
				time = Time.time + durationFlick;
			}

			yield return null;
		}

		mySpriteRenderer.enabled = false;
		yield break;
	}
}
