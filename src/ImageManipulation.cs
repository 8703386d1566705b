using System.IO;
using UnityEngine;

public class ImageManipulation : MonoBehaviour
{
	public const string TextureOutputDirectory = "GeneratedImages/";

	public static Texture2D MergeTextures(Texture2D read, Texture2D write, int padding, Color readColorModifier, int width, int height)
	{
		Texture2D texture2D = new Texture2D(width, height);
		Color[] array = ImageManipulation.SafeGetPixels(read, width, height);
		Color[] array2 = ImageManipulation.SafeGetPixels(write, width, height);
		for (int i = 0; i < array2.Length; i++)
		{
			int num = i % width;
			int num2 = i / width;
			// Read pixels are tinted and laid over the write texture by their alpha, only inside
			// the padding border; outside it the write pixels are kept.
			Color a = array[i] * readColorModifier;
			Color b = array2[i];
			if (num > padding && num2 > padding && num < width - padding && num2 < height - padding)
			{
				b = Color.Lerp(a, b, 1f - a.a);
			}
			array2[i] = b;
		}
		texture2D.SetPixels(array2);
		texture2D.Apply();
		return texture2D;
	}

	public static void SaveTexture(Texture2D texture, string imageName)
	{
		// Files go under a relative folder created when missing, so the location depends on the
		// working directory.
		byte[] bytes = texture.EncodeToPNG();
		if (!Directory.Exists(ImageManipulation.TextureOutputDirectory))
		{
			Directory.CreateDirectory(ImageManipulation.TextureOutputDirectory);
		}
		string text = ImageManipulation.TextureOutputDirectory + imageName + ".png";
		File.WriteAllBytes(text, bytes);
		Debug.Log("Screenshot saved: " + text);
	}

	public static Color Average(Gradient gradient, float start, float end)
	{
		Vector4 vector = default(Vector4);
		// Averages 256 evenly spaced samples from start up to, but not including, end.
		for (int i = 0; i < 256; i++)
		{
			vector += gradient.Evaluate((float)i / 256f * (end - start) + start);
		}
		vector /= 256f;
		return vector;
	}

	public static Color[] SafeGetPixels(Texture texture, int width, int height)
	{
		// Rendering into a float render texture first lets pixels be read from textures that are
		// not marked readable, scaled to the requested size.
		RenderTexture renderTexture = RenderTextureFactory.CreateRenderTexture(width, height, RenderTextureFormat.ARGBFloat);
		ShaderFunctions.RenderToTexture(texture, renderTexture);
		Color[] pixels = ImageManipulation.GetPixels(renderTexture);
		RenderTextureFactory.Release(renderTexture);
		return pixels;
	}

	public static Color[] GetPixels(RenderTexture texture)
	{
		Texture2D texture2D = new Texture2D(texture.width, texture.height, TextureFormat.RGBAFloat, false);
		// ReadPixels reads from the active target, so it is set for the read and then restored.
		RenderTexture active = RenderTexture.active;
		RenderTexture.active = texture;
		texture2D.ReadPixels(new Rect(0f, 0f, (float)texture.width, (float)texture.height), 0, 0);
		RenderTexture.active = active;
		Color[] pixels = texture2D.GetPixels();
		Object.Destroy(texture2D);
		return pixels;
	}
}
