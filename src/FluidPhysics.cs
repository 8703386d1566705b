/*
 * Runs the velocity and pressure simulation on render textures. SetSize creates the five textures,
 * or resizes them. Update then runs in this order: reset density to ambient plus weighted fluid,
 * advect velocity, diffuse for viscosity, compute divergence, solve pressure, enforce
 * incompressibility using pressure and density, and scale pressure by its dissipation factor. The
 * splat methods write into the velocity or pressure textures between updates, using the size ratio
 * stored by the last Update.
 */
using UnityEngine;

public class FluidPhysics
{
    /// <summary>
    /// Densities are divided by this before they are stored; for example, an ambient density of 1
    /// is stored as 0.01.
    /// </summary>
    private const float MaxDensity = 100;

    private BufferedRenderTexture _densityTexture;
    private BufferedRenderTexture _divergenceTexture;
    /// <summary>
    /// Velocity dissipation defaults to 1 and pressure dissipation to 0; both setters clamp to
    /// 0..1.
    /// </summary>
    private float _velocityDissipationFactor = 1;
    private float _pressureDissipationFactor;
    public float Viscosity;
    public float AmbientDensity = 1;
    private Vector2 _textureSizeRatio;

    public BufferedRenderTexture VelocityXTexture { get; private set; }
    public BufferedRenderTexture VelocityYTexture { get; private set; }
    public BufferedRenderTexture PressureTexture { get; private set; }

    public float VelocityDissipationFactor
    {
        set
        {
            _velocityDissipationFactor = Mathf.Clamp(value, 0f, 1f);
        }
        get
        {
            return _velocityDissipationFactor;
        }
    }

    public float PressureDissipationFactor
    {
        set
        {
            _pressureDissipationFactor = Mathf.Clamp(value, 0f, 1f);
        }
        get
        {
            return _pressureDissipationFactor;
        }
    }

    public void SetSize(int width, int height)
    {
        if (VelocityXTexture != null &&
            VelocityXTexture.Width == width &&
            VelocityXTexture.Height == height)
            return;

        // The first call creates the textures; later calls take the clones returned by
        // CloneWithSizeAndRelease, because the old textures are released.
        if (VelocityXTexture == null) {
            _densityTexture = BufferedRenderTexture.CreateRGBA32Encoded(width, height, 0, 1);
            // Velocity, divergence and pressure are signed, so they are encoded over -1 to 1,
            // while density is encoded over 0 to 1.
            VelocityXTexture = BufferedRenderTexture.CreateRGBA32Encoded(width, height, -1, 1);
            VelocityYTexture = BufferedRenderTexture.CreateRGBA32Encoded(width, height, -1, 1);
            _divergenceTexture = BufferedRenderTexture.CreateRGBA32Encoded(width, height, -1, 1);
            PressureTexture = BufferedRenderTexture.CreateRGBA32Encoded(width, height, -1, 1);
        } else {
            _densityTexture = _densityTexture.CloneWithSizeAndRelease(width, height);
            VelocityXTexture = VelocityXTexture.CloneWithSizeAndRelease(width, height);
            VelocityYTexture = VelocityYTexture.CloneWithSizeAndRelease(width, height);
            _divergenceTexture = _divergenceTexture.CloneWithSizeAndRelease(width, height);
            PressureTexture = PressureTexture.CloneWithSizeAndRelease(width, height);
        }
    }

    public void Update(float deltaTime, float speedFactor, int iterations, BufferedRenderTexture fluidTexture, float fluidDensity, Vector2 textureSizeRatio)
    {
        _textureSizeRatio = textureSizeRatio;
        
        // Boundaries are set up first each frame, before any step reads the velocity.
        BufferedRenderTexture.InitFluidBoundries(VelocityXTexture, VelocityYTexture);

        // Density restarts each frame at the ambient level; fluidDensity 50 adds the fluid texture
        // scaled by 0.5.
        _densityTexture.Clear(AmbientDensity / MaxDensity);
        if (fluidDensity != 0)
        {
            _densityTexture.AddTexture(fluidTexture, fluidDensity / MaxDensity);
        }

        BufferedRenderTexture.AdvectVelocity(VelocityXTexture, VelocityYTexture, VelocityDissipationFactor, deltaTime * speedFactor);

        // A viscosity of zero or less skips diffusion; otherwise diffusion runs the same number of
        // iterations as the pressure solve.
        if (Viscosity > 0) {
            for (var i = 0; i < iterations; i++) {
                // Viscosity 0.5 gives alpha 2 and rBeta 1/6; the values do not change per pass, so
                // they could be computed once.
                var alpha = 1f / Viscosity;
                var rBeta = 1f / (4f + alpha);
                BufferedRenderTexture.ApplyViscosity(VelocityXTexture, VelocityYTexture, alpha, rBeta);
            }
        }

        BufferedRenderTexture.CalcDivergence(VelocityXTexture, VelocityYTexture, _divergenceTexture);
        // The pressure left after the final scale is what the next frame's solve and
        // AddPressureSplat build on.
        BufferedRenderTexture.CalcIncompressiblePressure(PressureTexture, _divergenceTexture, iterations);
        BufferedRenderTexture.EnforceIncompressibility(VelocityXTexture, VelocityYTexture, PressureTexture, _densityTexture);
        PressureTexture.Scale(PressureDissipationFactor);
    }

    public void AddLinearVelocitySplat(float radius, Vector2 velocity, Vector2 positionA, Vector2 positionB)
    {
        BufferedRenderTexture.ApplyVelocitySplat(VelocityXTexture, VelocityYTexture, radius, velocity, positionB, SafeTextureSizeRatio());
    }

    public void AddRotationalVelocitySplat(float radius, float velocity, Vector2 position)
    {
        BufferedRenderTexture.AddRotationalSplat(VelocityXTexture, VelocityYTexture, radius, velocity, position, SafeTextureSizeRatio());
    }

    public void AddPressureSplat(float radius, float pressure, Vector2 position)
    {
        PressureTexture.AddParticleSplat(radius, pressure, position, SafeTextureSizeRatio());
    }

    private Vector2 SafeTextureSizeRatio()
    {
        // A zero ratio means Update hasn't run yet, so splats fall back to (1, 1).
        return _textureSizeRatio == Vector2.zero ? new Vector2(1,1) : _textureSizeRatio;
    }

    public void Clear()
    {
        // Only pressure and velocity are reset here; density is reset at the start of each Update.
        if (PressureTexture != null) {
            PressureTexture.Clear(0);
        }

        if (VelocityXTexture != null) {
            // Both velocity textures are created together, so one null check covers both.
            VelocityXTexture.Clear(0);
            VelocityYTexture.Clear(0);
        }
    }
}
