/*
 * Renders the fluid's visible layer. It owns a height texture and an RGBA colour texture, updates
 * one of them each frame from the physics' velocity or pressure, and binds the matching shader
 * material onto a RawImage. SetSize must run before Update or the splat methods, because they use
 * the textures it creates. SetFluidRenderMode must run before Update so that a render target and
 * material exist. Fluid and MetalFluid advect the height texture, FluidHeight and MetalSurface
 * rebuild it from pressure, and RGBAFluid advects the colour texture. FluidGradient must be set
 * before any path that reads the colour ramp, AddColorSplat included.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FluidGraphics
{
    /// <summary>
    /// Sent to the metal shader as _FluidHeightFactor by both metal paths.
    /// </summary>
    private const float FluidHeightFactor = 250;

    private Material _fluidMaterial;
    private Material _metalFluidMaterial;
    private Material _renderTextureMaterial;
    private RawImage _renderTarget;
    /// <summary>
    /// Per-step dissipation passed to advection; the property setter clamps later values to 0..1.
    /// </summary>
    private float _dissipationFactor = 0.995f;
    public Vector3 LightDirection;
    /// <summary>
    /// Pressure range that the FluidHeight and MetalSurface modes normalize into the height
    /// texture.
    /// </summary>
    public float MinFluidSurfaceHeight = -1;
    public float MaxFluidSurfaceHeight = 1;

    private BufferedRenderTexture _fluidColorTexture;

    private FluidRenderMode _fluidRenderMode;
    private FluidColorRamp _colorRamp;
    /// <summary>
    /// Last ratio passed to Update; it stays zero until then, and SafeTextureSizeRatio maps zero to
    /// (1, 1).
    /// </summary>
    private Vector2 _textureSizeRatio;

    /// <summary>
    /// Stops advection only; the pressure-based modes still rebuild the height texture, and
    /// materials are still set every frame.
    /// </summary>
    public bool Pause { get; set; }
    public BufferedRenderTexture FluidHeightTexture { get; private set; }

    public void SetFluidRenderMode(FluidRenderMode renderMode, BufferedRenderTexture pressure, RawImage renderTargetImage)
    {
        // Materials must exist before one is assigned to the image below.
        LoadMaterialsIfNeeded();

        // A new image has no fluid material yet, so the first call assigns one whatever the mode.
        if (_fluidRenderMode == renderMode && _renderTarget == renderTargetImage)
            return;

        _renderTarget = renderTargetImage;
        _fluidRenderMode = renderMode;

        // Fluid and FluidHeight share the gradient shader, the two metal modes share the
        // normal-to-gradient shader, and RGBAFluid uses the plain render-texture shader.
        if (_fluidRenderMode == FluidRenderMode.Fluid) {
            renderTargetImage.material = _fluidMaterial;
        } else if (_fluidRenderMode == FluidRenderMode.FluidHeight) {
            renderTargetImage.material = _fluidMaterial;
        } else if (_fluidRenderMode == FluidRenderMode.MetalSurface) {
            renderTargetImage.material = _metalFluidMaterial;
        } else if (_fluidRenderMode == FluidRenderMode.MetalFluid) {
            renderTargetImage.material = _metalFluidMaterial;
        } else if (_fluidRenderMode == FluidRenderMode.RGBAFluid) {
            renderTargetImage.material = _renderTextureMaterial;
        } else {
            throw new ArgumentException("Unknown fluid render mode: " + _fluidRenderMode);
        }
    }

    public float DissipationFactor
    {
        set
        {
            // Example: 1.2 is stored as 1 and -0.1 as 0.
            _dissipationFactor = Mathf.Clamp(value, 0f, 1f);
        }
        get
        {
            return _dissipationFactor;
        }
    }

    public Gradient FluidGradient
    {
        set
        {
            // The ramp is created on the first set, and later sets only swap its gradient, so the
            // getter returns null until a gradient has been set.
            if (_colorRamp == null) {
                _colorRamp = new FluidColorRamp(value);
            } else {
                _colorRamp.ColorGradient = value;
            }
        }
        get
        {
            return _colorRamp != null ? _colorRamp.ColorGradient : null;
        }
    }

    public void SetSize(int width, int height)
    {
        // At the same size, the existing textures and their content are kept; any other size
        // releases both and creates new ones.
        if (FluidHeightTexture != null &&
            FluidHeightTexture.Width == width &&
            FluidHeightTexture.Height == height)
            return;

        if (FluidHeightTexture != null) {
            FluidHeightTexture.Release();
            // The colour texture is always created together with the height texture, so it exists
            // whenever the height texture does.
            _fluidColorTexture.Release();
        }

        // Height values are stored RGBA32-encoded over the range 0 to 1.
        FluidHeightTexture = BufferedRenderTexture.CreateRGBA32Encoded(width, height, 0, 1);
        _fluidColorTexture = new BufferedRenderTexture(width, height);
    }

    private void LoadMaterialsIfNeeded()
    {
        // Each material is created once and reused; Unity's null check also reports a destroyed
        // material as null, so a destroyed one is recreated.
        if (_fluidMaterial == null) {
            _fluidMaterial = new Material(Resources.Load<Shader>("Shaders/FluidRenderer"));
        }
        if (_metalFluidMaterial == null) {
            _metalFluidMaterial = new Material(Resources.Load<Shader>("Shaders/NormalToGradientRenderer"));
        }
        if (_renderTextureMaterial == null) {
            _renderTextureMaterial = new Material(Resources.Load<Shader>("Shaders/RenderTexture"));
        }
    }

    private void DebugScreenCapture()
    {
        // Only when the global flag is on, pressing Space writes a screenshot named by hour,
        // minute and second into GeneratedImages.
        if (GlobalFlags.SpaceBarCaptureScreen && Input.GetKeyDown(KeyCode.Space)) {
            var timeOfDay = DateTime.Now.ToString("hh-mm-ss");
            Application.CaptureScreenshot("GeneratedImages/Screenshot-" + timeOfDay + ".png");
        }
    }

    public void RenderToTexture(RenderTexture target)
    {
        // Draws the image's current texture through its current material into target, so the
        // output follows whatever mode was last set and rendered.
        ShaderFunctions.ApplyMaterial(_renderTarget.texture, target, _renderTarget.material);
    }

    public void Update(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY,
                       BufferedRenderTexture pressure, float deltaTime, float speedFactor,
                       Vector2 textureSizeRatio)
    {
        // Stored for the splat methods, which run between updates and read it through
        // SafeTextureSizeRatio.
        _textureSizeRatio = textureSizeRatio;

        DebugScreenCapture();
        LoadMaterialsIfNeeded();

        FluidHeightTexture.SetOnImage(_renderTarget);

        // Every branch except RGBAFluid shows the height texture; RGBAFluid rebinds the image to
        // the colour texture.
        if (_fluidRenderMode == FluidRenderMode.Fluid)
        {
            FluidHeightTexture.SetOnImage(_renderTarget);
            RenderFluid(velocityX, velocityY, deltaTime, speedFactor);
        }
        else if (_fluidRenderMode == FluidRenderMode.MetalSurface)
        {
            FluidHeightTexture.SetOnImage(_renderTarget);
            RenderMetalSurface(pressure);
        }
        else if (_fluidRenderMode == FluidRenderMode.FluidHeight)
        {
            FluidHeightTexture.SetOnImage(_renderTarget);
            RenderFluidHeight(pressure);
        }
        else if (_fluidRenderMode == FluidRenderMode.MetalFluid)
        {
            FluidHeightTexture.SetOnImage(_renderTarget);
            RenderMetalFluid(velocityX, velocityY, deltaTime, speedFactor);
        }
        else if (_fluidRenderMode == FluidRenderMode.RGBAFluid)
        {
            _fluidColorTexture.SetOnImage(_renderTarget);
            RenderRGBAFluid(velocityX, velocityY, deltaTime, speedFactor);
        }
        else
        {
            // Reached only for an enum value outside the five handled, such as a cast integer.
            throw new InvalidOperationException("Unknown fluid render mode: " + _fluidRenderMode);
        }
    }

    private void RenderFluid(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY, float deltaTime, float speedFactor)
    {
        if (!Pause) {
            // Height values are carried along the velocity field with time step deltaTime ×
            // speedFactor; for example, 0.02 s at speed 2 gives 0.04.
            BufferedRenderTexture.AdvectScalar(velocityX, velocityY, FluidHeightTexture, DissipationFactor, deltaTime * speedFactor);
        }

        // The ramp texture for this mode, the encoded range and the source texture are set on the
        // shared material every frame, so changes to the gradient show up at once.
        _fluidMaterial.SetTexture("_ColorRamp", _colorRamp.GetTexture(_fluidRenderMode));
        FluidHeightTexture.SetEncodedRangeOnMaterial(_fluidMaterial);
        FluidHeightTexture.SetOnMaterial(_fluidMaterial, "_MainTex");
    }

    private void RenderRGBAFluid(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY, float deltaTime, float speedFactor)
    {
        if (!Pause) {
            // Only the colour texture moves here; this mode sets no material parameters.
            BufferedRenderTexture.AdvectColor(velocityX, velocityY, _fluidColorTexture, DissipationFactor, deltaTime * speedFactor);
        }
    }

    private void RenderMetalSurface(BufferedRenderTexture pressure)
    {
        // Height is rebuilt from pressure every frame rather than advected, so Pause has no effect
        // here; the mapping uses the Min and Max surface heights.
        BufferedRenderTexture.Normalize(pressure, FluidHeightTexture, MinFluidSurfaceHeight, MaxFluidSurfaceHeight);

        FluidHeightTexture.SetOnMaterial(_metalFluidMaterial, "_MainTex");
        FluidHeightTexture.SetEncodedRangeOnMaterial(_metalFluidMaterial);
        _metalFluidMaterial.SetTexture("_ColorRamp", _colorRamp.GetTexture(_fluidRenderMode));
        // The light direction is normalized before upload, so only its direction matters; Unity
        // normalizes a zero vector to zero.
        _metalFluidMaterial.SetVector("_LightDirection", LightDirection.normalized);
        _metalFluidMaterial.SetFloat("_FluidHeightFactor", FluidHeightFactor);
    }

    /// <summary>
    /// Uses the same material setup as RenderMetalSurface, but the height comes from advection
    /// instead of pressure.
    /// </summary>
    private void RenderMetalFluid(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY, float deltaTime, float speedFactor)
    {
        if (!Pause) {
            BufferedRenderTexture.AdvectScalar(velocityX, velocityY, FluidHeightTexture, DissipationFactor, deltaTime * speedFactor);
        }

        FluidHeightTexture.SetOnMaterial(_metalFluidMaterial, "_MainTex");
        FluidHeightTexture.SetEncodedRangeOnMaterial(_metalFluidMaterial);
        _metalFluidMaterial.SetTexture("_ColorRamp", _colorRamp.GetTexture(_fluidRenderMode));
        _metalFluidMaterial.SetVector("_LightDirection", LightDirection.normalized);
        _metalFluidMaterial.SetFloat("_FluidHeightFactor", FluidHeightFactor);
    }

    private void RenderFluidHeight(BufferedRenderTexture pressure)
    {
        BufferedRenderTexture.Normalize(pressure, FluidHeightTexture, MinFluidSurfaceHeight, MaxFluidSurfaceHeight); // FluidHeightMin AND FluidHeightMax
        FluidHeightTexture.SetEncodedRangeOnMaterial(_fluidMaterial);
        FluidHeightTexture.SetOnMaterial(_fluidMaterial, "_MainTex");
        _fluidMaterial.SetTexture("_ColorRamp", _colorRamp.GetTexture(_fluidRenderMode));
    }

    private Vector2 SafeTextureSizeRatio()
    {
        // A zero ratio means Update hasn't run yet, so splats fall back to a square ratio of (1,
        // 1).
        return _textureSizeRatio == Vector2.zero ? new Vector2(1,1) : _textureSizeRatio;
    }

    public void AddFluidSplat(Vector2 position, float radius, float value)
    {
        // Position is in fluid coordinates, which run 0..1 across the fluid rect when they come
        // from FluidSplatManipulator.
        FluidHeightTexture.AddParticleSplat(radius, value, position, SafeTextureSizeRatio());
    }

    public void AddColorSplat(Vector2 position, float radius, float value)
    {
        // Colour is sampled from the current mode's ramp texture, so a gradient must be set first
        // or _colorRamp is null.
        _fluidColorTexture.AddColorSplat(_colorRamp.GetTexture(_fluidRenderMode), radius, value, position, SafeTextureSizeRatio());
    }

    public void Clear()
    {
        // The null checks allow Clear before SetSize; colour is reset to transparent black and
        // height to zero.
        if (_fluidColorTexture != null) {
            _fluidColorTexture.Clear(new Vector4(0, 0, 0, 0));
        }

        if (FluidHeightTexture != null) {
            FluidHeightTexture.Clear(0);
        }
    }
}
