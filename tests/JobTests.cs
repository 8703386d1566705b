using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of the app, driven through the host's scenes.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Folds each run of equal consecutive names into one entry with a count. For A, A, A, B: the
    /// first A is added; the second matches last == name and becomes "A x2"; the third matches the
    /// "A x" prefix, parses 2 and becomes "A x3"; B starts a new entry.
    /// </summary>
    private static string[] Collapsed(IEnumerable<string> names)
    {
        var runs = new List<string>();
        foreach (var name in names)
        {
            string last = runs.LastOrDefault();
            if (last != null && (last == name || last.StartsWith(name + " x")))
            {
                // For last "A x2" and name "A", name.Length + 2 skips "A x" and parses 2; a bare
                // "A" counts as 1.
                int count = last == name ? 1 : int.Parse(last.Substring(name.Length + 2));
                runs[runs.Count - 1] = name + " x" + (count + 1);
            }
            else
            {
                runs.Add(name);
            }
        }
        return runs.ToArray();
    }

    [Fact]
    public void FluidRunsPhysicsThenRenderPassesEveryFrame()
    {
        Game.Launch();
        Game.Frames(1);
        // Default preset: no AddTexture or viscosity pass, fifteen pressure iterations, then the
        // two projection passes, ScaleTexture and the scalar advection, in this order.
        Assert.Equal(new[]
        {
            "InitVelocityXBoundries", "InitVelocityYBoundries", "ClearARGB32Encoded", "AdvectVelocityComponent x2",
            "CalcDivergence", "CalcIncompressiblePressure x15", "EnforceIncompressibilityX", "EnforceIncompressibilityY",
            "ScaleTexture", "AdvectScalar"
        }, Collapsed(Game.PassNames()));
        var image = Game.Get<RawImage>("Fluid");
        Assert.Equal("Fluid/FluidRenderer", image.material.shader.name);
        Assert.NotNull(image.texture);
        Assert.StartsWith("FPS: ", Game.Get<FluidBehavior>("Fluid").DebugOutput.text);

        // A first call with the mode that the enum starts at still gives the image its material.
        var heightImage = new GameObject("Height", typeof(RawImage)).GetComponent<RawImage>();
        new FluidGraphics().SetFluidRenderMode(default(FluidRenderMode), null, heightImage);
        Assert.Equal("Fluid/FluidRenderer", heightImage.material.shader.name);

        // Goo has viscosity and a fluid density, so the density is built from the height and viscosity runs;
        // the first frame also makes the density's back buffer.
        Game.Click("FluidTypeToggles/2");
        Game.Frames(2);
        // Against the default list, Goo adds one AddTexture before advection and eight
        // ApplyViscosity passes after it, and it cuts pressure iterations from 15 to 4.
        Assert.Equal(new[]
        {
            "InitVelocityXBoundries", "InitVelocityYBoundries", "ClearARGB32Encoded", "AddTexture", "AdvectVelocityComponent x2",
            "ApplyViscosity x8", "CalcDivergence", "CalcIncompressiblePressure x4", "EnforceIncompressibilityX",
            "EnforceIncompressibilityY", "ScaleTexture", "AdvectScalar"
        }, Collapsed(Game.PassNames()));
        // Only the first viscosity and AddTexture passes are read; the value is captured when the
        // pass is recorded, so later material changes do not move it.
        Assert.Equal(0.2f, (float)Game.Passes("ApplyViscosity")[0].Properties["_rBeta"], 4);
        Assert.Equal(0.5f, (float)Game.Passes("AddTexture")[0].Properties["_ToAddScaleFactor"], 4);
    }

    [Fact]
    public void DragAddsTheActivePresetsSplatsAtThePointer()
    {
        Game.Launch();
        // Presses at (300, 400) for two frames, then moves to (320, 420) and runs one more frame.
        Game.Drag(300, 400, 20, 20);
        var particle = Assert.Single(Game.Passes("AddParticleSplat"));
        var position = (Vector4)particle.Properties["_Position"];
        // The splat position is the pointer after the step over the fluid area: x is 320 / 600 of
        // the screen width. y is 420 / 725, because the area is the 800-pixel-high screen less the
        // 75 that FluidPanel's offsetMin takes off below, as the layout test checks.
        Assert.Equal(320f / 600, position.x, 3);
        Assert.Equal(420f / 725, position.y, 3);
        var velocity = (Vector4)Assert.Single(Game.Passes("AddVelocitySplatX")).Properties["_Value"];
        // The drag moved +20 on both axes, so both velocity components are expected to be
        // positive.
        Assert.True(velocity.x > 0 && velocity.y > 0);
        Assert.Single(Game.Passes("AddVelocitySplatY"));

        var expected = new Dictionary<int, string[]>
        {
            { 2, new[] { "AddParticleSplat", "AddVelocitySplatX" } },
            { 7, new[] { "AddRotationalSplatX", "AddRotationalSplatY" } },
            { 4, new[] { "AddColorSplat", "AddVelocitySplatX" } },
        };
        foreach (var preset in expected)
        {
            // Releases the button still held from the last Drag, so the next Drag starts with a
            // fresh press.
            Player.MouseButton = false;
            Game.Click("FluidTypeToggles/" + preset.Key);
            Game.Frames(1);
            Game.Drag(300, 400, 20, 20);
            // xUnit's Subset takes the superset first: every listed pass must appear among the
            // frame's passes, and other passes may appear too.
            Assert.Subset(new HashSet<string>(Game.PassNames()), new HashSet<string>(preset.Value));
        }
        // Goo's pressure splat goes into the 64x64 pressure texture, besides the height splat.
        Player.MouseButton = false;
        Game.Click("FluidTypeToggles/2");
        Game.Frames(1);
        Game.Drag(300, 400, 20, 20);
        // 64 is the width of the pressure target, and _EncodedMin -1 tells this splat apart from
        // the height splat that the same Drag records.
        Assert.Contains(Game.Passes("AddParticleSplat"), p => p.Destination.width == 64 && (float)p.Properties["_EncodedMin"] == -1);
    }

    [Fact]
    public void FluidTypeTogglesApplyTheirPresetAndGateProOnes()
    {
        Game.Launch();
        var fluid = Game.Get<FluidBehavior>("Fluid");
        Game.Click("FluidTypeToggles/1");
        Game.Frames(1);
        Assert.Equal(FluidRenderMode.MetalSurface, fluid.FluidRenderMode);
        Assert.Equal("Fluid/NormalToGradientRenderer", Game.Get<RawImage>("Fluid").material.shader.name);
        Assert.Equal(FluidResolution.FR_512, fluid.PhysicsResolution);
        Assert.Equal(3, fluid.PhysicsIterations);
        Assert.Equal(0.995f, fluid.Physics.PressureDissipationFactor, 4);
        // The expected velocity dissipation works out to 0.03 * 0.83 + 0.97 = 0.9949.
        Assert.Equal(0.03f * 0.83f + 0.97f, fluid.Physics.VelocityDissipationFactor, 4);
        Assert.Equal(0.999f, fluid.Graphics.DissipationFactor, 4);
        Assert.Equal(-400f, Game.Get<PressureManipulator>("PressureManipulator").SplatValue);
        Assert.Equal(0f, Game.Get<DirectionalVelocityManipulator>("DirectionalVelocityManipulator").SplatValue);
        Assert.Contains("Normalize", Game.PassNames());
        // Even with PhysicsResolution at FR_512, the velocity boundary pass is expected to write a
        // 256-wide texture.
        Assert.Equal(256, Game.Passes("InitVelocityXBoundries")[0].Destination.width);

        // Toggles 0 to 3 are free and 4 to 8 carry the pro badge.
        Assert.Equal(new[] { false, false, false, false, true, true, true, true, true },
            Enumerable.Range(0, 9).Select(i => Game.ProBadgeShown("FluidTypeToggles/" + i)));
        Game.Click("FluidTypeToggles/5");
        Assert.True(Game.DialogShown("ProVersionDialog"));
        Assert.True(GlobalFlags.ProVersionFluidSelected);
        // Switching toggle 0 on makes the group switch 5 off, as the stub Toggle's isOn setter
        // does through ToggleGroup; that also closes the dialog and clears the pro flag.
        Game.Click("FluidTypeToggles/0");
        Assert.False(Game.DialogShown("ProVersionDialog"));
        Assert.False(GlobalFlags.ProVersionFluidSelected);
        Assert.False(Game.Get<Toggle>("FluidTypeToggles/5").isOn);
    }

    [Fact]
    public void GradientSwatchesColourTheFluidAndTheTypeButtons()
    {
        Game.Launch();
        var gradients = Game.Get<GenerateFluidGradientButtons>("FluidColorGrid").FluidGradients;
        var swatch = Game.Get<Image>("FluidColorGrid/1").sprite.texture;
        Assert.Equal(128, swatch.width);
        // Index 64 * 128 + 64 is row 64, column 64, the swatch's middle, so its red should match
        // the gradient at 64 / 128 = 0.5.
        Assert.Equal(gradients[1].Evaluate(64 / 128f).r, swatch.GetPixels()[64 * 128 + 64].r, 4);
        var unchecked0 = Game.Get<Image>("FluidTypeToggles/0/Unchecked").color;

        Game.Click("FluidColorGrid/1");
        Assert.Same(gradients[1], Game.Get<FluidBehavior>("Fluid").FluidGradient);
        var checkedImage = (Image)Game.Get<Toggle>("FluidTypeToggles/3").graphic;
        // Pixel 0 is the bottom-left one, since rows run bottom to top. Its blue is expected to be
        // the gradient's start blue scaled by 1.2 and raised by 0.3.
        Assert.Equal(gradients[1].Evaluate(0).b * 1.2f + 0.3f, checkedImage.sprite.texture.GetPixels()[0].b, 4);
        // Toggle 0's unchecked colour was read before the click; toggle 8's must now differ, so
        // the swatch recolours every type button, not only the checked one.
        Assert.NotEqual(unchecked0.b, Game.Get<Image>("FluidTypeToggles/8/Unchecked").color.b);
        Assert.False(Game.DialogShown("ProVersionDialog"));

        // Swatches 7 to 9 are pro, and choosing one opens the same dialog as a pro fluid type.
        Assert.Equal(new[] { false, false, false, false, false, false, false, true, true, true },
            Enumerable.Range(0, 10).Select(i => Game.ProBadgeShown("FluidColorGrid/" + i)));
        Game.Click("FluidColorGrid/7");
        Assert.True(Game.DialogShown("ProVersionDialog"));
        Assert.True(GlobalFlags.ProVersionColorSelected);
    }

    [Fact]
    public void PauseStopsPhysicsAndAdvectionAndSwapsTheIcon()
    {
        Game.Launch();
        Game.Click("PauseButton");
        Game.Frames(1);
        Assert.True(Game.Get<FluidBehavior>("Fluid").Pause);
        // The stub names a sprite after its Resources path, so this shows which icon was loaded.
        Assert.Equal("PlayIcon", Game.Get<Image>("PauseButton").sprite.name);
        Assert.DoesNotContain("InitVelocityXBoundries", Game.PassNames());
        Assert.DoesNotContain("AdvectScalar", Game.PassNames());

        Game.Click("PauseButton");
        Game.Frames(1);
        Assert.Equal("PauseIcon", Game.Get<Image>("PauseButton").sprite.name);
        Assert.Contains("InitVelocityXBoundries", Game.PassNames());
        Assert.Contains("AdvectScalar", Game.PassNames());
    }

    [Fact]
    public void ScreenshotSavesThePngOfTheFluidAreaAndShowsTheIndicator()
    {
        Game.Launch();
        Game.Click("ScreenshotButton");
        var file = Assert.Single(Directory.GetFiles(Path.Combine(Player.DataPath, "Gallery"), "*.png"));
        byte[] png = File.ReadAllBytes(file);
        // The IHDR width and height are big-endian ints at bytes 16 and 20; reading only their two
        // low bytes holds for sizes below 65536.
        Assert.Equal(600, (png[18] << 8) | png[19]);
        Assert.Equal(725, (png[22] << 8) | png[23]);
        // The capture renders the fluid again at the 725-pixel height of the fluid area, not the
        // full 800 of the screen.
        Assert.Contains(Player.Passes, p => p.Shader == "Fluid/FluidRenderer" && p.Destination.height == 725);
        Game.Frames(1);
        var indicator = Game.Get<CanvasGroup>("ScreenshotSaved");
        Assert.Equal(1f, indicator.alpha);
        // The sleep is real time, so the indicator's fade is expected to end within 1.6 seconds of
        // wall-clock time.
        System.Threading.Thread.Sleep(1600);
        Game.Frames(1);
        Assert.Equal(0f, indicator.alpha);

        Game.Click("FluidTypeToggles/6");
        Game.Frames(1);
        Assert.False(Game.Get<Button>("ScreenshotButton").interactable);
        // Even called directly, bypassing the disabled button, the capture is expected to write no
        // second file while preset 6 is active.
        Game.Get<ScreenshotService>("ScreenshotButton").CaptureScreenshot();
        Assert.Single(Directory.GetFiles(Path.Combine(Player.DataPath, "Gallery")));
    }

    [Fact]
    public void UpgradeAnswersShowInTheDialogAndPaymentUnlocksPro()
    {
        Game.Launch();
        Game.Click("FluidTypeToggles/5");
        var error = Game.Get<Text>("ProVersionDialog/ErrorMessage");

        // With no purchase outcome queued, the click leaves the dialog open and pro locked.
        Game.Click("UpgradeButton");
        Assert.True(Game.DialogShown("ProVersionDialog"));
        Assert.False(FlowPlayStore.HasProVersion);

        SoomlaStore.FailNextPurchase(6);
        Game.Click("UpgradeButton");
        Assert.Equal("Store error, code 6", error.text);
        Assert.True(Game.DialogShown("ProVersionDialog"));

        // The queued failure covers one purchase only: the next click clears the error text and
        // still grants nothing.
        Game.Click("UpgradeButton");
        Assert.Equal("", error.text);
        Assert.False(FlowPlayStore.HasProVersion);

        SoomlaStore.PayNextPurchase();
        Game.Click("UpgradeButton");
        // A paid purchase closes the dialog; after one frame the badges on both pro fluids and pro
        // colours are gone.
        Assert.False(Game.DialogShown("ProVersionDialog"));
        Assert.True(FlowPlayStore.HasProVersion);
        Game.Frames(1);
        Assert.False(Game.ProBadgeShown("FluidTypeToggles/5"));
        Assert.False(Game.ProBadgeShown("FluidColorGrid/9"));
    }

    [Fact]
    public void FreeTrialStartsOnlyAfterAPostAndLastsAcrossLaunches()
    {
        string folder = Game.NewDataFolder();
        Game.Launch(dataFolder: folder);
        Game.Click("FluidTypeToggles/5");
        // Without a queued post, the share fails and no trial start is stored.
        Game.Click("FreeTrialButton");
        Assert.False(FlowPlayStore.HasProVersion);
        Assert.Equal("", PlayerPrefs.GetString("TrialVersionStartDate"));
        Assert.True(Game.DialogShown("ProVersionDialog"));

        FB.PostNextShare("post-1");
        Game.Click("FreeTrialButton");
        Assert.True(FlowPlayStore.HasProVersion);
        Assert.False(Game.DialogShown("ProVersionDialog"));
        // The start is stored as a file-time number; it must lie within a minute of now.
        var start = DateTime.FromFileTime(long.Parse(PlayerPrefs.GetString("TrialVersionStartDate")));
        Assert.True((DateTime.Now - start).TotalMinutes < 1);

        // Launch resets TrialVersionStartDate to null by reflection, so pro here can only come
        // from the start stored in the kept data folder.
        Game.Launch(dataFolder: folder);
        Assert.True(FlowPlayStore.HasProVersion);
        Assert.False(Game.ProBadgeShown("FluidTypeToggles/5"));
    }

    [Fact]
    public void RatePromptOpensOnTheFifthLaunch()
    {
        string folder = Game.NewDataFolder();
        for (int launch = 1; launch <= 4; launch++)
        {
            // The first four launches share the folder, so the stored launch count grows without a
            // prompt.
            Assert.DoesNotContain("Rate This App", Game.CaptureLog(() => Game.Launch(dataFolder: folder)));
        }
        // The fifth launch runs through the host with answer 2 supplied, so the prompt and its
        // result are printed.
        string log = Game.CaptureLog(() => Assert.Equal(0, Game.Host("--data", folder, "--answer", "2")));
        Assert.Contains("[Rate This App] Enjoying Primal Paint?", log);
        Assert.Contains("[Rate Now] [Later] [No, Thanks]", log);
        Assert.Contains("Rate app prompt result: 2", log);
        // Answering the prompt is expected to reset the launch count to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("LaunchCount"));
    }

    [Fact]
    public void DeviceCheckDisablesTheFluidOnWeakDevicesAndEscapeQuits()
    {
        // setUp runs after Launch sets its defaults and before the scene loads, so it overrides
        // the 4096 texture limit.
        Game.Launch(setUp: () => Player.MaxTextureSize = 512);
        Assert.False(GlobalFlags.DeviceSupportsFlowplay);
        Assert.False(Game.Get<FluidBehavior>("Fluid").enabled);
        Assert.Equal(Color.black, Game.Get<RawImage>("Fluid").color);
        Assert.Null(GameObject.Find("FluidManipulators"));
        Assert.True(Game.DialogShown("Dialog"));
        Assert.Equal("Minimum Requirements Not Met", Game.Get<Text>("TitleText").text);
        Assert.StartsWith("At lest 1024 texture size required. Device has 512.", Game.Get<Text>("Dialog/ContentText").text);
        // A disabled fluid records no Blit at all.
        Assert.Empty(Player.Passes);
        Game.Click("FluidTypeToggles/5");
        // With the device unsupported, even a pro fluid type opens no upgrade dialog.
        Assert.False(Game.DialogShown("ProVersionDialog"));

        Game.Launch(setUp: () => Player.SupportsARGB32 = false);
        Assert.Equal("ARGB32 render texture support required.\n", Game.Get<Text>("Dialog/ContentText").text);

        // A supported launch must not build the DebugPanel, which only the Debug scene uses.
        Game.Launch();
        Assert.True(GlobalFlags.DeviceSupportsFlowplay);
        Assert.Null(GameObject.Find("DebugPanel"));
        Assert.NotNull(GameObject.Find("FluidManipulators"));
        Player.KeysDown.Add(KeyCode.Escape);
        Game.Frames(1);
        Assert.True(Player.Quitting);
    }

    [Fact]
    public void LayoutFollowsTheScreensOrientation()
    {
        Game.Launch();
        Assert.Equal(new Vector2(600, 800), Game.Get<CanvasScaler>("Canvas").referenceResolution);
        Assert.Equal(GridLayoutGroup.Constraint.FixedRowCount, Game.Get<GridLayoutGroup>("FluidTypeToggles").constraint);
        Assert.Equal(new Vector2(0, 75), Game.Get<RectTransform>("FluidPanel").offsetMin);

        Player.ScreenWidth = 800;
        Player.ScreenHeight = 600;
        // Layout is called by hand after the screen turns to landscape; the frame lets components
        // react.
        Scenes.Layout();
        Game.Frames(1);
        Assert.Equal(new Vector2(800, 600), Game.Get<CanvasScaler>("Canvas").referenceResolution);
        Assert.Equal(GridLayoutGroup.Constraint.FixedColumnCount, Game.Get<GridLayoutGroup>("FluidTypeToggles").constraint);
        Assert.Equal(GridLayoutGroup.Constraint.FixedColumnCount, Game.Get<GridLayoutGroup>("FluidColorGrid").constraint);
        Assert.Equal(new Vector2(75, 0), Game.Get<RectTransform>("FluidPanel").offsetMin);
        // The type bar now stretches over the height, so it takes no extra height from portrait.
        Assert.Equal(new Vector2(70, 0), Game.Get<RectTransform>("FluidTypeToggles").sizeDelta);
        Assert.True(Game.Get<ScrollRect>("FluidColorScrollRect").vertical);

        // Turning back calls no Layout: one frame alone is expected to pick up the new screen
        // size.
        Player.ScreenWidth = 600;
        Player.ScreenHeight = 800;
        Game.Frames(1);
        Assert.Equal(new Vector2(600, 800), Game.Get<CanvasScaler>("Canvas").referenceResolution);
    }

    [Theory]
    [InlineData("Russian", "Перейти на Pro", "Снимок экрана сохранён", "[Оцени это приложение]")]
    [InlineData("German", "Upgrade to Pro", "Screenshot saved", "[Rate This App]")]
    public void UiTextFollowsTheSystemLanguage(string language, string upgrade, string screenshotSaved, string rateTitle)
    {
        // UIStrings reads the language once per process, so each language runs in its own player.
        string folder = Game.NewDataFolder();
        Player.DataPath = folder;
        // The launch count is set to 4 in this folder so the host's launch is the fifth and prints
        // the rate prompt's title.
        PlayerPrefs.SetInt("LaunchCount", 4);
        var start = new System.Diagnostics.ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = System.Text.Encoding.UTF8,
        };
        foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--language", language, "--data", folder })
        {
            start.ArgumentList.Add(arg);
        }
        using (var host = System.Diagnostics.Process.Start(start))
        {
            // The host reads commands from standard input; "show" prints the UI texts, and closing
            // input lets the host end so ReadToEnd returns.
            host.StandardInput.WriteLine("show");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            Assert.Contains("UpgradeButton/Label: text \"" + upgrade + "\"", output);
            Assert.Contains("ScreenshotSaved/Text: text \"" + screenshotSaved + "\"", output);
            Assert.Contains(rateTitle, output);
        }
    }

    [Fact]
    public void DialogShowsItsTextsOnceAndHidingRunsTheOkAction()
    {
        Game.Launch();
        int ran = 0;
        var dialog = DialogService.FindInScene();
        // An empty cancel text leaves the dialog without a CancelButton.
        dialog.ShowDialog("Title", "Content", "", "OK", () => ran++);
        Assert.Equal("Title", Game.Get<Text>("TitleText").text);
        Assert.Equal("OK", Game.Get<Text>("OkText").text);
        Assert.Null(GameObject.Find("CancelButton"));
        dialog.ShowDialog("Title 2", "Content", "Cancel", "OK", () => ran++);
        Assert.Equal("Cancel", Game.Get<Text>("CancelText").text);
        // Two ShowDialog calls fire one slide trigger, so a dialog already shown does not slide
        // again.
        Assert.Equal(1, GameObject.Find("Dialog").GetComponent<Animator>().Triggers["slide"]);

        Game.Click("Dialog/CancelButton");
        Assert.False(Game.DialogShown("Dialog"));
        // One run, not two: only one action runs, even though both calls passed one.
        Assert.Equal(1, ran);
    }

    [Fact]
    public void ScrollButtonsAddVelocityAndStopAtTheirEnd()
    {
        Game.Launch();
        var scroll = Game.Get<ScrollRect>("FluidColorScrollRect");
        // The list starts with verticalNormalizedPosition 1, the stub's default, where scroll-down
        // is disabled.
        Assert.False(Game.Get<Button>("ScrollDownButton").interactable);
        Game.Click("ScrollUpButton");
        Game.Click("ScrollUpButton");
        // Each click adds 500 upward: two clicks from zero give 1000.
        Assert.Equal(new Vector2(0, 1000), scroll.velocity);

        scroll.verticalNormalizedPosition = 0;
        Game.Frames(1);
        Assert.False(Game.Get<Button>("ScrollUpButton").interactable);
        Game.Click("ScrollDownButton");
        // Scroll-down subtracts 500 from the velocity left by the earlier clicks: 1000 - 500 =
        // 500.
        Assert.Equal(new Vector2(0, 500), scroll.velocity);
    }

    [Fact]
    public void DebugPanelButtonsRunTheirPassesOnTheDebugGrid()
    {
        Game.Launch("Debug");
        var expected = new Dictionary<string, string>
        {
            { "EvalPerformance", "CalcIncompressiblePressure" },
            { "RenderDebug", "RenderTexels" },
            { "ApplyDebugShader", "DebugShader" },
            { "ClearTexture", "ClearTexture" },
            { "CalcIncompressiblePressure", "CalcIncompressiblePressure" },
            { "AddVelocitySplat", "CopyTexture" },
            { "CalcDivergence", "CopyTexture" },
            { "AdvectVelocity", "CopyTexture" },
            { "AddParticleSplat", "CopyTexture" },
            { "EnforceIncompressibility", "CopyTexture" },
            { "ResetTextures", "RenderTexture" },
        };
        foreach (var button in expected)
        {
            // Cleared before each click, so only that button's passes are checked; clicks run no
            // frame in between.
            Player.Passes.Clear();
            Game.Click("DebugShaders/" + button.Key);
            // 100 x 8 is the size of the debug grid's textures.
            Assert.Contains(Game.Passes(button.Value), p => p.Destination.width == 100 && p.Destination.height == 8);
        }
        Player.Passes.Clear();
        Game.Click("DebugShaders/EvalPerformance");
        // The performance run is expected to record exactly 600 pressure passes.
        Assert.Equal(600, Game.Passes("CalcIncompressiblePressure").Length);
        Assert.StartsWith("Total ms: ", Game.Get<Text>("DebugOutput").text);
        Assert.NotNull(Game.Get<DebugShaders>("DebugShaders").MeshRenderer.material.Properties["_MainTex"]);
    }

    [Fact]
    public void TestStoreButtonsReachTheBillingStandIn()
    {
        Game.Launch("Store");
        string log = Game.CaptureLog(() =>
        {
            Game.Click("TestAndroidStore/BuyAndroidTestPurchased");
            Game.Click("TestAndroidStore/BuyAndroidTestCanceled");
            Game.Click("TestAndroidStore/BuyAndroidTestItemUnavailable");
            SoomlaStore.PayNextPurchase();
            Game.Click("TestAndroidStore/BuyAndroidTestPurchased");
        });
        Assert.Contains("wants to buy: Android Test Item Unavailable", log);
        // Three cancellations: each of the first three clicks has no payment queued, whatever its
        // item.
        Assert.Equal(3, log.Split('\n').Count(line => line.Trim() == "OnMarketPurchaseCancelled"));
        Assert.Contains("OnMarketPurchase: ", log);
        Assert.Contains("OnGoodBalanceChanged", log);
        Assert.DoesNotContain("Error", log);
    }

    [Fact]
    public void ColourAndImageHelpersAndInputAutomation()
    {
        var colour = new Color(0.2f, 0.6f, 0.4f, 0.5f);
        var back = new HSBColor(colour).ToColor();
        // A colour taken through HSB and back must match within FloatComparer's 1e-4.
        Assert.Equal(new[] { colour.r, colour.g, colour.b, colour.a }, new[] { back.r, back.g, back.b, back.a }, new FloatComparer());
        var purple = HSBColor.Lerp(HSBColor.FromColor(new Color(1, 0, 0)), HSBColor.FromColor(new Color(0, 0, 1)), 0.5f);
        // Red has hue 0 (also 360) and blue 240/360, so halfway along the shorter way round is
        // 300/360.
        Assert.Equal(300f / 360, purple.h, 3);

        var gradient = new Gradient();
        gradient.colorKeys = new[] { new GradientColorKey(Color.black, 0), new GradientColorKey(Color.white, 1) };
        // Black to white averages to a green of 0.5 over the whole range 0 to 1.
        Assert.Equal(0.5f, ImageManipulation.Average(gradient, 0, 1).g, 2);
        Game.Launch();
        var read = new Texture2D(8, 8);
        var write = new Texture2D(8, 8);
        int held = Texture.Held;
        // Both 8 x 8 inputs are merged into a 16 x 16 result.
        var merged = ImageManipulation.MergeTextures(read, write, 1, Color.white, 16, 16);
        Assert.Equal(16 * 16, merged.GetPixels().Length);
        // Only the merged texture is kept: the buffers that read both textures back are let go.
        Assert.Equal(held + 1, Texture.Held);
        string folder = Game.NewDataFolder();
        // SaveTexture writes under the current directory, which changes here for the rest of the
        // run; the assembly's CollectionBehavior keeps tests from running in parallel.
        Directory.SetCurrentDirectory(folder);
        ImageManipulation.SaveTexture(merged, "merged");
        Assert.True(File.Exists(Path.Combine(folder, "GeneratedImages", "merged.png")));

        var input = InputHelpers.Instance;
        Player.MouseButton = true;
        // Setting the mouse position switches automation on; from then on, button state comes from
        // PressMouse and ReleaseMouse.
        input.MousePosition = new Vector3(5, 6, 0);
        Assert.True(input.AutomationEnabled);
        Assert.Equal(5f, input.MousePosition.x);
        input.PressMouse();
        Assert.True(input.GetMouseButton(0));
        input.ReleaseMouse();
        Assert.False(input.GetMouseButton(0));
        input.AutomationEnabled = false;
        // With automation off, the button reads Player.MouseButton again, which is still true.
        Assert.True(input.GetMouseButton(0));
    }

    /// <summary>
    /// Floats equal within 1e-4; every hash is 0, so values that compare equal can never hash
    /// apart.
    /// </summary>
    private class FloatComparer : IEqualityComparer<float>
    {
        public bool Equals(float a, float b) { return Math.Abs(a - b) < 1e-4; }
        public int GetHashCode(float f) { return 0; }
    }
}
