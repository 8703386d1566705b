/*
 * Swatch for one fluid colour gradient. Start paints a round preview into the object's Image;
 * SetGradient, optionally run at Start, hands the gradient to the scene's FluidBehavior, restyles
 * every object tagged FluidTypeButton from it and updates the pro-version selection. Update shows
 * the child ProVersionIcon only for pro-only gradients while the pro version is missing.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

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
		// A child Image named ProVersionIcon must exist; First throws otherwise.
		this._proVersionIcon = base.gameObject.GetComponentsInChildren<Image>().First((Image image) => image.name == "ProVersionIcon");
		Color[] pixels = new Color[ImageTexSize * ImageTexSize];
		for (int i = 0; i < pixels.Length; i++)
		{
			int x = i % ImageTexSize;
			int y = i / ImageTexSize;
			// Disc centred at (64, 64): inside radius 58 the colour is the gradient at row/128, so
			// (64, 10) gets t ≈ 0.078.
			int dx = Mathf.Abs(64 - x);
			int dy = Mathf.Abs(64 - y);
			float distance = Mathf.Sqrt(dx * dx + dy * dy);
			if (distance < 58f)
			{
				float t = (float)y / ImageTexSize;
				Color color = this.Gradient.Evaluate(t);
				pixels[i] = color;
			}
			else if (distance < 64f)
			{
				// The 6-pixel rim samples 0.015 further along, clamped to 0.01–0.99, with alpha at
				// least 0.2: (64, 4) lies 60 away and uses t ≈ 0.046.
				float rimT = (float)y / ImageTexSize;
				rimT += 0.015f;
				rimT = Mathf.Clamp(rimT, 0.01f, 0.99f);
				Color rimColor = this.Gradient.Evaluate(rimT);
				float alpha = 0.2f + rimColor.a * 0.8f;
				pixels[i] = new Color(rimColor.r, rimColor.g, rimColor.b, alpha);
			}
			else
			{
				pixels[i] = new Color(0f, 0f, 0f, 0f);
			}
		}
		Image swatch = base.gameObject.GetComponent<Image>();
		SetFluidGradient.SetSprite(swatch, pixels, ImageTexSize, ImageTexSize);
		if (this.SetGradientOnStart)
		{
			this.SetGradient();
		}
	}

	private static void SetSprite(Image image, Color[] colors, int width, int height)
	{
		Texture2D texture;
		// Reuses the sprite's texture when it already has the requested size, otherwise replaces
		// it with a new texture and centre-pivoted sprite; Apply uploads the pixels either way.
		if (image.sprite == null || image.sprite.texture == null || image.sprite.texture.width != width || image.sprite.texture.height != height)
		{
			texture = new Texture2D(width, height);
			Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			image.sprite = sprite;
		}
		else
		{
			texture = image.sprite.texture;
		}
		texture.filterMode = FilterMode.Trilinear;
		texture.SetPixels(colors);
		texture.Apply();
	}

	public void SetGradient()
	{
		FluidBehavior.FindInScene().FluidGradient = this.Gradient;
		this.UpdateAllFluidTypeButtonColors();
		this.UpdateAllFluidTypeButtonCheckedImage();
		// Choosing a free gradient clears the colour flag but hides the dialog only if no pro-only
		// fluid is still selected.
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

	private void UpdateAllFluidTypeButtonColors()
	{
		// Tints come from the gradient average over 0.55–0.85 plus 3.5, scaled down: a black
		// average gives normal 0.14 and unchecked 0.455, a white one 0.18 and 0.585. Highlighted
		// is 1.5× and pressed 0.75× normal; every alpha is forced to 1.
		Color average = ImageManipulation.Average(this.Gradient, 0.55f, 0.85f);
		Color normalColor = SetFluidGradient.FullAlpha((average + new Color(3.5f, 3.5f, 3.5f, 3.5f)) * 0.04f);
		Color highlightedColor = SetFluidGradient.FullAlpha(normalColor * 1.5f);
		Color pressedColor = SetFluidGradient.FullAlpha(normalColor * 0.75f);
		Color uncheckedColor = SetFluidGradient.FullAlpha((average + new Color(3.5f, 3.5f, 3.5f, 3.5f)) * 0.13f);
		GameObject[] fluidTypeButtons = GameObject.FindGameObjectsWithTag("FluidTypeButton");
		foreach (GameObject button in fluidTypeButtons)
		{
			Toggle toggle = button.GetComponent<Toggle>();
			// Fields not set here, such as disabledColor, keep their default zero values.
			toggle.colors = new ColorBlock
			{
				fadeDuration = 0.1f,
				colorMultiplier = 1f,
				normalColor = normalColor,
				highlightedColor = highlightedColor,
				pressedColor = pressedColor
			};
			Image uncheckedImage = button.GetComponentsInChildren<Image>().FirstOrDefault((Image image) => image.gameObject.name == "Unchecked");
			uncheckedImage.color = uncheckedColor;
		}
	}

	private static Color FullAlpha(Color color)
	{
		return new Color(color.r, color.g, color.b, 1f);
	}

	private void UpdateAllFluidTypeButtonCheckedImage()
	{
		GameObject[] fluidTypeButtons = GameObject.FindGameObjectsWithTag("FluidTypeButton");
		Color[] pixels = new Color[ImageTexSize * ImageTexSize];
		for (int i = 0; i < pixels.Length; i++)
		{
			int y = i / ImageTexSize;
			float t = (float)y / ImageTexSize;
			Color color = this.Gradient.Evaluate(t);
			// Each row gets its gradient colour scaled by 1.2 plus 0.3 grey, brightening it; one
			// array serves every button.
			pixels[i] = color * 1.2f + new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		foreach (GameObject button in fluidTypeButtons)
		{
			Toggle toggle = button.GetComponent<Toggle>();
			Image checkedImage = toggle.graphic as Image;
			SetFluidGradient.SetSprite(checkedImage, pixels, ImageTexSize, ImageTexSize);
			if (GlobalFlags.SaveFluidTypeIcons)
			{
				Image maskedImage = toggle.GetComponentsInChildren<Image>().First((Image c) => c.gameObject.name == "Masked");
				// The masked overlay is tinted with the normal colour set just before in
				// UpdateAllFluidTypeButtonColors, so that call must come first.
				SetFluidGradient.SaveFluidTypeIcon(checkedImage.sprite.texture, maskedImage.sprite.texture, toggle.colors.normalColor);
			}
		}
	}

	private static void SaveFluidTypeIcon(Texture2D background, Texture2D checkedTexture, Color checkedColor)
	{
		// Blends the tinted second texture over the first at 256×256 inside a 10-pixel border; the
		// random suffix keeps file names apart, and the merged copy is destroyed after saving.
		Texture2D texture = ImageManipulation.MergeTextures(checkedTexture, background, 10, checkedColor, 256, 256);
		ImageManipulation.SaveTexture(texture, "FluidTypeIcon" + UnityEngine.Random.value);
		UnityEngine.Object.Destroy(texture);
	}
}
