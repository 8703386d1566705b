/*
 * Drives the fluid each frame. It sets the physics and graphics texture sizes, pushes the render
 * mode, gradient and light direction into FluidGraphics, steps FluidPhysics with a fixed time
 * step, then feeds the physics velocity and pressure textures into the graphics update. Physics
 * reads the graphics height texture, so the two objects exchange textures in both directions every
 * frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FluidBehavior : MonoBehaviour
{
    /// <summary>
    /// Physics and graphics always step by this fixed amount, whatever the real time between
    /// frames.
    /// </summary>
    public const float DeltaTime = 0.015f;
    public const float MinUpdateTime = 0.01f;
    
    public FluidResolution PhysicsResolution = FluidResolution.FR_512;
    public FluidResolution GraphicsResolution = FluidResolution.FR_1024;

    public RawImage RenderTarget;
    public float SpeedFactor = 2.0f;
    public Gradient FluidGradient;
    public float FluidDensity;
    public int PhysicsIterations = 30;

	public float CentralEmitterStrength;
	public float CentralEmitterRadius = 0.2f;
    public LightDirectionService LightDirection;

    private FluidRenderMode _fluidRenderMode;

    public readonly FluidPhysics Physics = new FluidPhysics();
    public readonly FluidGraphics Graphics = new FluidGraphics();
    public Text DebugOutput;
    private FrameRateCounter _fpsCounter = new FrameRateCounter();

    private DateTime _prevUpdateTime;

    public FluidRenderMode FluidRenderMode
    {
        get { return _fluidRenderMode; }
        // Setting the mode clears both physics and graphics, even when the value is unchanged.
        set
        {
            Clear();
            _fluidRenderMode = value;
        }
    }

    void Update()
    {
        // Limit the update rate to a minimum
        double secondsBetweenFrames = (DateTime.Now - _prevUpdateTime).TotalSeconds;
        // Frames closer together than MinUpdateTime in wall-clock time are skipped entirely.
        if (secondsBetweenFrames < MinUpdateTime)
        {
            return;
        }

        _prevUpdateTime = DateTime.Now;
        UpdateResolutions();

        Graphics.SetFluidRenderMode(FluidRenderMode,
                Physics.PressureTexture, RenderTarget);

        Graphics.FluidGradient = FluidGradient;
        var euler = LightDirection.LightRotation;
        Graphics.LightDirection = Quaternion.EulerAngles(euler.x, euler.y, euler.z) * Vector3.forward;

        if (!Pause)
        {
            Physics.Update(DeltaTime, SpeedFactor, PhysicsIterations, Graphics.FluidHeightTexture, FluidDensity,
                FluidSizeRatio);
        }
        Graphics.Pause = Pause;
        Graphics.Update(Physics.VelocityXTexture, Physics.VelocityYTexture, Physics.PressureTexture, DeltaTime, SpeedFactor, FluidSizeRatio);

        if (CentralEmitterStrength > 0 && !Pause)
        {
            Graphics.AddFluidSplat(new Vector2(0.5f, 0.5f), CentralEmitterRadius, CentralEmitterStrength);
        }

        UpdateFPS();
    }

    public Vector2 FluidSizeRatio
    {
        // Keeps the longer side of the RenderTarget rect at 1 and scales the shorter side below 1,
        // with the aspect ratio clamped to 0.1–10. An 800×400 rect gives ratio 2 and returns (1,
        // 0.5); a 400×800 rect gives 0.5 and returns (0.5, 1).
        get
        {
            if (RenderTarget == null)
            {
                return new Vector2(1,1);
            }
            float rtRatio = RenderTarget.rectTransform.rect.width / RenderTarget.rectTransform.rect.height;
            if (rtRatio > 1)
            {
                return new Vector2(1, 1 / Mathf.Clamp(rtRatio, 0.1f, 10));
            }
            else
            {
                return new Vector2(Mathf.Clamp(rtRatio, 0.1f, 10), 1 );
            }
        }
    }

    private void UpdateFPS()
    {
        _fpsCounter.CaptureFrame();
        // FPS is the reciprocal of the counter's average frame interval.
        DebugOutput.text = "FPS: " + 1/_fpsCounter.AverageTimeBetweenFrames();
    }

    private void UpdateResolutions()
    {
        // The enum values are used directly as pixel sizes. For a value of 1024, graphics becomes
        // 1024×512 in landscape and 512×1024 in portrait; physics is always square at half its
        // value, such as 256×256 for 512.
        int physicsRes = (int) PhysicsResolution;
        int graphicsRes = (int) GraphicsResolution;

        if (ScreenOrientationHelper.IsPortraitMode())
        {
            Graphics.SetSize(graphicsRes/2, graphicsRes);
        }
        else
        {
            Graphics.SetSize(graphicsRes, graphicsRes/2);
        }

        Physics.SetSize(physicsRes/2, physicsRes/2);
    }

    public bool Pause { get; set; }

    public void Clear()
    {
        Physics.Clear();
        Graphics.Clear();
    }

	public static FluidBehavior FindInScene()
	{
		// If no object carries the tag, behaviorGO is null and the GetComponent call throws.
		GameObject behaviorGO = GameObject.FindGameObjectWithTag("Fluid");
        // Return an instance of the FluidBehavior attached to the GameObject
		return behaviorGO.GetComponent<FluidBehavior>();
	}
}
