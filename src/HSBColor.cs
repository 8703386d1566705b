using UnityEngine;

/// <summary>
/// Hue, saturation and brightness colour with every component in 0..1; hue is a fraction of a full
/// turn.
/// </summary>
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
		HSBColor hSBColor = HSBColor.FromColor(col);
		this.h = hSBColor.h;
		this.s = hSBColor.s;
		this.b = hSBColor.b;
		this.a = hSBColor.a;
	}

	public static HSBColor FromColor(Color color)
	{
		HSBColor result = new HSBColor(0f, 0f, 0f, color.a);
		float r = color.r;
		float g = color.g;
		float b = color.b;
		float num = Mathf.Max(r, Mathf.Max(g, b));
		// Black returns hue and saturation 0, which also keeps the saturation division below off
		// zero.
		if (num <= 0f)
		{
			return result;
		}
		float num2 = Mathf.Min(r, Mathf.Min(g, b));
		float num3 = num - num2;
		if (num > num2)
		{
			if (g == num)
			{
				// Green maximum gives 60 to 180 degrees, blue maximum 180 to 300, red maximum the
				// rest, wrapping negative hues by 360.
				result.h = (b - r) / num3 * 60f + 120f;
			}
			else if (b == num)
			{
				result.h = (r - g) / num3 * 60f + 240f;
			}
			else if (b > g)
			{
				result.h = (g - b) / num3 * 60f + 360f;
			}
			else
			{
				result.h = (g - b) / num3 * 60f;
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
		// Degrees become a 0..1 fraction by multiplying with 1/360, e.g. 120 degrees becomes
		// 0.333.
		result.h *= 0.002777778f;
		result.s = num3 / num * 1f;
		result.b = num;
		return result;
	}

	public static Color ToColor(HSBColor hsbColor)
	{
		float num = hsbColor.b;
		float num2 = hsbColor.b;
		float num3 = hsbColor.b;
		if (hsbColor.s != 0f)
		{
			float b = hsbColor.b;
			// The chroma is brightness times saturation; the smallest channel is brightness minus
			// that, e.g. b 0.8, s 0.5 gives 0.4 and 0.4.
			float num4 = hsbColor.b * hsbColor.s;
			float num5 = hsbColor.b - num4;
			float num6 = hsbColor.h * 360f;
			if (num6 < 60f)
			{
				num = b;
				num2 = num6 * num4 / 60f + num5;
				num3 = num5;
			}
			else if (num6 < 120f)
			{
				num = -(num6 - 120f) * num4 / 60f + num5;
				num2 = b;
				num3 = num5;
			}
			else if (num6 < 180f)
			{
				num = num5;
				num2 = b;
				num3 = (num6 - 120f) * num4 / 60f + num5;
			}
			else if (num6 < 240f)
			{
				num = num5;
				num2 = -(num6 - 240f) * num4 / 60f + num5;
				num3 = b;
			}
			else if (num6 < 300f)
			{
				num = (num6 - 240f) * num4 / 60f + num5;
				num2 = num5;
				num3 = b;
			}
			else if (num6 <= 360f)
			{
				num = b;
				num2 = num5;
				num3 = -(num6 - 360f) * num4 / 60f + num5;
			}
			else
			{
				// A hue above one full turn yields black.
				num = 0f;
				num2 = 0f;
				num3 = 0f;
			}
		}
		return new Color(Mathf.Clamp01(num), Mathf.Clamp01(num2), Mathf.Clamp01(num3), hsbColor.a);
	}

	public Color ToColor()
	{
		return HSBColor.ToColor(this);
	}

	public override string ToString()
	{
		return string.Concat(new object[]
		{
			"H:",
			this.h,
			" S:",
			this.s,
			" B:",
			this.b
		});
	}

	public static HSBColor Lerp(HSBColor a, HSBColor b, float t)
	{
		float h;
		float s;
		// A black or grey end has no meaningful hue, so the other end's hue is taken instead of
		// turning through unrelated colours.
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
				// LerpAngle turns the shorter way round, and the result is brought back into
				// 0..360 before scaling to 0..1.
				float num = Mathf.LerpAngle(a.h * 360f, b.h * 360f, t);
				while (num < 0f)
				{
					num += 360f;
				}
				while (num > 360f)
				{
					num -= 360f;
				}
				h = num / 360f;
			}
			s = Mathf.Lerp(a.s, b.s, t);
		}
		return new HSBColor(h, s, Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
	}
}
