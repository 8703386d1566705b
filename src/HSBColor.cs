/*
 * Hue/saturation/brightness colour with channels in 0–1, converted to and from Unity Color and
 * interpolated along the shorter way round the hue wheel; conversions work in degrees and scale
 * hue by 1/360.
 */
using UnityEngine;

public struct HSBColor
{
	public float h;

	public float s;

	public float b;

	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(float h, float s, float b)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = 1f;
	}

	public HSBColor(Color col)
	{
		HSBColor hsbColor = HSBColor.FromColor(col);
		this.h = hsbColor.h;
		this.s = hsbColor.s;
		this.b = hsbColor.b;
		this.a = hsbColor.a;
	}

	public static HSBColor FromColor(Color color)
	{
		HSBColor result = new HSBColor(0f, 0f, 0f, color.a);
		float r = color.r;
		float g = color.g;
		float b = color.b;
		float max = Mathf.Max(r, Mathf.Max(g, b));
		// Black has no hue or saturation, so both stay 0 and only alpha is carried.
		if (max <= 0f)
		{
			return result;
		}
		float min = Mathf.Min(r, Mathf.Min(g, b));
		float delta = max - min;
		if (max > min)
		{
			if (g == max)
			{
				result.h = (b - r) / delta * 60f + 120f;
			}
			else if (b == max)
			{
				result.h = (r - g) / delta * 60f + 240f;
			}
			else if (b > g)
			{
				// Red is the maximum here and blue exceeds green, so hue falls in 300–360°: (1, 0,
				// 0.5) gives (0−0.5)·60+360 = 330°, stored as 0.917.
				result.h = (g - b) / delta * 60f + 360f;
			}
			else
			{
				result.h = (g - b) / delta * 60f;
			}
			if (result.h < 0f)
			{
				result.h += 360f;
			}
		}
		else
		{
			result.h = 0f;
		}
		// Degrees to 0–1: pure green's 120° becomes 0.333.
		result.h *= 0.002777778f;
		result.s = delta / max;
		result.b = max;
		return result;
	}

	public static Color ToColor(HSBColor hsbColor)
	{
		float r = hsbColor.b;
		float g = hsbColor.b;
		float b = hsbColor.b;
		if (hsbColor.s != 0f)
		{
			float max = hsbColor.b;
			float chroma = hsbColor.b * hsbColor.s;
			float min = hsbColor.b - chroma;
			// Each 60° sector holds one channel at max, one at min and ramps the third: h = 0.5, s
			// = 1, b = 1 is 180°, the 180–240 branch, giving cyan (0, 1, 1).
			float hue = hsbColor.h * 360f;
			if (hue < 60f)
			{
				r = max;
				g = hue * chroma / 60f + min;
				b = min;
			}
			else if (hue < 120f)
			{
				r = -(hue - 120f) * chroma / 60f + min;
				g = max;
				b = min;
			}
			else if (hue < 180f)
			{
				r = min;
				g = max;
				b = (hue - 120f) * chroma / 60f + min;
			}
			else if (hue < 240f)
			{
				r = min;
				g = -(hue - 240f) * chroma / 60f + min;
				b = max;
			}
			else if (hue < 300f)
			{
				r = (hue - 240f) * chroma / 60f + min;
				g = min;
				b = max;
			}
			else if (hue <= 360f)
			{
				r = max;
				g = min;
				b = -(hue - 360f) * chroma / 60f + min;
			}
			else
			{
				// Hue above 1 yields black rather than wrapping.
				r = 0f;
				g = 0f;
				b = 0f;
			}
		}
		return new Color(Mathf.Clamp01(r), Mathf.Clamp01(g), Mathf.Clamp01(b), hsbColor.a);
	}

	public Color ToColor()
	{
		return HSBColor.ToColor(this);
	}

	public override string ToString()
	{
		return "H:" + this.h + " S:" + this.s + " B:" + this.b;
	}

	public static HSBColor Lerp(HSBColor a, HSBColor b, float t)
	{
		float h;
		float s;
		// A black endpoint has no hue or saturation, so the other colour's are used while
		// brightness and alpha still interpolate.
		if (a.b == 0f)
		{
			h = b.h;
			s = b.s;
		}
		else if (b.b == 0f)
		{
			h = a.h;
			s = a.s;
		}
		else
		{
			// A grey endpoint has no hue, so only saturation interpolates.
			if (a.s == 0f)
			{
				h = b.h;
			}
			else if (b.s == 0f)
			{
				h = a.h;
			}
			else
			{
				// LerpAngle takes the shorter arc and can leave 0–360: 324° to 36° at t = 0.75
				// returns 378°, wrapped to 18°, h = 0.05.
				float hue = Mathf.LerpAngle(a.h * 360f, b.h * 360f, t);
				while (hue < 0f)
				{
					hue += 360f;
				}
				while (hue > 360f)
				{
					hue -= 360f;
				}
				h = hue / 360f;
			}
			s = Mathf.Lerp(a.s, b.s, t);
		}
		return new HSBColor(h, s, Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
	}
}
