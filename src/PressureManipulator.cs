/*
 * Turns each pointer splat into a pressure splat, adding splatValue to the physics pressure
 * texture at the pointer.
 */
using UnityEngine;

public class PressureManipulator : FluidSplatManipulator
{
    public PressureManipulator()
    {
    }

    protected override void UpdateSplat(FluidBehavior fluid, float splatRadiusInFluidCoords, float splatValue, Vector2 positionInFluidCoords, Vector2 deltaPositionInFluidCoords)
    {
        fluid.Physics.AddPressureSplat(splatRadiusInFluidCoords, splatValue, positionInFluidCoords);
    }
}
