/*
 * Creates render textures with fixed settings, cleared to transparent, and keeps a running memory
 * estimate: added on create, subtracted on Release, logged when ShowRenderTextureMemoryUsage is
 * set. Each created texture should pass through Release once for the tally to balance.
 */
using UnityEngine;

public class RenderTextureFactory
{
	private static float _debugMemoryKB;

	public static RenderTexture CreateRenderTexture(int width, int height, RenderTextureFormat format)
	{
		RenderTexture renderTexture = new RenderTexture(width, height, 0, format, RenderTextureReadWrite.Default);
		renderTexture.generateMips = false;
		renderTexture.filterMode = FilterMode.Trilinear;
		renderTexture.wrapMode = TextureWrapMode.Clamp;
		renderTexture.enableRandomWrite = true;
		renderTexture.Create();
		ShaderFunctions.ClearTexture(renderTexture, new Vector4(0f, 0f, 0f, 0f));
		RenderTextureFactory._debugMemoryKB += RenderTextureFactory.ApproxMemKB(renderTexture);
		if (GlobalFlags.ShowRenderTextureMemoryUsage)
		{
			Debug.Log("Render texture mem: " + RenderTextureFactory._debugMemoryKB + "KB");
		}
		return renderTexture;
	}

	public static void Release(RenderTexture texture)
	{
		if (texture != null)
		{
			RenderTextureFactory._debugMemoryKB -= RenderTextureFactory.ApproxMemKB(texture);
			texture.Release();
		}
	}

	private static float ApproxMemKB(RenderTexture texture)
	{
		float bytesPerPixel = 8f;
		if (texture.format == RenderTextureFormat.ARGB32)
		{
			bytesPerPixel = 4f;
		}
		// 256×256 at 8 bytes per pixel counts as 512 KB; ARGB32 counts 4 bytes, 256 KB.
		return (float)texture.width * texture.height * bytesPerPixel / 1024f;
	}
}
