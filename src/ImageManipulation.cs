/*
 * Static texture helpers: reading pixels back from the GPU, blending two textures, averaging a
 * gradient and writing PNGs to a local folder. Pixel reads go through a temporary float render
 * texture, so both MergeTextures inputs come back as width×height arrays.
 */
using System.IO;
using UnityEngine;

public class ImageManipulation : MonoBehaviour
{
	public const string TextureOutputDirectory = "GeneratedImages/";

	public static Texture2D MergeTextures(Texture2D read, Texture2D write, int padding, Color readColorModifier, int width, int height)
	{
		Texture2D merged = new Texture2D(width, height);
		Color[] readPixels = ImageManipulation.SafeGetPixels(read, width, height);
		Color[] writePixels = ImageManipulation.SafeGetPixels(write, width, height);
		for (int i = 0; i < writePixels.Length; i++)
		{
			// Pixels are row-major: index i is column i % width, row i / width.
			int x = i % width;
			int y = i / width;
			Color readColor = readPixels[i] * readColorModifier;
			Color writeColor = writePixels[i];
			// Only pixels strictly inside the border blend; padding 10 at width 256 means columns
			// 11–245. Read alpha 1 gives the tinted read colour, alpha 0 the write colour.
			if (x > padding && y > padding && x < width - padding && y < height - padding)
			{
				writeColor = Color.Lerp(readColor, writeColor, 1f - readColor.a);
			}
			writePixels[i] = writeColor;
		}
		merged.SetPixels(writePixels);
		merged.Apply();
		return merged;
	}

	public static void SaveTexture(Texture2D texture, string imageName)
	{
		byte[] bytes = texture.EncodeToPNG();
		if (!Directory.Exists(ImageManipulation.TextureOutputDirectory))
		{
			Directory.CreateDirectory(ImageManipulation.TextureOutputDirectory);
		}
		// Relative path; a same-named file is overwritten.
		string path = ImageManipulation.TextureOutputDirectory + imageName + ".png";
		File.WriteAllBytes(path, bytes);
		Debug.Log("Screenshot saved: " + path);
	}

	public static Color Average(Gradient gradient, float start, float end)
	{
		Vector4 sum = default(Vector4);
		// Samples at start + i/256·(end−start), so end is never evaluated: 0.55–0.85 covers 0.55
		// to about 0.849.
		for (int i = 0; i < 256; i++)
		{
			sum += gradient.Evaluate(i / 256f * (end - start) + start);
		}
		sum /= 256f;
		return sum;
	}

	public static Color[] SafeGetPixels(Texture texture, int width, int height)
	{
		RenderTexture renderTexture = RenderTextureFactory.CreateRenderTexture(width, height, RenderTextureFormat.ARGBFloat);
		ShaderFunctions.RenderToTexture(texture, renderTexture);
		Color[] pixels = ImageManipulation.GetPixels(renderTexture);
		RenderTextureFactory.Release(renderTexture);
		return pixels;
	}

	public static Color[] GetPixels(RenderTexture texture)
	{
		Texture2D readBack = new Texture2D(texture.width, texture.height, TextureFormat.RGBAFloat, false);
		// ReadPixels copies from RenderTexture.active, so the target is made active and the
		// previous one restored.
		RenderTexture active = RenderTexture.active;
		RenderTexture.active = texture;
		readBack.ReadPixels(new Rect(0f, 0f, texture.width, texture.height), 0, 0);
		RenderTexture.active = active;
		Color[] pixels = readBack.GetPixels();
		Object.Destroy(readBack);
		return pixels;
	}
}
