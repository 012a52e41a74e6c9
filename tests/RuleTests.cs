// The game's rules, related cases grouped, one path each.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>
    /// True while a block is in either animation state of a running chain; the tests use it to tell
    /// a chain still in progress from one whose blocks are spent.
    /// </summary>
    static bool Running(BlockBehavior block)
    {
        return block.GetState() == BlockState.WaitAnim || block.GetState() == BlockState.ElectricAnim;
    }

    [Fact]
    public void ChainRunsOnlyWhenItReachesBothEdgesAndStaysUnchangedThroughTheWait()
    {
        Load("level1");
        var b = Lay("s0s0s0s0s0..");
        Player.Wait(1);
        Assert.Equal(BlockState.Connected, b[0, 4].GetState());
        Assert.Equal("kub_02_1", FrameOf(b[0, 4]));
        Assert.Equal(0, MachedBlocks.Count);

        b = Lay("s0s0s0s0s0s0");
        Player.Wait(0.2f);
        // Turning the fourth block 0.2 seconds into the wait breaks the chain. The left part stays
        // Connected while the cells beyond the break fall back to Normal.
        TapBlock(b[0, 3]);
        Player.Wait(1);
        Assert.Equal(0, MachedBlocks.Count);
        Assert.Equal(BlockState.Connected, b[0, 2].GetState());
        Assert.Equal(BlockState.Normal, b[0, 5].GetState());
        Assert.Equal("kub_blue_02", FrameOf(b[0, 5]));

        b = Lay("s0s0s0s0s0s0");
        Player.Wait(0.55f);
        Assert.Equal(0, MachedBlocks.Count);
        Player.Wait(0.1f);
        Assert.Equal(1, MachedBlocks.Count);
        Assert.All(Enumerable.Range(0, 6), c => Assert.True(Running(b[0, c])));
        // The exit counter has not moved yet, because it only counts a chain once its animation
        // ends.
        Assert.Equal("0/3", Text("TextTillEnd"));

        // During its wait the upper chain comes to touch the lower one's spent blocks: it waits for them.
        b = Lay("s0t0s0s0s1s0", "..s0", "s0t2s0s0s0s0");
        // Tapping b[0, 4] turns its "s1" block and completes the upper chain, but only after the
        // lower chain has started to spend its blocks.
        Until(() => b[2, 0].GetState() == BlockState.AfterAnim);
        TapBlock(b[0, 4]);
        Until(() => b[2, 1].GetState() == BlockState.AfterAnim);
        TapBlock(b[1, 1]);
        Until(() => Text("TextTillEnd") == "2/3");
        // The overlap must run through without any exception being logged.
        Assert.DoesNotContain("Exception", Log.ToString());
    }

    [Fact]
    public void ChainsRunTogetherAndOnlyTwoExitsOrMoreMakeACombo()
    {
        Load("level1");
        var b = Lay("s0s0s0s0s0s0", "", "s0s0s0s0s0t0", "..........c2");
        Until(() => MachedBlocks.Count > 0);
        // Both full rows are matched in the same frame.
        Assert.Equal(2, MachedBlocks.Count);
        Until(() => !Running(b[0, 5]));
        Assert.Equal(1, MachedBlocks.Count);
        // Once the first chain ends, the counter reads 2/3, but no combo text appears yet.
        Assert.Equal("2/3", Text("TextTillEnd"));
        Assert.Null(GameObject.Find("TextCombo(Clone)"));
        // The combo text appears only after the branching chain ends. The score of 5000 includes
        // the 2000 bonus shown in that text.
        Until(() => MachedBlocks.Count == 0);
        Assert.Equal("3/3", Text("TextTillEnd"));
        Assert.Equal("5000", Text("TextScores"));
        Assert.Equal("COMBO !\n+2000", Text("TextCombo(Clone)"));
    }

    [Fact]
    public void RotateBlockRefusesFixedEmptyAndAnimatingBlocks()
    {
        Load("level1");
        // An uppercase letter lays a fixed block, which is drawn with the fixed frame.
        var b = Lay("S1..s0");
        Player.RunFrame();
        Assert.Equal("kub_fixed_blue_02", FrameOf(b[0, 0]));
        Assert.Equal("kub_none", FrameOf(b[0, 1]));
        // Fixed blocks and empty cells both refuse to turn.
        Assert.False(b[0, 0].RotateBlock());
        Assert.False(b[0, 1].RotateBlock());
        Assert.True(b[0, 2].RotateBlock());
        Assert.Equal(BlockState.Rotating, b[0, 2].GetState());
        // A block that is already rotating refuses a second turn until its 0.2-second tween ends.
        Assert.False(b[0, 2].RotateBlock());
        Player.Wait(0.2f);
        // The fixed block's count of 1 comes from its "S1" layout, since its turn was refused. The
        // "s0" block reaches 1 through its one completed turn.
        Assert.Equal(1, b[0, 0].GetBlockInfo().RotationCount);
        Assert.Equal(1, b[0, 2].GetBlockInfo().RotationCount);
        Assert.Equal(BlockState.Normal, b[0, 2].GetState());
        Assert.True(b[0, 2].RotateBlock());
    }

    [Fact]
    public void OnlyABetterScoreIsSavedAndLevelsOpenAfterAScoredOne()
    {
        Load("level1", setup: () =>
        {
            // The setup runs before the scene loads, so the level starts with these saved scores
            // in place.
            LevelSettings.LevelIndex = 14;
            GameSaves.Inst.SetLevelScore(14, 90000);
            GameSaves.Inst.SetLevelScore(13, 3000);
            GameSaves.Inst.Save();
        });
        Assert.Equal("3000", Text("TextScores")); // the saved total less this level's best
        Assert.Equal("0/17", Text("TextTillEnd"));
        Lay("s0s0s0s0s0t0", "..........t3", "..........c2");
        // This layout adds 7500 points, taking the display from 3000 to 10500.
        Until(() => Text("TextTillEnd") == "3/17");
        Assert.Equal("10500", Text("TextScores"));
        Level.LevelManager.CompleteLevel();
        // The save file is read straight from disk to check what CompleteLevel wrote.
        var saved = BinarySaver.Load<GameSaves.GameInfo>(Data + "/user.dat");
        // 7500 is below the stored 90000, so the best score is kept, and the other level's score
        // is left as it was.
        Assert.Equal(90000, saved.GetLevelScore(14));
        Assert.Equal(3000, saved.GetLevelScore(13));
        // With scores stored for levels 13 and 14, levels 0 and 14 read as open, while 13 and 15
        // stay locked.
        Assert.False(saved.IsLevelLocked(0));
        Assert.True(saved.IsLevelLocked(13));
        Assert.False(saved.IsLevelLocked(14));
        Assert.True(saved.IsLevelLocked(15));

        // The win screen slides in, and its buttons are used only once it rests at x 0.
        Until(() => Obj("WinScreen").transform.position.x == 0);
        Assert.False(Shown(Obj("WinScreenButNext").transform.GetChild(0).gameObject)); // no Next after the 15th level
        Player.Wait(0.6f);
        Click("WinScreenButExit");
        Player.Wait(0.5f);
        Assert.Equal("selectlevel", Player.LoadedScene);
    }

    [Fact]
    public void GameIsOverAtPower100OnlyWhenNoChainRuns()
    {
        Load("level1");
        var b = Lay("s0s0s0s0s0s0");
        // At this speed, power passes 100 within half a second, while the row is still waiting to
        // run.
        Level.PowerSpeed = 20;
        Player.Wait(0.5f);
        Assert.True(Level.Power >= 100);
        // While a chain is matched, the game does not end, even though power is past 100.
        Until(() => MachedBlocks.Count == 1);
        Player.Wait(1);
        var state = (System.Func<GameplayState>)(() => Level.LevelManager.GetState());
        Assert.Equal(GameplayState.Game, state());
        Assert.Null(GameObject.Find("PanelSettings"));

        // The game ends only once the chain finishes and no match remains.
        Until(() => state() == GameplayState.Pause);
        Assert.Equal(0, MachedBlocks.Count);
        Assert.True(Shown(Obj("SpriteGameOver")));
        // The Resume button is hidden, so the player cannot continue from game over.
        Assert.False(Shown(Obj("ButResume").transform.GetChild(0).gameObject));
        Assert.Contains("&dp=game_over&", Log.ToString());
        Player.Wait(0.5f);
        // Neither Escape nor a tap on the world leaves the game-over pause.
        Player.PressKey(KeyCode.Escape);
        Player.TapWorld(new Vector3(0, 320, 0));
        Player.Wait(0.5f);
        Assert.Equal(GameplayState.Pause, state());

        // Restart resets power below 1 and removes the old board, so the earlier block compares
        // equal to null through Unity's overloaded == for destroyed objects.
        Click("ButRestart");
        Player.Wait(0.5f);
        Assert.Equal(GameplayState.Game, state());
        Assert.True(Level.Power < 1);
        Assert.True(b[0, 0] == null);
    }

    [Fact]
    public void ConfigurationIsMadeWhenMissingReadWhenValidAndKeptWhenBroken()
    {
        string[] commands = { "pause", "click -200 340", "dump" };
        var missing = NewDir();
        // The first run starts in a directory with no config.xml, so a default file is written
        // with these values.
        var output = Run("selectlevel", missing, "C", commands);
        var xml = File.ReadAllText(missing + "/config.xml");
        foreach (var value in new[] { "EnableScreen>1<", "EnableTcp>0<", "TcpHost>192.168.1.33<", "TcpPort>444<" })
            Assert.Contains(value, xml);
        Assert.Contains("label \"Starting exiting...\"", output);

        var valid = NewDir();
        xml = "<ConfigurationInfo><DebuggingIsEnableScreen>0</DebuggingIsEnableScreen><DebuggingIsEnableTcp>0</DebuggingIsEnableTcp></ConfigurationInfo>";
        File.WriteAllText(valid + "/config.xml", xml);
        // A valid file is read as it is: the label stays empty and the file is not rewritten.
        output = Run("selectlevel", valid, "C", commands);
        Assert.Contains("label \"\"", output);
        Assert.Equal(xml, File.ReadAllText(valid + "/config.xml"));

        var broken = NewDir();
        File.WriteAllText(broken + "/config.xml", "<ConfigurationInfo>");
        // Unreadable XML is logged as an error and shown in the label. The file is left untouched
        // rather than replaced with defaults.
        output = Run("selectlevel", broken, "C", commands);
        Assert.Contains("ERROR: System.InvalidOperationException", output);
        Assert.Contains("label \"System.InvalidOperationException", output);
        Assert.Contains("Starting exiting...\"", output);
        Assert.Equal("<ConfigurationInfo>", File.ReadAllText(broken + "/config.xml"));
    }

    [Fact]
    public void PausableTweensStandStillWhilePausedAndTheOthersGoOn()
    {
        Load("level1");
        var block = Lay("s0")[0, 0];
        // The tap starts a turn, and the pause is pressed before that turn can finish.
        TapBlock(block);
        Click("ButPause");
        var angle = block.transform.eulerAngles.z;
        Player.Wait(1);
        Assert.True(TweetNano.IsPaused);
        Assert.Equal(BlockState.Rotating, block.GetState());
        // The block's angle does not change during a second of pause, yet the settings panel still
        // slides to y 0, because its tween is not pausable.
        Assert.Equal(angle, block.transform.eulerAngles.z);
        Assert.Equal(0, Obj("PanelSettings").transform.position.y);

        Click("ButResume");
        Player.Wait(0.4f);
        Assert.False(TweetNano.IsPaused);
        Until(() => block.GetState() == BlockState.Normal, 0.2f);
        Assert.Equal(1, block.GetBlockInfo().RotationCount);
        // One clockwise quarter turn leaves z at 270.
        Assert.Equal(270, block.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void ComboTextScoresByCountAndFadesAway()
    {
        Load("level1");
        // Show returns 500 times the square of the count: 2 gives 2000 and 6 gives 500 × 36 =
        // 18000.
        var scores = Enumerable.Range(2, 5).Select(n => new ComboText().Show(n)).ToArray();
        Assert.Equal(new[] { 2000, 4500, 8000, 12500, 18000 }, scores);
        Assert.Equal(new[] { "COMBO !\n+2000", "SUPER COMBO !\n+4500", "MEGA COMBO !\n+8000", "HYPER COMBO !\n+12500", "ULTRA COMBO !\n+18000" },
                     Player.SceneObjects.Where(o => o.name == "TextCombo(Clone)").Select(o => o.GetComponent<TextMesh>().text).ToArray());
        Assert.Equal(5, ComboText.Count);
        // The live count drops to zero after about a second, but the text objects remain until
        // later.
        Player.Wait(1.05f);
        Assert.Equal(0, ComboText.Count);
        Player.Wait(2);
        Assert.Null(GameObject.Find("TextCombo(Clone)"));
    }

    [Fact]
    public void FireworkColoursUnpackArgb()
    {
        // The top byte is alpha: 0x80 gives 128/255, and the FF in the red byte gives 1.
        var red = CityFireworks.ToColor(0x80FF0000);
        Assert.Equal(new[] { 1f, 0, 0, 128 / 255f }, new[] { red.r, red.g, red.b, red.a });
        // A value with no top byte yields alpha 0, and 0x66 lands in red.
        var noAlpha = CityFireworks.ToColor(0x66FFFF);
        Assert.Equal(new[] { 0x66 / 255f, 1, 1, 0 }, new[] { noAlpha.r, noAlpha.g, noAlpha.b, noAlpha.a });
    }

    [Fact]
    public void TutorialReadsItsMapIntoImagesAndRotations()
    {
        Load("tutorial");
        // Each pair is an image index followed by a rotation count, read left to right across a
        // row.
        var expected = new[] { "33 10 20 10 20 30", "13 20 13 33 20 20", "11 20 12 20 20 20" };
        var b = Board();
        for (var r = 0; r < 3; r++)
            Assert.Equal(expected[r], string.Join(" ", Enumerable.Range(0, 6).Select(c => b[r, c].GetBlockInfo())
                                                             .Select(i => i.BlockImageIndex + "" + i.RotationCount).ToArray()));
        Assert.Equal("kub_blue_03", FrameOf(b[0, 0]));
        Assert.Equal(90, b[0, 0].transform.eulerAngles.z, 3); // three quarter turns clockwise
        // Reading the map must not log that marker.
        Assert.DoesNotContain("NOOOO", Log.ToString());
    }
}
