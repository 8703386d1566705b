/*
 * Turns each pointer splat into a particle splat on the fluid's height texture, and does not use
 * the movement delta.
 */
using UnityEngine;

public class ParticlesManipulator : FluidSplatManipulator
{
    public ParticlesManipulator()
    {
    }

    protected override void UpdateSplat(FluidBehavior fluid, float splatRadiusInFluidCoords, float splatValue, Vector2 positionInFluidCoords, Vector2 deltaPositionInFluidCoords)
    {
        fluid.Graphics.AddFluidSplat(positionInFluidCoords, splatRadiusInFluidCoords, splatValue);
    }
}
