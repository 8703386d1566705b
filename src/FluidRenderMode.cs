/// <summary>
/// How the fluid is drawn. Fluid is not the default value, so the first preset chosen always
/// gives the image its material.
/// </summary>
public enum FluidRenderMode
{
    FluidHeight,
    Fluid,
    MetalSurface,
    MetalFluid,
    RGBAFluid
}
