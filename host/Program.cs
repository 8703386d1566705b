/*
 * Parses command-line options into static Player settings, loads one of three scenes through
 * Scenes.Load and runs one frame. It then reads standard input line by line, splits each line on
 * spaces and hands the words to Run, until input ends or Player.Quitting is set. Commands move the
 * simulated mouse, press keys, set touches, resize the screen, advance frames, click UI elements
 * found by slash-separated paths, or print a text snapshot of the UI and GPU passes. All of this
 * state lives in Player, which the scene scripts read during frames. Bad options end the program
 * with exit code 2, while a bad command prints a line starting with "?" and reading continues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Unity player's part: builds the scene, runs one frame, then turns typed lines into input
/// and frames until the input ends or the app quits.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "Main";
        // The default data folder is set before the options are read, so a later --data replaces
        // it.
        Player.DataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FluidHost");
        try
        {
            // Each option takes its values through args[++i]. If an option is last and has no
            // value, the index runs past the array, and the IndexOutOfRangeException is caught
            // below as a usage error.
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--scene":
                        // The scene name is checked here, so a bad name gives the usage text
                        // rather than reaching the unknown-scene error in Scenes.Load.
                        scene = args[++i];
                        if (scene != "Main" && scene != "Debug" && scene != "Store")
                        {
                            throw new ArgumentException("unknown scene: " + scene);
                        }
                        break;
                    // Enum.Parse ignores case here, so english and English both give
                    // SystemLanguage.English. A name outside the enum throws ArgumentException.
                    case "--language": Player.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i], true); break;
                    case "--max-texture-size": Player.MaxTextureSize = int.Parse(args[++i]); break;
                    // --screen takes two values, width then height; "--screen 800 1280" sets both.
                    case "--screen": Player.ScreenWidth = int.Parse(args[++i]); Player.ScreenHeight = int.Parse(args[++i]); break;
                    case "--data": Player.DataPath = args[++i]; break;
                    // The value is parsed as an int and turned back into text, so only whole
                    // numbers pass: 07 is stored as "7", and x gives a usage error.
                    case "--answer": NativeToolkit.RateAppAnswer = int.Parse(args[++i]).ToString(); break;
                    default: throw new ArgumentException("unknown option: " + args[i]);
                }
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
        {
            // Only argument, format, overflow and index errors lead to this usage text and exit
            // code 2; any other exception leaves Main uncaught.
            Console.Error.WriteLine("usage: host [--scene Main|Debug|Store] [--language NAME] [--max-texture-size N] [--screen W H] [--data DIR] [--answer N]");
            return 2;
        }
        Scenes.Load(scene);
        // A frame has already run when the first command is read.
        Player.RunFrame();
        string line;
        // Quitting is checked before each read, so a command that makes the app quit stops the
        // loop with no further reads. End of input, where ReadLine gives null, also stops it.
        while (!Player.Quitting && (line = Console.ReadLine()) != null)
        {
            try
            {
                // Trim and RemoveEmptyEntries turn a blank line into an empty array, which Run
                // ignores, and several spaces in a row separate words like one.
                Run(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException)
            {
                // A bad command is reported and skipped. A missing word shows up as an index error
                // and a non-number as a format error. An OverflowException from int.Parse is not
                // in this list, so it is not caught here.
                Console.WriteLine("? " + e.Message);
            }
        }
        if (Player.Quitting)
        {
            // Printed only when the app asked to quit, not when input simply ran out.
            Console.WriteLine("Application quit");
        }
        return 0;
    }

    /// <summary>
    /// The first word picks the command and the rest are its arguments. Missing or malformed
    /// arguments throw, and Main's loop reports the exception.
    /// </summary>
    private static void Run(string[] words)
    {
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "frames":
                // The loop stops early if a frame makes the app quit. A count of 0 or less runs no
                // frame.
                for (int n = int.Parse(words[1]); n > 0 && !Player.Quitting; n--)
                {
                    Player.RunFrame();
                }
                break;
            // down and move are the same command: both set the position and hold the button. A
            // drag is therefore down, then several moves, then up.
            case "down":
            case "move":
                Player.MousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                Player.MouseButton = true;
                break;
            case "up":
                // Releasing leaves the mouse position where it was.
                Player.MouseButton = false;
                break;
            case "click":
                Click(words[1]);
                break;
            case "key":
                // The key is only added to Player.KeysDown here. Parsing ignores case, so escape
                // names KeyCode.Escape.
                Player.KeysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                break;
            case "screen":
                Player.ScreenWidth = int.Parse(words[1]);
                Player.ScreenHeight = int.Parse(words[2]);
                // Layout runs again so the Main scene's rectangles follow the new size. In the
                // other scenes it finds none of its objects and changes nothing.
                Scenes.Layout();
                break;
            case "touch":
                // Every word after touch is a coordinate. A bare touch gives an empty array, which
                // lifts all fingers.
                Touch(words.Skip(1).Select(float.Parse).ToArray());
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                throw new ArgumentException("unknown command: " + words[0]);
        }
    }

    /// <summary>
    /// A GameObject's name as GameObject.Find takes it, then child names or child indexes.
    /// </summary>
    public static GameObject FindPath(string path)
    {
        // The first name goes to GameObject.Find, so it must name an active object. Each later
        // segment steps down one child.
        var names = path.Split('/');
        var go = GameObject.Find(names[0]);
        if (go == null)
        {
            throw new ArgumentException("no active object named " + names[0]);
        }
        foreach (var name in names.Skip(1))
        {
            int index;
            var children = Enumerable.Range(0, go.transform.childCount).Select(go.transform.GetChild);
            // A numeric segment is read as a child index, never as a name; for example,
            // Canvas/MenuBar/0 in the Main scene is FluidTypeToggles, MenuBar's first child. A
            // name segment takes the first child with that name.
            var child = int.TryParse(name, out index) ? go.transform.GetChild(index) : children.FirstOrDefault(c => c.name == name);
            if (child == null)
            {
                throw new ArgumentException("no child named " + name + " in " + go.name);
            }
            go = child.gameObject;
        }
        return go;
    }

    public static void Click(string path)
    {
        var selectable = FindPath(path).GetComponent<Selectable>();
        if (selectable == null)
        {
            throw new ArgumentException(path + " is no Button or Toggle");
        }
        // Comparing Player.Passes before and after gives the passes caused by the click itself: 12
        // before and 15 after prints 3.
        int before = Player.Passes.Count;
        selectable.Click();
        Console.WriteLine("clicked " + path + ": " + (Player.Passes.Count - before) + " GPU passes");
    }

    /// <summary>
    /// Fingers down at these screen pixels (x, y pairs) from the next frame on, each moved by its
    /// distance from the same finger of the last touch; none lifts them all. The mouse follows the first.
    /// </summary>
    public static void Touch(params float[] coordinates)
    {
        // An odd count leaves a coordinate without its partner, so it is refused before anything
        // changes.
        if (coordinates.Length % 2 == 1)
        {
            throw new ArgumentException("touch takes X Y pairs");
        }
        var touches = new Touch[coordinates.Length / 2];
        for (int i = 0; i < touches.Length; i++)
        {
            var position = new Vector2(coordinates[2 * i], coordinates[2 * i + 1]);
            // deltaPosition is measured from the finger at the same index in the previous touch.
            // If the last touch had (10, 20) and now "15 25" arrives, the delta is (5, 5). A
            // finger with no earlier counterpart starts at zero.
            touches[i] = new Touch { position = position, deltaPosition = i < Player.Touches.Length ? position - Player.Touches[i].position : Vector2.zero };
        }
        // The whole array is replaced, so any finger that is not listed is lifted.
        Player.Touches = touches;
        if (touches.Length > 0)
        {
            // With no fingers, the mouse keeps its last position.
            Player.MousePosition = touches[0].position;
        }
    }

    /// <summary>
    /// Each active UI element with its text, image, state and the layout values scripts set, then
    /// the GPU passes since the last frame began, identical repeats counted.
    /// </summary>
    public static string Show()
    {
        // The first line gives the screen size and frame count. Each object after that gets one
        // line, listing the components found below in a fixed order.
        var lines = new List<string> { "screen " + Screen.width + "x" + Screen.height + ", frame " + Player.FrameCount };
        foreach (var go in Player.ActiveObjects())
        {
            var parts = new List<string>();
            var text = go.GetComponent<Text>();
            // Newlines are escaped so that each object stays on a single output line.
            if (text != null) parts.Add("text \"" + text.text.Replace("\n", "\\n") + "\"");
            var image = go.GetComponent<Image>();
            if (image != null) parts.Add("image " + (image.sprite == null ? "none" : image.sprite.name + " " + image.sprite.texture.width + "x" + image.sprite.texture.height) + (image.enabled ? "" : " (disabled)"));
            var raw = go.GetComponent<RawImage>();
            if (raw != null) parts.Add("texture " + (raw.texture == null ? "none" : raw.texture.ToString()) + ", material " + (raw.material == null ? "none" : raw.material.shader.name) + ", color " + raw.color);
            var selectable = go.GetComponent<Selectable>();
            if (selectable != null) parts.Add((selectable.interactable ? "interactable" : "not interactable"));
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) parts.Add(toggle.isOn ? "on" : "off");
            var fluid = go.GetComponent<FluidBehavior>();
            if (fluid != null) parts.Add("fluid " + (fluid.enabled ? "enabled" : "disabled") + (fluid.Pause ? ", paused" : "") + ", mode " + fluid.FluidRenderMode + ", " + fluid.DebugOutput.text);
            var animator = go.GetComponent<Animator>();
            // The dialog reads as shown when the slide trigger count is odd, so each setting flips
            // it. With no slide entry at all, it reads as hidden.
            if (animator != null) parts.Add(animator.Triggers.ContainsKey("slide") && animator.Triggers["slide"] % 2 == 1 ? "dialog shown" : "dialog hidden");
            var group = go.GetComponent<CanvasGroup>();
            if (group != null) parts.Add("alpha " + group.alpha.ToString("0.##"));
            var scaler = go.GetComponent<CanvasScaler>();
            if (scaler != null) parts.Add("reference resolution " + scaler.referenceResolution);
            var grid = go.GetComponent<GridLayoutGroup>();
            if (grid != null) parts.Add("grid " + grid.constraint);
            var scroll = go.GetComponent<ScrollRect>();
            if (scroll != null) parts.Add("scroll velocity " + scroll.velocity);
            // Objects with none of these components are left out of the listing.
            if (parts.Count > 0)
            {
                lines.Add(PathOf(go) + ": " + string.Join(", ", parts));
            }
        }
        lines.Add("GPU passes:");
        // Each pass becomes one string: the shader, the destination size and the properties that
        // are not textures. Passes that differ only in their textures therefore compare equal
        // below.
        var passes = Player.Passes.Select(pass => pass.Shader + " -> " + pass.Destination.width + "x" + pass.Destination.height + " "
            + string.Join(" ", pass.Properties.Where(p => !(p.Value is Texture)).Select(p => p.Key + "=" + p.Value))).ToList();
        // Only adjacent identical strings merge into one line with a count. A, A, A, B prints "A
        // x3" then B, but A, B, A stays as three lines.
        for (int i = 0; i < passes.Count; i++)
        {
            int repeats = 1;
            while (i + 1 < passes.Count && passes[i + 1] == passes[i])
            {
                repeats++;
                i++;
            }
            lines.Add("  " + passes[i] + (repeats > 1 ? " x" + repeats : ""));
        }
        // The trailing newline lets Console.Write end the last line.
        return string.Join("\n", lines) + "\n";
    }

    private static string PathOf(GameObject go)
    {
        // Walks up to the root and joins names with slashes, for example
        // Canvas/MenuBar/PauseButton.
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }
}
