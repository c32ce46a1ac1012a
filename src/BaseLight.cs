using UnityEngine;

/// <summary>
/// Lights and glows (lights[i] with glows[i]) of a tower base, or of a wall's sides (0 left, 1 right),
/// in a tower's colour; a damaged wall's lights flicker.
/// </summary>
public class BaseLight : MonoBehaviour {

	public Light[] lights;
	public Renderer[] glows;
	public int flickerTimes;
	public float flickerTime;
	private float flickerEnd;
	private float intensity;

	void Awake()
	{
		intensity = lights[0].intensity;
	}

	public void turnBaseOn(int color)
	{
		for (int i = 0; i < lights.Length; i++)
		{
			turnBaseOnWall(color, i);
		}
	}

	public void turnBaseOff()
	{
		for (int i = 0; i < lights.Length; i++)
		{
			turnBaseOffWall(i);
		}
	}

	public void turnBaseOnWall(int color, int side)
	{
		lights[side].color = ColorService.GetColor(color);
		lights[side].enabled = true;
		setGlow(side, ColorService.GetColor(color), ColorService.GetColor(color));
	}

	public void turnBaseOffWall(int side)
	{
		lights[side].enabled = false;
		setGlow(side, ColorService.GetBaseColor(), ColorService.GetBaseEmissionColor());
	}

	void setGlow(int i, Color color, Color emission)
	{
		glows[i].material.SetColor("_Color", color);
		glows[i].material.SetColor("_EmissionColor", emission);
	}

	public void lightFlicker()
	{
		if (flickerEnd < Time.time)
		{
			flickerEnd = Time.time + flickerTimes * 2 * flickerTime;
		}
	}

	void Update()
	{
		// While a flicker runs, the lights go dark and bright by turns.
		bool dark = Time.time < flickerEnd && (int)((flickerEnd - Time.time) / flickerTime) % 2 == 1;
		foreach (Light l in lights)
		{
			l.intensity = dark ? 0 : intensity;
		}
	}
}
