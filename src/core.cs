using UnityEngine;

/// <summary>
/// The core: breaks into its fragments when its life is gone.
/// </summary>
public class core : MonoBehaviour {

	public GameObject fragments;

	public void DestroyCore()
	{
		GameObject broken = Instantiate(fragments, transform.position, transform.rotation);
		broken.SetActive(true);
		Destroy(gameObject);
	}
}
