using UnityEngine;

public class Wall : MonoBehaviour 
{
	public GameObject[] fragments;
	private HealthManager healthmanage;

	// store health amount which needs to be reached for smoke effect
	private float smokeStep;
	// smoke counter
	private int smokeCounter;
	// smoke effects
	public GameObject[] smokes;
	private float tempStep;

	void Awake()
	{
		// get the reference to the health manager of the wall
		healthmanage = gameObject.GetComponent<HealthManager>();
	}

	void Start()
	{
		// compute smoke step amount
		smokeStep = healthmanage.life / 5;
		tempStep = smokeStep * 4;
	}

	// Update is called once per frame
	void Update ()
	{
		if (healthmanage.life <= tempStep && smokeCounter < 4)
		{
			smokes[smokeCounter].SetActive(true);
			tempStep -= smokeStep;
			smokeCounter++;
		}
	}

	public void DestroyWall()
	{
		// get one of the wall fragments of the array
		GameObject fragment = fragments[Random.Range(0,2)];

		GameObject tempFrag = Instantiate (fragment);
		tempFrag.transform.position = fragment.transform.position;
		tempFrag.transform.localScale = fragment.transform.localScale;
		tempFrag.transform.rotation = fragment.transform.rotation;
		tempFrag.SetActive(true);
		tempFrag.transform.parent = null;

        gameObject.SetActive(false);
	}

	public void ResetSmoke()
	{
		smokeCounter = 0;
		tempStep = smokeStep * 4;

		foreach (GameObject smoke in smokes)
        {
            smoke.SetActive(false);
        }
	}
}
