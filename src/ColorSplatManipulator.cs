/*
 * Turns each pointer splat from the base manipulator into a colour splat on the fluid's colour
 * texture, and does not use the movement delta.
 */
using UnityEngine;

public class ColorSplatManipulator : FluidSplatManipulator
{
    public ColorSplatManipulator()
    {
    }

    protected override void UpdateSplat(FluidBehavior fluid, float splatRadiusInFluidCoords, float splatValue, Vector2 positionInFluidCoords, Vector2 deltaPositionInFluidCoords)
    {
        fluid.Graphics.AddColorSplat(positionInFluidCoords, splatRadiusInFluidCoords, splatValue);
    }
}
