/*
 * Captures the fluid view into an image. Update keeps the attached Button enabled only while
 * CanScreenshot holds; CaptureScreenshot renders the fluid into a cached ARGB32 render texture,
 * copies it into a cached Texture2D and saves it as a PNG on disk or through NativeToolkit, whose
 * OnImageSaved event then shows the saved indicator. Both buffers follow the fluid's screen bounds
 * and are rebuilt when those change.
 */
using System;
using UnityEngine;

public class ScreenshotService : MonoBehaviour
{
	private RenderTexture _screenshotRenderBuffer;
	private Texture2D _screenshotReadBuffer;

	private void Start()
	{
		// Paired with the removal in OnDestroy so the static event stops calling a destroyed
		// component.
		NativeToolkit.OnImageSaved += ScreenshotSaved;
	}

	private void OnDestroy()
	{
		NativeToolkit.OnImageSaved -= ScreenshotSaved;
	}

	private void Update()
	{
		this.gameObject.GetComponent<UnityEngine.UI.Button>().interactable = this.CanScreenshot;
	}

	private Vector2 FluidBounds
	{
		get
		{
			FluidBehavior fluidBehavior = FluidBehavior.FindInScene();
			return FluidSplatManipulator.GetScreenBounds(fluidBehavior.gameObject.GetComponent<RectTransform>()).size;
		}
	}

	private RenderTexture ScreenshotRenderBuffer
	{
		get
		{
			// Bounds are truncated, 1023.7 becoming 1023; on a size change the old buffer is
			// released through the factory before a new one is made.
			int width = (int)this.FluidBounds.x;
			int height = (int)this.FluidBounds.y;
			if (this._screenshotRenderBuffer == null || this._screenshotRenderBuffer.width != width || this._screenshotRenderBuffer.height != height)
			{
				if (this._screenshotRenderBuffer != null)
				{
					RenderTextureFactory.Release(this._screenshotRenderBuffer);
				}
				this._screenshotRenderBuffer = RenderTextureFactory.CreateRenderTexture(width, height, RenderTextureFormat.ARGB32);
			}
			return this._screenshotRenderBuffer;
		}
	}

	private Texture2D ScreenshotReadBuffer
	{
		get
		{
			int width = (int)this.FluidBounds.x;
			int height = (int)this.FluidBounds.y;
			if (this._screenshotReadBuffer == null || this._screenshotReadBuffer.width != width || this._screenshotReadBuffer.height != height)
			{
				if (this._screenshotReadBuffer != null)
				{
					UnityEngine.Object.Destroy(this._screenshotReadBuffer);
				}
				this._screenshotReadBuffer = new Texture2D(width, height, TextureFormat.ARGB32, false);
			}
			return this._screenshotReadBuffer;
		}
	}

	private bool CanScreenshot
	{
		get
		{
			// Blocked only while a pro-only fluid or colour is selected without the pro version.
			return !GlobalFlags.ProVersionSelected || FlowPlayStore.HasProVersion;
		}
	}

	public void CaptureScreenshot()
	{
		if (!this.CanScreenshot)
		{
			return;
		}
		ShaderFunctions.ClearTexture(this.ScreenshotRenderBuffer, new Vector4(0f, 0f, 0f, 0f));
		FluidBehavior.FindInScene().Graphics.RenderToTexture(this.ScreenshotRenderBuffer);
		// ReadPixels reads from the active render texture, which is restored afterwards.
		RenderTexture active = RenderTexture.active;
		RenderTexture.active = this.ScreenshotRenderBuffer;
		this.ScreenshotReadBuffer.ReadPixels(new Rect(0f, 0f, this.ScreenshotRenderBuffer.width, this.ScreenshotRenderBuffer.height), 0, 0);
		RenderTexture.active = active;
		// The current tick count gives each capture a distinct name.
		string fileName = DateTime.Now.Ticks + string.Empty;
		if (GlobalFlags.EmulateScreenshot)
		{
			ImageManipulation.SaveTexture(this._screenshotReadBuffer, fileName);
		}
		else
		{
			NativeToolkit.SaveImage(this._screenshotReadBuffer, fileName, "png");
		}
	}

	private void ScreenshotSaved(string path)
	{
		ScreenshotSavedIndicatorService.ShowAndFadeOut();
		Debug.Log("Screenshot saved: " + path);
	}
}
