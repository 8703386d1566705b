using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A gradient swatch: draws a round preview of its gradient and, when chosen, applies the gradient
/// to the fluid and recolours every fluid-type button.
/// </summary>
public class SetFluidGradient : MonoBehaviour
{
	private const int ImageTexSize = 128;

	public Gradient Gradient;

	public bool SetGradientOnStart;

	public bool RequiresProVersion;

	private Image _proVersionIcon;

	private void Update()
	{
		this._proVersionIcon.enabled = (!FlowPlayStore.HasProVersion && this.RequiresProVersion);
	}

	private void Start()
	{
		// Needs a child Image named "ProVersionIcon"; First throws if it is absent.
		this._proVersionIcon = base.gameObject.GetComponentsInChildren<Image>().First((Image image) => image.name == "ProVersionIcon");
		// 128 x 128 pixels, filled row by row.
		Color[] array = new Color[16384];
		for (int i = 0; i < array.Length; i++)
		{
			int num = i % 128;
			int num2 = i / 128;
			// Distance from the centre (64, 64) decides the shape: solid disc up to radius 58, a
			// soft rim up to 64, transparent outside.
			int a = Mathf.Abs(64 - num);
			int a2 = Mathf.Abs(64 - num2);
			float num3 = Mathf.Sqrt((float)(a * a + a2 * a2));
			if (num3 < 58f)
			{
				// The gradient runs bottom to top, one colour per row.
				float t = (float)num2 / 128f;
				Color color = this.Gradient.Evaluate(t);
				array[i] = color;
			}
			else if (num3 < 64f)
			{
				float num4 = (float)num2 / 128f;
				// The rim samples slightly ahead and is clamped away from the ends; alpha is kept
				// at least 0.2, so a fully transparent gradient colour still shows a faint ring.
				num4 += 0.015f;
				num4 = Mathf.Clamp(num4, 0.01f, 0.99f);
				Color color2 = this.Gradient.Evaluate(num4);
				float a3 = 0.2f + color2.a * 0.8f;
				array[i] = new Color(color2.r, color2.g, color2.b, a3);
			}
			else
			{
				array[i] = new Color(0f, 0f, 0f, 0f);
			}
		}
		Image image2 = base.gameObject.GetComponent<Image>();
		SetFluidGradient.SetSprite(image2, array, 128, 128);
		if (this.SetGradientOnStart)
		{
			this.SetGradient();
		}
	}

	private static void SetSprite(Image image, Color[] colors, int width, int height)
	{
		Texture2D texture2D;
		// Reuses the existing texture when it already has the right size, avoiding a new texture
		// and sprite each call.
		if (image.sprite == null || image.sprite.texture == null || image.sprite.texture.width != width || image.sprite.texture.height != height)
		{
			texture2D = new Texture2D(width, height);
			Sprite sprite = Sprite.Create(texture2D, new Rect(0f, 0f, (float)texture2D.width, (float)texture2D.height), new Vector2(0.5f, 0.5f));
			image.sprite = sprite;
		}
		else
		{
			texture2D = image.sprite.texture;
		}
		texture2D.filterMode = FilterMode.Trilinear;
		texture2D.SetPixels(colors);
		texture2D.Apply();
	}

	public void SetGradient()
	{
		FluidBehavior.FindInScene().FluidGradient = this.Gradient;
		this.UpateAllFluidTypeButtonColors();
		this.UpdateAllFluidTypeButtonCheckedImage();
		// Picking a locked colour records the choice and shows the upgrade panel; the panel is
		// hidden again only when no locked fluid is selected either.
		if (!FlowPlayStore.HasProVersion && this.RequiresProVersion)
		{
			GlobalFlags.ProVersionColorSelected = true;
			ProVersionService.FindInScene().Show();
		}
		else
		{
			GlobalFlags.ProVersionColorSelected = false;
			if (!GlobalFlags.ProVersionFluidSelected)
			{
				ProVersionService.FindInScene().Hide();
			}
		}
	}

	private void UpateAllFluidTypeButtonColors()
	{
		Color color = ImageManipulation.Average(this.Gradient, 0.55f, 0.85f);
		// Button tints are derived from the gradient average over 0.55 to 0.85, e.g. an average of
		// 0.5 gives (0.5+3.5)*0.04 = 0.16 normal, 0.24 highlighted, 0.12 pressed.
		Color color2 = SetFluidGradient.FullAlpha((color + new Color(3.5f, 3.5f, 3.5f, 3.5f)) * 0.04f);
		Color color3 = SetFluidGradient.FullAlpha(color2 * 1.5f);
		Color color4 = SetFluidGradient.FullAlpha(color2 * 0.75f);
		Color color5 = SetFluidGradient.FullAlpha((color + new Color(3.5f, 3.5f, 3.5f, 3.5f)) * 0.13f);
		GameObject[] array = GameObject.FindGameObjectsWithTag("FluidTypeButton");
		foreach (GameObject gameObject in array)
		{
			Toggle component = gameObject.GetComponent<Toggle>();
			component.colors = new ColorBlock
			{
				fadeDuration = 0.1f,
				colorMultiplier = 1f,
				normalColor = color2,
				highlightedColor = color3,
				pressedColor = color4
			};
			// FirstOrDefault returns null without an "Unchecked" child, and the next line would
			// then throw.
			Image image2 = gameObject.GetComponentsInChildren<Image>().FirstOrDefault((Image image) => image.gameObject.name == "Unchecked");
			image2.color = color5;
		}
	}

	private static Color FullAlpha(Color color)
	{
		return new Color(color.r, color.g, color.b, 1f);
	}

	private void UpdateAllFluidTypeButtonCheckedImage()
	{
		GameObject[] array = GameObject.FindGameObjectsWithTag("FluidTypeButton");
		Color[] array2 = new Color[16384];
		for (int i = 0; i < array2.Length; i++)
		{
			int num = i / 128;
			float t = (float)num / 128f;
			Color color = this.Gradient.Evaluate(t);
			// Brightened and lifted by 0.3 so dark gradients still show on the checked image;
			// alpha is pushed to at least 1.
			array2[i] = color * 1.2f + new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		GameObject[] array3 = array;
		for (int j = 0; j < array3.Length; j++)
		{
			GameObject gameObject = array3[j];
			Toggle component = gameObject.GetComponent<Toggle>();
			Image image = component.graphic as Image;
			SetFluidGradient.SetSprite(image, array2, 128, 128);
			if (GlobalFlags.SaveFluidTypeIcons)
			{
				Image image2 = component.GetComponentsInChildren<Image>().First((Image c) => c.gameObject.name == "Masked");
				// The masked overlay is tinted with the normal colour set just before in
				// UpateAllFluidTypeButtonColors, so that call must come first.
				SetFluidGradient.SaveFluidTypeIcon(image.sprite.texture, image2.sprite.texture, component.colors.normalColor);
			}
		}
	}

	private static void SaveFluidTypeIcon(Texture2D background, Texture2D checkedTexture, Color checkedColor)
	{
		Texture2D texture = ImageManipulation.MergeTextures(checkedTexture, background, 10, checkedColor, 256, 256);
		ImageManipulation.SaveTexture(texture, "FluidTypeIcon" + UnityEngine.Random.value);
		UnityEngine.Object.Destroy(texture);
	}
}
