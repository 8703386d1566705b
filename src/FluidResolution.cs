/// <summary>
/// Texture resolutions, each valued its size in pixels.
/// </summary>
public enum FluidResolution
{
    FR_128 = 128,
    FR_256 = 256,
    FR_512 = 512,
    FR_1024 = 1024
}
