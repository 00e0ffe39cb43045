using UnityEngine;

/**
 *	Implicit class conversions can be added to UnityEngine / ProBuilder scripts but that requires
 *	editing them, which is bad form.
 *
 *	Instead, when in need of awesome conversions, just like this one:
 *		Vector4 vec = color;
 *		Color col = vector;
 *
 *	Unity's native Color class can be further extended by way of a proxy class.
 */
[System.Serializable]
public class pb_Color
{
	/// <summary>
	/// Plain serializable proxy for Color so it can be stored where Color itself is not.
	/// </summary>
	public float r;
	public float g;
	public float b;
	public float a;

	/// <summary>
	/// Defaults to fully transparent black.
	/// </summary>
	public pb_Color()
	{
		this.r = 0f;
		this.g = 0f;
		this.b = 0f;
		this.a = 0f;
	}

	public pb_Color(Color c)
	{
		this.r = c.r;
		this.g = c.g;
		this.b = c.b;
		this.a = c.a;
	}

	public pb_Color(float r, float g, float b, float a)
	{
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
	}

	/// <summary>
	/// Implicit conversions both ways let pb_Color and Color be assigned interchangeably.
	/// </summary>
	public static implicit operator Color(pb_Color c)
	{
		return new Color(c.r, c.g, c.b, c.a);
	}

	public static implicit operator pb_Color(Color c)
	{
		return new pb_Color(c);
	}
}
