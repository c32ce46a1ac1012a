/*
 * Supplies the fixed palette for elements, medals and base materials as static Color32 values. The
 * getters return Color, so callers receive the implicit conversion to 0–1 float components.
 */
using UnityEngine;


public static class ColorService {

	static Color32 orange = new Color32(182,94,0,255); //Element green
	static Color32 blue= new Color32(0,186,255,255); //Element water
	static Color32 yellow= new Color32(255,242,0,255);//Element light
	static Color32 pink = new Color32(237,33,124,255);//Element dark
	static Color32 green = new Color32(0,159,14,255); //Element earth
	static Color32 red = new Color32(255,0,10,255);//Element fire

	/// <summary>
	/// Alpha is 0, so anything given this color becomes fully transparent.
	/// </summary>
	static Color32 fade = new Color32(0,0,0,0);
	//medal colors

	static Color32 bronzeMedal = new Color32(255,185,0,255);//bronze
	static Color32 silverMedal = new Color32(163,163,163,255);//silver
	static Color32 goldMedal = new Color32(233,236,0,255); //gold


	static Color32 basicBoss = new Color32(7,7,7,255); //boss base color
	static Color32 basicBase = new Color32(0,0,0,255); //base Color
	static Color32 basicBaseEmission = new Color32(39,39,39,255); //base Emmission color

	/// <summary>
	/// Maps element ids 0 to 5 to their colors. Any other id returns opaque black.
	/// </summary>
	public static Color GetColor(int id)
	{
		switch(id)
		{
		case 0:
			return orange;
		case 1:
			return blue;
		case 2:
			return yellow;
		case 3:
			return pink;
		case 4:
			return green;
		case 5:
			return red;
		}
		
		return new Color(0,0,0);
	}


	public static Color GetFadeColor()
	{
		return fade;
	}

	//Medaillen Farben
	public static Color GetMedalColor(int medal)
	{
		// Medal values 1 to 3 map to bronze, silver and gold. A 0 (no medal) or any other value
		// gets the transparent fade color.
		switch(medal)
		{
		case 1:
			return bronzeMedal;
		case 2:
			return silverMedal;
		case 3:
			return goldMedal;
		default:
			return GetFadeColor();
		}

	}

	public static Color GetBaseColor()
	{
		return basicBase;
	}

	public static Color GetBaseColorBoss()
	{
		return basicBoss;
	}

	public static Color GetBaseEmissionColor()
	{
		return basicBaseEmission;
	}
}
