/*
 * Turns a drag into a linear velocity splat on the fluid's physics, using the movement delta
 * scaled by 800 and the splat value as the velocity.
 */
using UnityEngine;

public class DirectionalVelocityManipulator : FluidSplatManipulator
{
    public DirectionalVelocityManipulator()
    {
    }

    protected override void UpdateSplat(FluidBehavior fluid, float splatRadiusInFluidCoords, float splatValue, Vector2 positionInFluidCoords, Vector2 deltaPositionInFluidCoords)
    {
        if (splatValue == 0 || deltaPositionInFluidCoords.magnitude == 0) {
            return;
        }

        // Example: splat value 0.02 and delta (0.01, 0) give velocity (0.16, 0).
        Vector2 velocityA = 800 * splatValue * deltaPositionInFluidCoords;
        Vector2 positionA = positionInFluidCoords;
        Vector2 positionB = positionInFluidCoords + deltaPositionInFluidCoords;

        fluid.Physics.AddLinearVelocitySplat(splatRadiusInFluidCoords, velocityA, positionA, positionB);
    }
}
