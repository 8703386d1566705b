/*
 * Turns each pointer splat into a rotational velocity splat, with splatValue as the rotation
 * strength; the movement delta is not used.
 */
using UnityEngine;

public class RotationalVelocityManipulator : FluidSplatManipulator
{
    public RotationalVelocityManipulator()
    {
    }

    protected override void UpdateSplat(FluidBehavior fluid, float splatRadiusInFluidCoords, float splatValue, Vector2 positionInFluidCoords, Vector2 deltaPositionInFluidCoords)
    {
        fluid.Physics.AddRotationalVelocitySplat(splatRadiusInFluidCoords, splatValue, positionInFluidCoords);
    }
}
