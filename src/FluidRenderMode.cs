/// <summary>
/// How the fluid is drawn.
/// </summary>
public enum FluidRenderMode
{
    FluidHeight,
    Fluid,
    MetalSurface,
    MetalFluid,
    RGBAFluid
}
