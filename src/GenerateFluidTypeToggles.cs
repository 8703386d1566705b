/*
 * Builds the fluid-type toggle bar at runtime and applies a simulation preset when a toggle is
 * turned on. Awake makes one prefab instance per entry in a fixed array and adds each Toggle to
 * this object's ToggleGroup. It also stores each entry's pro-version badge in array order, so
 * IsProVersionRequired and Update address badges by the same index. Each preset method writes the
 * FluidBehavior settings, zeroes every emitter through ZeroEmitters, and only then sets the splat
 * radius and value of the manipulators it uses. Start applies the fire preset directly because the
 * first toggle is switched on before any listener is attached.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class GenerateFluidTypeToggles : MonoBehaviour
{
	public UnityEngine.UI.GridLayoutGroup TargetGrid;
	public FluidBehavior Fluid;
	public ParticlesManipulator ParticlesManip;
	public DirectionalVelocityManipulator VelocityManip;
	public PressureManipulator PressureManip;
	public RotationalVelocityManipulator RotationalManip;
	public ColorSplatManipulator ColorManip;

	/// <summary>
	/// Pairs the preset method a toggle runs with the sprite path for its icon.
	/// </summary>
	private class FluidTypeToggleMeta
	{
		public Action ToggleClicked { get; set; }
		public string IconImagePath { get; set; }
	}

	/// <summary>
	/// Badge images in toggle order; index i here is the same i that IsProVersionRequired tests.
	/// </summary>
	private List<Image> _proVersionRequiredIcons = new List<Image>();

	private void Awake()
	{
		// Array order sets both the on-screen order and which entries need the pro version:
		// indices 0 to 3 (fire, metal surface, goo, metal) are free and 4 to 8 are not, so
		// reordering entries moves them across that boundary.
		var fluidTypeToggles = new[]
		{
			new FluidTypeToggleMeta
			{
				ToggleClicked = SetFireFluid,
				IconImagePath = "FluidIcons/FireFluidIconWhite"
			},
			new FluidTypeToggleMeta
			{
				ToggleClicked = SetMetalSurfaceFluid,
				IconImagePath = "FluidIcons/MetalFluidIconWhite"
			},
			new FluidTypeToggleMeta
			{
				ToggleClicked = SetGooFluid,
				IconImagePath = "FluidIcons/GooFluidIconWhite"
			},
			new FluidTypeToggleMeta
			{
				ToggleClicked = SetMetalFluid,
				IconImagePath = "FluidIcons/ShinyFluidIconWhite"
			},
			new FluidTypeToggleMeta
			{
				ToggleClicked = SetColorFluid,
				IconImagePath = "FluidIcons/MultipleFluidIconWhite"
			},
			new FluidTypeToggleMeta
			{
				ToggleClicked = SetGasFluid,
				IconImagePath = "FluidIcons/GasFluidIconWhite"
			},
			new FluidTypeToggleMeta
			{
				ToggleClicked = SetWaterSurfaceFluid,
				IconImagePath = "FluidIcons/SplashFluidIconWhite"
			},
			new FluidTypeToggleMeta
			{
				ToggleClicked = SetWhirlpoolFluid,
				IconImagePath = "FluidIcons/WhirlpoolFluidIconWhite"
			},
			new FluidTypeToggleMeta
			{
				ToggleClicked = SetWaterFluid,
				IconImagePath = "FluidIcons/HeavyFluidIconWhite"
			},
		};

		// The prefab must have child Images named "ProVersionIcon" and "Masked", since First
		// throws when no child matches, and this GameObject must carry the ToggleGroup.
		var fluidToggleTemplate = Resources.Load<GameObject>("Prefabs/SetFluidTypeToggle");
		var toggleGroup = this.gameObject.GetComponent<ToggleGroup>();
		for (int i = 0; i < fluidTypeToggles.Length; i++)
		{
			var fluidToggleMeta = fluidTypeToggles[i];
			var fluidToggle = Instantiate(fluidToggleTemplate);
			// Passing false keeps the prefab's local layout values so the grid on this object
			// positions the new toggle.
			fluidToggle.transform.SetParent(this.gameObject.transform, false);

			var proVersionIcon
				= fluidToggle.GetComponentsInChildren<Image>().First(image => image.name == "ProVersionIcon");

			_proVersionRequiredIcons.Add(proVersionIcon);

			var toggle = fluidToggle.GetComponent<Toggle>();
			toggle.group = toggleGroup;
			// Only the first toggle starts on, and it is set before AddListener so no preset runs
			// here; Start applies the matching fire preset.
			toggle.isOn = i == 0;

			var requiresProVersion = IsProVersionRequired(i);

			toggle.onValueChanged.AddListener(
				(bool value) =>
				{
					// Toggles in a group also report false when switched off; those calls are
					// ignored so only the newly selected entry acts.
					if (value)
					{
						// The preset is applied even without the pro version; only the dialog
						// reacts to the lock.
						fluidToggleMeta.ToggleClicked();
						if (!FlowPlayStore.HasProVersion && requiresProVersion)
						{
							GlobalFlags.ProVersionFluidSelected = true;
							ProVersionService.FindInScene().Show();
						}
						else
						{
							GlobalFlags.ProVersionFluidSelected = false;
							// The dialog stays open while a locked colour choice is still
							// selected, so both flags must be false before it hides.
							if (!GlobalFlags.ProVersionColorSelected)
							{
								ProVersionService.FindInScene().Hide();
							}
						}
					}
				}
			);

			var icon = fluidToggle
				.GetComponentsInChildren<Image>()
				.First(image => image.name == "Masked");

			// Icon paths are relative to a Resources folder.
			icon.sprite = Resources.Load<Sprite>(fluidToggleMeta.IconImagePath);
		}
	}

	/// <summary>
	/// Example: index 4 (the colour entry) returns true, index 3 (metal) returns false.
	/// </summary>
	private bool IsProVersionRequired(int fluidToggleIndex)
	{
		return fluidToggleIndex > 3;
	}

	private void Start()
	{
		SetFireFluid();
	}

	private void Update()
	{
		// Re-evaluated every frame, so gaining the pro version during the session hides the badges
		// without rebuilding the toggles.
		for(var i=0; i<_proVersionRequiredIcons.Count; i++)
		{
			_proVersionRequiredIcons[i].enabled
				= !FlowPlayStore.HasProVersion && IsProVersionRequired(i);
		}
	}

	private void SetFireFluid()
	{
		Fluid.FluidRenderMode = FluidRenderMode.Fluid;
		SetParticleLife(0.992f);
		SetPressureDissipation(0f);
		SetFluidDensity(0f, 1f);
		SetFluidVelocityDissipation(1f);
		SetFluidViscosity(0f);
		SetFluidQuality(FluidResolution.FR_128, FluidResolution.FR_1024, 15);
		// Must run before the splat assignments below: it clears every manipulator's SplatValue,
		// so any manipulator this preset does not set afterwards stays at zero. Radii are not
		// cleared.
		ZeroEmitters();

		VelocityManip.SplatRadius = 0.6f;
		VelocityManip.SplatValue = 0.4f;

		ParticlesManip.SplatRadius = 0.7f;
		ParticlesManip.SplatValue = 7;
	}

	private void SetGasFluid()
	{
		Fluid.FluidRenderMode = FluidRenderMode.Fluid;
		SetParticleLife(0.9992f);
		SetPressureDissipation(0f);
		SetFluidDensity(0f, 1f);
		SetFluidVelocityDissipation(1f);
		SetFluidViscosity(0f);
		SetFluidQuality(FluidResolution.FR_128, FluidResolution.FR_1024, 35);
		ZeroEmitters();

		VelocityManip.SplatRadius = 0.5f;
		VelocityManip.SplatValue = 0.35f;

		ParticlesManip.SplatRadius = 0.6f;
		ParticlesManip.SplatValue = 7;
	}

	private void SetColorFluid()
	{
		// Uses the colour manipulator instead of the particles manipulator; the particles splat
		// stays at zero from ZeroEmitters.
		Fluid.FluidRenderMode = FluidRenderMode.RGBAFluid;
		SetParticleLife(1f);
		SetPressureDissipation(0f);
		SetFluidDensity(0f, 1f);
		SetFluidVelocityDissipation(1f);
		SetFluidViscosity(0f);
		SetFluidQuality(FluidResolution.FR_128, FluidResolution.FR_512, 30);
		ZeroEmitters();

		VelocityManip.SplatRadius = 0.5f;
		VelocityManip.SplatValue = 0.35f;

		ColorManip.SplatRadius = 0.6f;
		ColorManip.SplatValue = 1000f;

		PressureManip.SplatRadius = 0.5f;
		PressureManip.SplatValue = 10;
	}

	private void SetWaterFluid()
	{
		Fluid.FluidRenderMode = FluidRenderMode.Fluid;
		SetParticleLife(0.997f);
		SetPressureDissipation(0f);
		SetFluidDensity(30f, 0.5f);
		SetFluidVelocityDissipation(1f);
		SetFluidViscosity(0f);
		SetFluidQuality(FluidResolution.FR_128, FluidResolution.FR_1024, 10);
		ZeroEmitters();

		VelocityManip.SplatRadius = 0.5f;
		VelocityManip.SplatValue = 0.5f;

		ParticlesManip.SplatRadius = 0.6f;
		ParticlesManip.SplatValue = 4;
	}

	private void SetGooFluid()
	{
		Fluid.FluidRenderMode = FluidRenderMode.Fluid;
		SetParticleLife(1f);
		SetPressureDissipation(0.9999f);
		SetFluidDensity(50f, 0.5f);
		// 0.85 maps to a VelocityDissipationFactor of 0.9955, below the 1.0 that most presets get
		// from an input of 1.
		SetFluidVelocityDissipation(0.85f);
		SetFluidViscosity(1f);
		SetFluidQuality(FluidResolution.FR_128, FluidResolution.FR_1024, 4);
		ZeroEmitters();

		VelocityManip.SplatRadius = 0.35f;
		VelocityManip.SplatValue = 9;
		ParticlesManip.SplatRadius = 0.5f;
		ParticlesManip.SplatValue = 15;
		PressureManip.SplatRadius = 1f;
		PressureManip.SplatValue = -5;
	}

	private void SetWhirlpoolFluid()
	{
		Fluid.FluidRenderMode = FluidRenderMode.Fluid;
		SetParticleLife(0.999f);
		SetPressureDissipation(0.99f);
		SetFluidDensity(0f, 1f);
		SetFluidVelocityDissipation(1f);
		SetFluidViscosity(1f);
		SetFluidQuality(FluidResolution.FR_128, FluidResolution.FR_1024, 8);
		ZeroEmitters();
		// Set after ZeroEmitters because that call clears CentralEmitterStrength; this is the only
		// preset that leaves the central emitter on.
		Fluid.CentralEmitterRadius = 0.12f;
		Fluid.CentralEmitterStrength = 0.012f;
		// The rotational splat is the only manipulator value set here; velocity, particle,
		// pressure and colour splats remain zero.
		RotationalManip.SplatRadius = 0.8f;
		RotationalManip.SplatValue = 40;
	}

	private void SetWaterSurfaceFluid()
	{
		Fluid.FluidRenderMode = FluidRenderMode.FluidHeight;
		SetParticleLife(0.9f);
		SetPressureDissipation(0.992f);
		SetFluidDensity(0f, 1f);
		SetFluidVelocityDissipation(0.9f);
		SetFluidViscosity(0f);
		SetFluidQuality(FluidResolution.FR_512, FluidResolution.FR_1024, 2);
		ZeroEmitters();

		VelocityManip.SplatRadius = 0.4f;
		VelocityManip.SplatValue = 6;
		PressureManip.SplatRadius = 0.5f;
		PressureManip.SplatValue = -9;
		// Only the two surface presets set the height range; the other presets leave the last
		// values in place.
		Fluid.Graphics.MinFluidSurfaceHeight = -0.18f;
		Fluid.Graphics.MaxFluidSurfaceHeight = 0.08f;
	}

	private void SetMetalSurfaceFluid()
	{
		Fluid.FluidRenderMode = FluidRenderMode.MetalSurface;
		SetParticleLife(0.999f);
		SetPressureDissipation(0.995f);
		SetFluidDensity(0f, 1f);
		SetFluidVelocityDissipation(0.83f);
		SetFluidViscosity(0f);
		SetFluidQuality(FluidResolution.FR_512, FluidResolution.FR_512, 3);
		ZeroEmitters();
		PressureManip.SplatRadius = 0.5f;
		PressureManip.SplatValue = -400;
		Fluid.Graphics.MinFluidSurfaceHeight = -1f;
		Fluid.Graphics.MaxFluidSurfaceHeight = 1f;
	}

	private void SetMetalFluid()
	{
		Fluid.FluidRenderMode = FluidRenderMode.MetalFluid;
		SetParticleLife(0.992f);
		SetPressureDissipation(0f);
		SetFluidDensity(0f, 1f);
		SetFluidVelocityDissipation(1f);
		SetFluidViscosity(0f);
		SetFluidQuality(FluidResolution.FR_256, FluidResolution.FR_512, 25);
		ZeroEmitters();

		VelocityManip.SplatRadius = 0.6f;
		VelocityManip.SplatValue = 0.4f;
		ParticlesManip.SplatRadius = 0.7f;
		ParticlesManip.SplatValue = 2;
	}

	/// <summary>
	/// Writes the graphics DissipationFactor; the presets pass values from 0.9 to 1.
	/// </summary>
	private void SetParticleLife(float dissipation)
	{
		Fluid.Graphics.DissipationFactor = dissipation;
	}

	private void SetPressureDissipation(float dissipation)
	{
		Fluid.Physics.PressureDissipationFactor = dissipation;
	}

	/// <summary>
	/// Ambient density is written before fluid density; only water (30) and goo (50) use a non-zero
	/// fluid density, both with ambient 0.5.
	/// </summary>
	private void SetFluidDensity(float fluidDensity, float ambientDensity)
	{
		Fluid.Physics.AmbientDensity = ambientDensity;
		Fluid.FluidDensity = fluidDensity;
	}

	private void SetFluidVelocityDissipation(float resistance)
	{
		// Maps a 0..1 resistance onto 0.97..1.0: 1 gives 1.0, 0.9 gives 0.997, 0.83 gives 0.9949.
		resistance = 0.03f * resistance + 0.97f;
		Fluid.Physics.VelocityDissipationFactor = resistance;
	}

	private void SetFluidViscosity(float viscosity)
	{
		Fluid.Physics.Viscosity = viscosity;
	}

	/// <summary>
	/// Physics and graphics grids are set separately; the iteration count goes to
	/// PhysicsIterations.
	/// </summary>
	private void SetFluidQuality(FluidResolution physicsResolution, FluidResolution graphicsResolution, int jacobiIterations)
	{
		Fluid.PhysicsResolution = physicsResolution;
		Fluid.GraphicsResolution = graphicsResolution;
		Fluid.PhysicsIterations = jacobiIterations;
	}

	/// <summary>
	/// Clears splat values and the central emitter strength, but not radii, render settings or
	/// surface heights.
	/// </summary>
	private void ZeroEmitters()
	{
		Fluid.CentralEmitterStrength = 0f;
		PressureManip.SplatValue = 0f;
		VelocityManip.SplatValue = 0f;
		RotationalManip.SplatValue = 0f;
		ParticlesManip.SplatValue = 0f;
		ColorManip.SplatValue = 0f;
	}
}
