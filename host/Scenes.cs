/*
 * Rebuilds each scene in code. Load resets the player's scene, builds Main, Debug or Store, sets
 * the Main rectangles and then starts the scene. Objects come from small helpers (Ui, Button,
 * Label, Image, Grid), and components are wired by assigning fields and adding click listeners at
 * build time. Tags are set where scripts look objects up by tag, as FlowPlayStore.FindInScene does
 * with FlowPlayStore. Main also registers two templates with Player under resource paths. Layout
 * reads Screen and the orientation helper, and can be rerun alone after a size change.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds what the app's scenes and prefabs hold, with the names, tags, values and button wiring
/// that the scene files would give them, then starts the scene as the player does.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Thickness in pixels of both the colour bar and the menu bar.
    /// </summary>
    private const float BarSize = 75;

    public static void Load(string scene)
    {
        // The order matters. Objects are created after NewScene. Rectangles are set after building
        // because SetRect looks objects up by name. StartScene comes last, once everything is
        // wired.
        Player.NewScene();
        if (scene == "Main")
        {
            BuildMain();
        }
        else if (scene == "Debug")
        {
            BuildDebug();
        }
        else if (scene == "Store")
        {
            // The Store scene is a single object whose own public methods each get a button.
            AddMethodButtons(Add<TestAndroidStore>(new GameObject("TestAndroidStore", typeof(RectTransform))));
        }
        else
        {
            throw new ArgumentException("Unknown scene: " + scene);
        }
        Layout();
        Player.StartScene();
    }

    /// <summary>
    /// Screen rectangles for the Main scene: the colour bar along the top (portrait) or right
    /// (landscape), the menu bar along the bottom or left over the fluid, the fluid everywhere else.
    /// </summary>
    public static void Layout()
    {
        // Example: if the helper reports portrait on an 800x1280 screen, the fluid is (0, 0, 800,
        // 1205), the menu bar (0, 0, 800, 75) over it, and the colour bar (0, 1205, 800, 75). In
        // landscape at 1280x800, the fluid is 1205 wide, the menu bar 75 wide at x 0, and the
        // colour bar at x 1205.
        float w = Screen.width, h = Screen.height;
        bool portrait = ScreenOrientationHelper.IsPortraitMode();
        Rect fluid = portrait ? new Rect(0, 0, w, h - BarSize) : new Rect(0, 0, w - BarSize, h);
        SetRect("Canvas", new Rect(0, 0, w, h));
        SetRect("FluidPanel", fluid);
        SetRect("Fluid", fluid);
        SetRect("MenuBar", portrait ? new Rect(0, 0, w, BarSize) : new Rect(0, 0, BarSize, h));
        SetRect("FluidColorScrollRect", portrait ? new Rect(0, h - BarSize, w, BarSize) : new Rect(w - BarSize, 0, BarSize, h));
    }

    private static void SetRect(string name, Rect rect)
    {
        // Names that are not found are skipped. The Debug and Store scenes have none of these
        // objects, so Layout leaves them untouched.
        var go = GameObject.Find(name);
        if (go != null)
        {
            go.GetComponent<RectTransform>().ScreenRect = rect;
        }
    }

    private static void BuildMain()
    {
        var canvas = Ui("Canvas", null);
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<ScreenOrientationLayoutManager>();

        // Fluid sits inside FluidPanel and is tagged Fluid. Its RawImage becomes the render
        // target.
        var fluidObject = Ui("Fluid", Ui("FluidPanel", canvas), "Fluid");
        var fluidImage = fluidObject.AddComponent<RawImage>();
        var fluid = fluidObject.AddComponent<FluidBehavior>();
        fluid.RenderTarget = fluidImage;
        fluid.LightDirection = fluidObject.AddComponent<LightDirectionService>();
        var gradients = Gradients();
        // The fluid starts with the first of the ten gradients. All ten go to the gradient buttons
        // further down.
        fluid.FluidGradient = gradients[0];

        var manipulators = Ui("FluidManipulators", canvas);
        var particles = Add<ParticlesManipulator>(Ui("ParticlesManipulator", manipulators));
        var velocity = Add<DirectionalVelocityManipulator>(Ui("DirectionalVelocityManipulator", manipulators));
        var pressure = Add<PressureManipulator>(Ui("PressureManipulator", manipulators));
        var rotational = Add<RotationalVelocityManipulator>(Ui("RotationalVelocityManipulator", manipulators));
        var color = Add<ColorSplatManipulator>(Ui("ColorSplatManipulator", manipulators));

        var dialog = Ui("Dialog", canvas, "Dialog");
        dialog.AddComponent<Animator>();
        var dialogService = dialog.AddComponent<DialogService>();
        Label("TitleText", dialog);
        Label("ContentText", dialog);
        // OK and Cancel both only hide the dialog.
        Label("OkText", Button("OkButton", dialog, dialogService.HideDialog));
        Label("CancelText", Button("CancelButton", dialog, dialogService.HideDialog));

        var proDialog = Ui("ProVersionDialog", canvas, "ProVersionService");
        proDialog.AddComponent<Animator>();
        var proVersion = proDialog.AddComponent<ProVersionService>();
        Label("ContentText", proDialog);
        Label("ErrorMessage", proDialog);
        Label("Label", Button("UpgradeButton", proDialog, proVersion.OnUpgrade));
        var freeTrial = Button("FreeTrialButton", proDialog, proVersion.OnFreeTrial);
        Label("Label", freeTrial);
        freeTrial.AddComponent<UpdateFreeTrialButton>();

        var screenshotSaved = Ui("ScreenshotSaved", canvas, "ScreenshotSaved");
        screenshotSaved.AddComponent<CanvasGroup>();
        screenshotSaved.AddComponent<ScreenshotSavedIndicatorService>();
        Label("Text", screenshotSaved);

        var fps = Label("FPSText", Ui("DebugPanel", canvas, "DebugPanel"));
        // The FPS label also serves as the fluid's debug output, which Show prints.
        fluid.DebugOutput = fps;

        // FlowPlayStore and Services have no parent, so they are root objects outside the Canvas.
        Ui("FlowPlayStore", null, "FlowPlayStore").AddComponent<FlowPlayStore>();
        var services = Ui("Services", null);
        services.AddComponent<TrialVersionService>();
        services.AddComponent<RateAppPrompt>();
        services.AddComponent<SetupDevice>();
        services.AddComponent<DontDestroyOnLoad>();

        var menuBar = Ui("MenuBar", canvas, "MenuBar");
        var types = Ui("FluidTypeToggles", menuBar);
        types.AddComponent<ToggleGroup>();
        var generateToggles = types.AddComponent<GenerateFluidTypeToggles>();
        generateToggles.TargetGrid = Grid(types, 70);
        generateToggles.Fluid = fluid;
        generateToggles.ParticlesManip = particles;
        generateToggles.VelocityManip = velocity;
        generateToggles.PressureManip = pressure;
        generateToggles.RotationalManip = rotational;
        generateToggles.ColorManip = color;

        PausePlayFluid pause = null;
        // The lambda reads pause when the click happens, not now, so it sees the component added
        // on the next line. The screenshot button below works the same way.
        var pauseButton = Button("PauseButton", menuBar, () => pause.TogglePausePlay());
        pause = pauseButton.AddComponent<PausePlayFluid>();
        pause.ImageBehavior = pauseButton.AddComponent<Image>();
        pause.PauseIcon = Icon("PauseIcon");
        pause.PlayIcon = Icon("PlayIcon");
        pause.ImageBehavior.sprite = pause.PauseIcon;
        ScreenshotService screenshot = null;
        screenshot = Add<ScreenshotService>(Button("ScreenshotButton", menuBar, () => screenshot.CaptureScreenshot()));

        var scrollRect = Ui("FluidColorScrollRect", canvas);
        var scroll = scrollRect.AddComponent<ScrollRect>();
        var grid = Ui("FluidColorGrid", scrollRect);
        var generateButtons = grid.AddComponent<GenerateFluidGradientButtons>();
        generateButtons.TargetGrid = Grid(grid, 64);
        generateButtons.FluidGradients = gradients;
        // Builds two scroll buttons, up first and then down. They get no listener here;
        // ScrollRectButton is handed each Button and the shared ScrollRect instead.
        foreach (var up in new[] { true, false })
        {
            var scrollButton = Button(up ? "ScrollUpButton" : "ScrollDownButton", scrollRect, null);
            var script = scrollButton.AddComponent<ScrollRectButton>();
            script.SourceButton = scrollButton.GetComponent<Button>();
            script.TargetScrollRect = scroll;
            script.ScrollUp = up;
        }

        // A template with no parent, tagged FluidTypeButton. Its Checked image becomes the
        // toggle's graphic, which shows when the toggle is on.
        var toggle = Ui("SetFluidTypeToggle", null, "FluidTypeButton");
        var toggleComponent = toggle.AddComponent<Toggle>();
        Image("Unchecked", toggle);
        toggleComponent.graphic = Image("Checked", toggle);
        Image("Masked", toggle);
        Image("ProVersionIcon", toggle);
        Player.RegisterPrefab("Prefabs/SetFluidTypeToggle", toggle);

        var gradientButton = Ui("FluidGradientButton", null);
        gradientButton.AddComponent<Image>();
        var setGradient = gradientButton.AddComponent<SetFluidGradient>();
        // A click calls SetGradient on the same object's SetFluidGradient.
        gradientButton.AddComponent<Button>().onClick.AddListener(setGradient.SetGradient);
        Image("ProVersionIcon", gradientButton);
        Player.RegisterPrefab("Prefabs/FluidGradientButton", gradientButton);
    }

    private static void BuildDebug()
    {
        var panel = Ui("DebugShaders", null);
        var debug = panel.AddComponent<DebugShaders>();
        // The Debug scene draws into a fixed 256x256 texture, whatever the screen size.
        debug.TargetTexture = new Texture2D(256, 256);
        debug.MeshRenderer = Ui("DebugMesh", panel).AddComponent<MeshRenderer>();
        debug.DebugOutput = Label("DebugOutput", panel);
        AddMethodButtons(debug);
    }

    /// <summary>
    /// A child button for each public method that the component declares, named after it.
    /// </summary>
    private static void AddMethodButtons(MonoBehaviour target)
    {
        // DeclaredOnly leaves out inherited methods, so only the component's own public instance
        // methods get buttons. Each must take no parameters and return nothing, or CreateDelegate
        // throws ArgumentException.
        foreach (var method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            Button(method.Name, target.gameObject, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method));
        }
    }

    private static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    private static GameObject Ui(string name, GameObject parent, string tag = "Untagged")
    {
        // Every UI object gets a RectTransform at creation, and its tag defaults to Untagged.
        var go = new GameObject(name, typeof(RectTransform)) { tag = tag };
        if (parent != null)
        {
            // worldPositionStays is false, so the child keeps its local values under the new
            // parent.
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    private static GameObject Button(string name, GameObject parent, UnityAction onClick)
    {
        var go = Ui(name, parent);
        var button = go.AddComponent<Button>();
        // A null listener is allowed for buttons that scripts wire themselves.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return go;
    }

    private static Text Label(string name, GameObject parent)
    {
        return Ui(name, parent).AddComponent<Text>();
    }

    private static Image Image(string name, GameObject parent)
    {
        return Ui(name, parent).AddComponent<Image>();
    }

    private static GridLayoutGroup Grid(GameObject go, float cellSize)
    {
        var grid = go.AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(cellSize, cellSize);
        // Cells are square, with 6 pixels of spacing between rows and none between columns.
        grid.spacing = new Vector2(0, 6);
        return grid;
    }

    /// <summary>
    /// Missing art: a blank sprite.
    /// </summary>
    private static Sprite Icon(string name)
    {
        // Each icon is a new blank 64x64 texture, so icons are told apart only by name.
        var sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    private static Gradient[] Gradients()
    {
        var colours = new[]
        {
            new[] { "000000", "7a0a00", "ff5a00", "ffd000", "ffffff" },
            new[] { "000000", "002a7a", "0080ff", "80e0ff", "ffffff" },
            new[] { "000000", "0a4a00", "30c000", "c0ff40", "ffffff" },
            new[] { "000000", "4a007a", "c000ff", "ff80ff", "ffffff" },
            new[] { "000000", "303030", "808080", "c0c0c0", "ffffff" },
            new[] { "000000", "7a004a", "ff0060", "ffa0c0", "ffffff" },
            new[] { "000000", "004a4a", "00c0c0", "a0ffff", "ffffff" },
            new[] { "000000", "ff0000", "ffff00", "00ff00", "0000ff" },
            new[] { "000000", "3a2000", "a06020", "e0c080", "ffffff" },
            new[] { "ffffff", "ffd000", "ff5a00", "7a0a00", "000000" },
        };
        return colours.Select(keys =>
        {
            var gradient = new Gradient();
            // The five keys are evenly spaced at i / 4: positions 0, 0.25, 0.5, 0.75 and 1.
            gradient.colorKeys = keys.Select((hex, i) => new GradientColorKey(Hex(hex), i / (keys.Length - 1f))).ToArray();
            // Alpha rises from 0 at the start to 1 at 0.3, and stays opaque after that.
            gradient.alphaKeys = new[] { new GradientAlphaKey(0, 0), new GradientAlphaKey(1, 0.3f) };
            return gradient;
        }).ToArray();
    }

    private static Color Hex(string hex)
    {
        // Reads the RRGGBB pairs as base-16 bytes scaled to 0..1, so ff5a00 gives (1, 0.353, 0).
        // This three-argument Color constructor sets alpha to 1.
        return new Color(Convert.ToInt32(hex.Substring(0, 2), 16) / 255f, Convert.ToInt32(hex.Substring(2, 2), 16) / 255f, Convert.ToInt32(hex.Substring(4, 2), 16) / 255f);
    }
}
