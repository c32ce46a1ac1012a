/*
 * Shows up to three upgrade markers, each the first child of one of the first three children.
 * Upgrade reveals the next marker and plays its Upgrade animation, and resetUpgradeUI hides all
 * markers and returns them to the start position read in Start. hide waits until no active marker
 * is in the Upgrade state, then snaps the visible markers to the origin and deactivates the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeUI : MonoBehaviour 
{
	private int upgradeCounter;
	private Vector3 startPosition;
	private Vector3 endPosition;
	private Animator[] animators;


	private void Start()
	{
		upgradeCounter = 0;
		// All markers share the first marker's local start position.
		startPosition = transform.GetChild(0).transform.GetChild(0).gameObject.transform.localPosition;
		endPosition = Vector3.zero;
		animators = gameObject.GetComponentsInChildren<Animator>(true);
	}

	public void colorAll(int color)
	{
		SpriteRenderer[] childs = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		Color32 tempMainColor = ColorService.GetColor(color);
		// An alpha of 120 out of 255 keeps the tint partly transparent.
		Color32 tempColor = new Color32(tempMainColor.r, tempMainColor.g, tempMainColor.b, 120);

		foreach (SpriteRenderer temp in childs)
		{
			temp.color = tempColor;
		}
	}

	public void hide()
	{
		// Coroutines cannot start on an inactive object, so an already hidden panel is left as it
		// is.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(closeUpgradeUI());
		}
	}
	IEnumerator closeUpgradeUI()
	{
		
		// Checked once per frame until every active animator has left the Upgrade state.
		while(isAnimating())
		{
			yield return null;
		}
		posActiveToZero();
		gameObject.SetActive(false);
		yield break;
	}

	private void posActiveToZero()
	{
		for (int i = 0; i < 3; i++)
		{
			if (transform.GetChild(i).transform.GetChild(0).gameObject.activeInHierarchy)
			{
				transform.GetChild(i).transform.GetChild(0).gameObject.transform.localPosition = endPosition;
			}
		}
	}

	private bool isAnimating()
	{
		foreach (Animator ani in animators)
		{
			if (ani.transform.gameObject.activeInHierarchy)
			{
				if (ani.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Upgrade"))
				{
					return true;
				}
			}
		}

		return false;
	}

	public void resetUpgradeUI(string name)
	{
		upgradeCounter = 0;
		for (int i = 0; i < 3; i++)
		{
            Debug.Log(i);
            Debug.Log(name);
            transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(i).transform.GetChild(0).gameObject.transform.localPosition = startPosition;
		}
	}

	public void Upgrade()
	{
		// Stops after three; further calls do nothing until resetUpgradeUI sets the counter back
		// to 0.
		if (upgradeCounter < 3)
		{
			transform.GetChild(upgradeCounter).transform.GetChild(0).gameObject.SetActive(true);
			transform.GetChild(upgradeCounter).transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("Upgrade");
			upgradeCounter++;
		}
	}
}
