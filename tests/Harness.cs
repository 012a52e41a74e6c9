// Shared driver of the tests: the example's scenes in this process through the engine stand-in's Player
// hook, or the built example as a child process for whatever needs a fresh start.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Log = new StringWriter();
    private readonly TextWriter _console = Console.Out;
    private readonly System.Collections.Generic.List<string> _dirs = new System.Collections.Generic.List<string>();
    protected string Data;

    protected GameTest()
    {
        Console.SetOut(Log);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        foreach (var dir in _dirs)
            try { Directory.Delete(dir, true); } catch (IOException) { }
    }

    protected string NewDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        _dirs.Add(dir);
        return dir;
    }

    /// <summary>A fresh start in this process: statics reset as the game resets them, saves cleared.</summary>
    protected void Load(string scene, string lang = "en_US.UTF-8", Action setup = null)
    {
        Environment.SetEnvironmentVariable("LANG", lang);
        Player.Reset();
        Player.DataPath = Data = NewDir();
        Player.Seed = 7;
        LevelSettings.LevelIndex = 0;
        MachedBlocks.Count = ComboText.Count = 0;
        TweetNano.IsPaused = false;
        GameSaves.Inst.ClearSaves();
        GameSaves.Inst.IsMusicOn = true;
        if (setup != null)
            setup();
        Scenes.Register();
        Player.LoadScene(scene);
        Player.RunFrame();
    }

    protected static GameObject Obj(string name)
    {
        var obj = GameObject.Find(name);
        Assert.True(obj != null, name + " not found");
        return obj;
    }

    protected static string Text(string name)
    {
        return Obj(name).GetComponent<TextMesh>().text;
    }

    protected static bool Shown(GameObject obj)
    {
        return obj.renderer.enabled;
    }

    /// <summary>Taps the object as the example's "click NAME" does: its sprite, or else itself.</summary>
    protected static void Click(string name)
    {
        var obj = Obj(name);
        var sprite = obj.GetComponentInChildren<exSprite>();
        Player.TapWorld(sprite != null ? sprite.transform.position : obj.transform.position);
    }

    /// <summary>Taps the GUI button of the last frame labelled so.</summary>
    protected static void ClickGui(string label)
    {
        var rect = Player.GuiButtons.First(b => b.Text == label).Rect;
        Player.Tap(new Vector2(rect.x + rect.width / 2, Screen.height - (rect.y + rect.height / 2)));
    }

    protected static void Until(Func<bool> condition, float seconds = 8)
    {
        for (var frames = (int)(seconds * 60); !condition(); frames--)
        {
            Assert.True(frames > 0, "timed out");
            Player.RunFrame();
        }
    }

    protected static Level Level
    {
        get { return Obj("Level").GetComponent<Level>(); }
    }

    /// <summary>The blocks under "BlockController" by row and column.</summary>
    protected static BlockBehavior[,] Board()
    {
        var parent = Obj("BlockController").transform;
        var blocks = Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<BlockBehavior>())
                               .Where(b => b != null && b.gameObject.active).ToList();
        var board = new BlockBehavior[blocks.Max(b => b.Row) + 1, 6];
        foreach (var block in blocks)
            board[block.Row, block.Column] = block;
        return board;
    }

    /// <summary>Lays the board through BlockBehavior.SetProperties: one string a row, two characters a cell,
    /// c/s/t = corner/straight/T (upper case = fixed) and the rotation count, ".." = empty; missing rows
    /// are empty.</summary>
    protected static BlockBehavior[,] Lay(params string[] rows)
    {
        var board = Board();
        for (var r = 0; r < board.GetLength(0); r++)
            for (var c = 0; c < 6; c++)
            {
                var cell = r < rows.Length && rows[r].Length > c * 2 ? rows[r].Substring(c * 2, 2) : "..";
                var image = "cst".IndexOf(char.ToLower(cell[0])) + 1;
                board[r, c].SetProperties(false, char.IsUpper(cell[0]), image == 0, Math.Max(image, 1), image == 0 ? 0 : cell[1] - '0');
            }
        return board;
    }

    protected static string FrameOf(Component block)
    {
        return block.GetComponent<exSprite>().GetCurrentElement().name;
    }

    protected static void TapBlock(BlockBehavior block)
    {
        Player.TapWorld(block.transform.position);
    }

    /// <summary>Runs the built example with commands on stdin; returns its output.</summary>
    protected static string Run(string args, string data, string lang, params string[] commands)
    {
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example.exe");
        if (!File.Exists(exe))
            exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../example/bin/Debug/net48/example.exe"));
        var info = new ProcessStartInfo("mono", string.Format("\"{0}\" {1} --data \"{2}\"", exe, args, data))
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = data
        };
        info.EnvironmentVariables["LANG"] = lang;
        using (var process = Process.Start(info))
        {
            var output = process.StandardOutput.ReadToEndAsync();
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            if (!process.WaitForExit(30000))
            {
                process.Kill();
                Assert.Fail("example timed out");
            }
            return output.Result;
        }
    }
}
