/*
 * Shakes the camera around the local position it had at Awake: each Shake pushes the end time
 * forward, and a single coroutine jitters the position by up to magnitude times timeScale, then
 * puts it back.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera on damage and vibrates when rumble is on.
/// </summary>
public class CameraShake : MonoBehaviour {

	public float duration;
	public float magnitude;
	private Vector3 restPosition;
	private float endTime;
	private bool shaking;

	void Awake()
	{
		restPosition = transform.localPosition;
	}

	public void Shake()
	{
		if (SaveManager.IsRumble())
		{
			Handheld.Vibrate();
		}
		endTime = Time.time + duration;
		if (!shaking)
		{
			StartCoroutine(shake());
		}
	}

	IEnumerator shake()
	{
		shaking = true;
		while (Time.time < endTime)
		{
			float m = magnitude * Time.timeScale;
			transform.localPosition = restPosition + new Vector3(Random.Range(-m, m), Random.Range(-m, m), 0f);
			yield return null;
		}
		transform.localPosition = restPosition;
		shaking = false;
	}
}
