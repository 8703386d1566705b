/*
 * Drives the app through the Game and Player harness by launching, clicking named UI paths,
 * dragging, touching and stepping frames, then asserts on the recorded shader passes, dialog and
 * toggle state, UI labels and captured log text. The tests share static state on Player (Passes,
 * MouseButton, DataPath), so some of them reset or set it before acting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules and branches that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void EveryPassAndImageMaterialFindsItsShaderAndTheShaderDeclaresWhatIsSet()
    {
        // Keys each shader file's text by the name in its Shader "..." header; two files with the
        // same name make ToDictionary throw.
        var shaders = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Shaders"), "*.shader")
            .Select(File.ReadAllText)
            .ToDictionary(text => Regex.Match(text, "Shader \"([^\"]+)\"").Groups[1].Value);
        var uses = new List<Tuple<string, ICollection<string>>>();
        // Snapshots the shader and property names of the current passes and of the Fluid image's
        // material, so each state reached below adds its uses.
        Action collect = () =>
        {
            uses.AddRange(Player.Passes.Select(p => Tuple.Create(p.Shader, (ICollection<string>)p.Properties.Keys)));
            var material = Game.Get<RawImage>("Fluid").material;
            uses.Add(Tuple.Create(material.shader.name, (ICollection<string>)material.Properties.Keys));
        };
        Game.Launch();
        collect();
        // Presets 0 to 8 are each sampled twice, once after an idle frame and once after a drag,
        // so the splat passes are recorded as well as the resting ones.
        for (int preset = 0; preset < 9; preset++)
        {
            // Releases the button left down by the previous drag before the next click.
            Player.MouseButton = false;
            Game.Click("FluidTypeToggles/" + preset);
            Game.Frames(1);
            collect();
            Game.Drag(300, 400, 20, 20);
            collect();
        }
        // The Debug launch adds the debug render passes, which the normal launch does not reach.
        Game.Launch("Debug");
        Game.Click("DebugShaders/RenderDebug");
        Game.Click("DebugShaders/ApplyDebugShader");
        uses.AddRange(Player.Passes.Select(p => Tuple.Create(p.Shader, (ICollection<string>)p.Properties.Keys)));

        // Every shader file must be used by at least one recorded pass or material.
        Assert.Empty(shaders.Keys.Except(uses.Select(use => use.Item1)));
        foreach (var use in uses)
        {
            Assert.True(shaders.ContainsKey(use.Item1), use.Item1);
            // The property block is the text before CGPROGRAM; a shader without CGPROGRAM makes
            // IndexOf return -1 and Substring throw.
            var properties = shaders[use.Item1].Substring(0, shaders[use.Item1].IndexOf("CGPROGRAM"));
            foreach (var property in use.Item2)
            {
                // Each property must be declared at an eight-space indent followed by " (", for
                // example "        _Position (".
                Assert.Contains("        " + property + " (", properties);
            }
        }
    }

    [Fact]
    public void UpgradeDialogStaysOpenWhileEitherLockedChoiceIsSelectedAndNeverOpensWithPro()
    {
        Game.Launch();
        // Color 7 remains selected when type 0 is picked, so the dialog stays open until color 0
        // replaces it.
        Game.Click("FluidColorGrid/7");
        Game.Click("FluidTypeToggles/5");
        Game.Click("FluidTypeToggles/0");
        Assert.True(Game.DialogShown("ProVersionDialog"));
        Game.Click("FluidColorGrid/0");
        Assert.False(Game.DialogShown("ProVersionDialog"));

        Game.Click("FluidTypeToggles/6");
        Game.Click("FluidColorGrid/8");
        Game.Click("FluidColorGrid/1");
        Assert.True(Game.DialogShown("ProVersionDialog"));
        Game.Click("FluidTypeToggles/2");
        Assert.False(Game.DialogShown("ProVersionDialog"));

        // Lets the next store purchase succeed, so after buying, choices 7 and 9 open no dialog,
        // leave ProVersionSelected false and keep toggle 7 on.
        SoomlaStore.PayNextPurchase();
        FlowPlayStore.FindInScene().BuyFlowPlayPro(response => Assert.Equal(PurchaseResponseKind.SUCCESS, response.ResponseKind));
        Game.Click("FluidTypeToggles/7");
        Game.Click("FluidColorGrid/9");
        Assert.False(Game.DialogShown("ProVersionDialog"));
        Assert.False(GlobalFlags.ProVersionSelected);
        Assert.True(Game.Get<Toggle>("FluidTypeToggles/7").isOn);
    }

    [Theory]
    [InlineData(11, false)]
    [InlineData(9, true)]
    public void FreeTrialLastsTenDays(int daysAgo, bool running)
    {
        string folder = Game.NewDataFolder();
        Player.DataPath = folder;
        // The start date is stored as file-time ticks; 9 and 11 days ago fall on either side of
        // the ten-day limit.
        PlayerPrefs.SetString("TrialVersionStartDate", DateTime.Now.AddDays(-daysAgo).ToFileTime().ToString());
        Game.Launch(dataFolder: folder);
        Assert.Equal(running, FlowPlayStore.HasProVersion);
        Assert.Equal(running, Game.Get<Button>("FreeTrialButton").interactable);
        Assert.Equal(running ? "FREE Trial: share on Facebook" : "FREE Trial Expired", Game.Get<Text>("FreeTrialButton/Label").text);
        Assert.Equal(!running, Game.ProBadgeShown("FluidTypeToggles/4"));
    }

    [Theory]
    [InlineData("0", false)]
    [InlineData("2", false)]
    [InlineData("1", true)]
    public void RatePromptStopsForGoodOnlyForAnswersZeroAndTwo(string answer, bool asksAgain)
    {
        string folder = Game.NewDataFolder();
        var prompts = new List<int>();
        // All ten launches share one data folder, so the prompt count carries over, and each
        // launch sets the answer in setUp beforehand.
        for (int launch = 1; launch <= 10; launch++)
        {
            string log = Game.CaptureLog(() => Game.Launch(dataFolder: folder, setUp: () => NativeToolkit.RateAppAnswer = answer));
            if (log.Contains("[Rate This App]"))
            {
                prompts.Add(launch);
            }
        }
        // The prompt comes on launch 5, and only answer "1" brings it back on launch 10.
        Assert.Equal(asksAgain ? new[] { 5, 10 } : new[] { 5 }, prompts);
    }

    [Fact]
    public void ManipulatorsIgnoreTheMenuBarAndTheOutsideOfTheFluid()
    {
        Game.Launch();
        // A drag at y 30 and one at y 740 both start outside the fluid area, which the splat test
        // below measures as 725 high.
        Game.Drag(300, 30, 20, 20);
        Assert.DoesNotContain(Game.PassNames(), name => name.Contains("Splat"));
        Player.MouseButton = false;
        Game.Frames(1);
        Game.Drag(300, 740, 20, 20);
        Assert.DoesNotContain(Game.PassNames(), name => name.Contains("Splat"));
    }

    [Fact]
    public void SeveralFingersSplatOnceEachAtTheirOwnPositionWithTheDeltaDoubled()
    {
        Game.Launch();
        // Two fingers go down at (200, 400) and (400, 400), then each moves by (10, 10).
        Program.Touch(200, 400, 400, 400);
        Game.Frames(1);
        Program.Touch(210, 410, 410, 410);
        Game.Frames(1);
        var particles = Game.Passes("AddParticleSplat").Select(p => (Vector4)p.Properties["_Position"]).ToArray();
        var velocities = Game.Passes("AddVelocitySplatX").Select(p => (Vector4)p.Properties["_Position"]).ToArray();
        Assert.Equal(2, particles.Length);
        Assert.Equal(2, velocities.Length);
        Assert.Equal(2, Game.Passes("AddVelocitySplatY").Length);
        for (int finger = 0; finger < 2; finger++)
        {
            // Fingers end at x 210 and 410. Positions are scaled by 600 by 725, so 210/600 = 0.35,
            // and the velocity x is 230/600 ≈ 0.383.
            float x = 210 + 200 * finger;
            Assert.Equal(x / 600, particles[finger].x, 3);
            Assert.Equal(410f / 725, particles[finger].y, 3);
            // The velocity lands at the end of the finger's move, which counts twice.
            Assert.Equal((x + 20) / 600, velocities[finger].x, 3);
            Assert.Equal(430f / 725, velocities[finger].y, 3);
        }
        // Touching with no points lifts every finger, so the next frame records no splat.
        Program.Touch();
        Game.Frames(1);
        Assert.DoesNotContain(Game.PassNames(), name => name.Contains("Splat"));
    }

    [Fact]
    public void TheHostRefusesABadOptionValue()
    {
        // The host returns exit code 2 for an unknown language and for a non-numeric screen value.
        Assert.Equal(2, Game.Host("--language", "Klingon"));
        Assert.Equal(2, Game.Host("--screen", "wide", "800"));
    }

    [Fact]
    public void ResizingThePhysicsCopiesEveryFieldAndCloningRefusesTheSameSize()
    {
        var physics = new FluidPhysics();
        physics.SetSize(32, 32);
        // Keeps the 32-wide velocity texture so its copy can be picked out after the resize.
        var oldVelocity = physics.VelocityXTexture.ConvertToRenderTexture();
        Player.Passes.Clear();
        // Setting the same size again records no passes.
        physics.SetSize(32, 32);
        Assert.Empty(Player.Passes);

        physics.SetSize(64, 64);
        var copies = Game.Passes("CopyTexture");
        // The resize makes five CopyTexture passes, each into a 64-wide target, and the velocity
        // copy sets _WriteEncodedMin to -1.
        Assert.Equal(5, copies.Length);
        Assert.All(copies, copy => Assert.Equal(64, copy.Destination.width));
        var velocityCopy = Assert.Single(copies, copy => copy.Source == oldVelocity);
        Assert.Equal(-1f, (float)velocityCopy.Properties["_WriteEncodedMin"]);
        Assert.Equal(64, physics.VelocityXTexture.Width);

        // Cloning to the texture's current 64 by 64 size throws ArgumentException.
        Assert.Throws<ArgumentException>(() => physics.PressureTexture.CloneWithSizeAndRelease(64, 64));
    }
}
