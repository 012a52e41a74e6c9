// The start: plays Unity's part. Builds the scenes (Scenes), loads the first one, then reads commands from
// standard input, one a line, running frames between them; at the end of input the application quits.
//   example.exe [scene] [--android] [--seed N] [--data DIR] < commands.txt
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // UTF-8 without a byte order mark, so the output does not start with BOM bytes.
        Console.OutputEncoding = new UTF8Encoding(false);
        var scene = "mainmenu";
        var dataPath = "data";
        // Options may come in any order, and the last bare word becomes the scene. An unknown
        // --option, or --seed or --data with no value after it, prints usage and exits with code
        // 2. A non-numeric seed throws.
        for (var i = 0; i < args.Length; i++)
        {
            if (args[i] == "--android")
                Player.Platform = RuntimePlatform.Android;
            else if (args[i] == "--seed" && i + 1 < args.Length)
                Player.Seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
            else if (args[i] == "--data" && i + 1 < args.Length)
                dataPath = args[++i];
            else if (args[i].StartsWith("--"))
            {
                Console.Error.WriteLine("usage: example.exe [scene] [--android] [--seed N] [--data DIR] < commands.txt");
                return 2;
            }
            else
                scene = args[i];
        }
        Directory.CreateDirectory(dataPath);
        // The data folder is created if missing and passed on as an absolute path, so a relative
        // --data resolves against the current directory.
        Player.DataPath = Path.GetFullPath(dataPath);

        Scenes.Register();
        Player.LoadScene(scene);
        // Exit code 1 means the scene did not load; 0 is returned after a normal run.
        if (Player.LoadedScene == null)
            return 1;
        Player.RunFrame();

        string line;
        // Blank lines and lines starting with # are skipped without echo. The loop also ends when
        // a quit is requested from inside the game.
        while (!Player.IsQuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            if (line == "quit")
                break;
            // A failing command is printed and the loop goes on; no frame is run after it.
            try
            {
                Run(line);
                Player.RunFrame();
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        Player.Quit();
        return 0;
    }

    static void Run(string line)
    {
        var space = line.IndexOf(' ');
        var command = space < 0 ? line : line.Substring(0, space);
        var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        // command is the first word and rest is the trimmed remainder, split on spaces with empty
        // entries dropped. For example, "send A B c d" gives words A, B, c, d and the argument "c
        // d".
        var words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (command)
        {
            case "click":
                Click(rest, words);
                break;
            case "key":
                // Key names match KeyCode members ignoring case, so "space" works; an unknown name
                // throws and Main reports it.
                Player.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                break;
            case "wait":
                Player.Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "send":
                // Without ARG the method gets null.
                Player.SendMessage(words[0], words[1], words.Length > 2 ? string.Join(" ", words.Skip(2).ToArray()) : null);
                break;
            case "pause":
                Player.Pause(true);
                break;
            case "resume":
                Player.Pause(false);
                break;
            case "dump":
                Console.Write(Player.Dump());
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    // click X Y taps a world point; click NAME taps the active object NAME (its sprite or text), or else the
    // GUI button labelled NAME in the last frame.
    static void Click(string name, string[] words)
    {
        float x, y;
        // Two words that both parse as numbers are taken as world coordinates; anything else is
        // looked up as a name.
        if (words.Length == 2 && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
            float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            Player.TapWorld(new Vector3(x, y, 0));
            return;
        }

        var obj = GameObject.Find(name);
        if (obj != null)
        {
            // Taps the first exSprite in the object or its children, otherwise the first TextMesh,
            // otherwise the object's own position.
            Component target = obj.GetComponentInChildren<exSprite>();
            if (target == null)
                target = obj.GetComponentInChildren<TextMesh>();
            Player.TapWorld(target != null ? target.transform.position : obj.transform.position);
            return;
        }

        // When no GUI buttons are listed yet, a frame is run first so the lookup has labels to
        // search.
        if (Player.GuiButtons.Count == 0)
            Player.RunFrame();
        var button = Player.GuiButtons.FirstOrDefault(b => b.Text == name);
        if (button == null)
        {
            Console.WriteLine("click: no object or button " + name);
            return;
        }
        // The button rectangle's y counts down from the top, while the tap's y counts up from the
        // bottom. For example, a 100x40 button at (10, 20) on a 480-high screen is tapped at (60,
        // 440).
        Player.Tap(new Vector2(button.Rect.x + button.Rect.width / 2, Screen.height - (button.Rect.y + button.Rect.height / 2)));
    }
}
