// One test for each thing the program does, driven through the example's scenes as the program joins them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    [Fact]
    public void MainMenuOpensSettingsHelpLinksAndLevelSelect()
    {
        Load("mainmenu");
        // Load's default LANG is en_US.UTF-8, so the credits are in English. The Russian run at
        // the end of this test flips both this text and the VK button.
        Assert.StartsWith("Credits\r\nIvan Smirnov", Text("TextCredits"));
        Assert.Null(GameObject.Find("ButVkontakte"));
        Assert.Null(GameObject.Find("PanelSettings"));
        // Wait(0.5f) runs ceil(0.5 × 60 − 0.001) = 30 frames, and Wait(0.4f) runs 24.
        Player.Wait(0.5f);

        // Settings panel: in by its button, out by a tap outside, by Escape and by its Exit button.
        Click("ButSettings");
        Player.Wait(0.4f);
        Assert.Equal(0, Obj("PanelSettings").transform.position.y);
        // TapWorld passes the point through Camera.main and spends two frames, one for the press
        // and one for the release. World (0, 320) is a point the test treats as outside the panel.
        Player.TapWorld(new Vector3(0, 320, 0));
        Player.Wait(0.4f);
        Assert.Null(GameObject.Find("PanelSettings"));
        Click("ButSettings");
        Player.Wait(0.4f);
        // PressKey holds Escape down for exactly one frame.
        Player.PressKey(KeyCode.Escape);
        Player.Wait(0.4f);
        Assert.Null(GameObject.Find("PanelSettings"));
        // The panel is opened a third time so that its music and help buttons can be tapped.
        Click("ButSettings");
        Player.Wait(0.4f);

        // Music off: saved, the background music pauses, the other button shows.
        Click("ButMusicOn");
        // One more frame passes after Click's two, so the music change can take effect before it
        // is checked.
        Player.RunFrame();
        Assert.False(Obj("BackgroundMusicPlayer").GetComponent<AudioSource>().isPlaying);
        // The setting is read back from the file in Data, the temporary directory Load made
        // DataPath. This proves it reached disk and was not only held in memory.
        Assert.False(BinarySaver.Load<GameSaves.GameInfo>(Data + "/user.dat").IsMusicOn);
        // Each music button's first child carries the renderer. The Off one must now be shown and
        // the On one hidden.
        Assert.True(Shown(Obj("ButMusicOff").transform.GetChild(0).gameObject));
        Assert.False(Shown(Obj("ButMusicOn").transform.GetChild(0).gameObject));

        // Help: three pages, the third tap closes it and brings the credits back.
        Click("ButHelp");
        Player.RunFrame();
        Assert.Null(GameObject.Find("TextCredits"));
        // Each page's texture name is checked before a tap at the world origin moves past it.
        // After the third tap, one frame passes before the help screen must be gone.
        foreach (var page in new[] { "help1", "help2", "help3" })
        {
            Assert.Equal(page, Obj("HelpScreen").renderer.sharedMaterial.mainTexture.name);
            Player.TapWorld(Vector3.zero);
        }
        Player.RunFrame();
        Assert.Null(GameObject.Find("HelpScreen"));
        Assert.NotNull(GameObject.Find("TextCredits"));
        Click("ButExit");
        Player.Wait(0.4f);

        Click("ButMoreGames");
        Click("ButFacebook");
        Click("ButTwitter");
        // These lines are read from Log, because GameTest redirects console output there for the
        // whole test.
        Assert.Contains("OpenURL: market://search?q=pub:Sample Studio, Inc.", Log.ToString());
        Assert.Contains("OpenURL: http://www.facebook.com/samplestudio", Log.ToString());
        Assert.Contains("OpenURL: http://twitter.com/sample_studio", Log.ToString());

        Player.PressKey(KeyCode.Escape);
        Player.Wait(0.5f);
        // Escape on the bare main menu only sets IsQuitRequested. The process keeps running, so
        // the Start button below still loads selectlevel.
        Assert.True(Player.IsQuitRequested);
        Click("ButStart");
        Player.Wait(0.5f);
        Assert.Equal("selectlevel", Player.LoadedScene);

        Load("mainmenu", "ru_RU.UTF-8");
        Assert.StartsWith("Создатели\r\n", Text("TextCredits"));
        Assert.Equal("play_rus", Obj("ButStart").GetComponentInChildren<exSprite>().GetCurrentElement().name);
        Click("ButVkontakte");
        Assert.Contains("OpenURL: http://vk.com/samplestudio", Log.ToString());
    }

    [Fact]
    public void LevelSelectOpensUnlockedLevelsAndGoesBack()
    {
        Load("selectlevel");
        Player.Wait(0.5f);
        // Exactly 15 active objects carry LevelButton.
        var buttons = Player.SceneObjects.Where(o => o.GetComponent<LevelButton>() != null).ToList();
        Assert.Equal(15, buttons.Count);
        // A button counts as open when it has a TextMesh number. Such a button must be shown and
        // its SpriteLock child inactive, and every open button must read "1" on this fresh save.
        foreach (var button in buttons)
        {
            var number = button.GetComponentInChildren<TextMesh>();
            var isOpen = number != null;
            Assert.Equal(isOpen, Shown(button));
            Assert.NotEqual(isOpen, SpriteHelper.GetChild(button, "SpriteLock").active);
            if (isOpen)
                Assert.Equal("1", number.text);
        }

        Player.TapWorld(new Vector3(0, 150, 0)); // level 2, locked
        // 36 frames pass, and the scene must still be selectlevel.
        Player.Wait(0.6f);
        Assert.Equal("selectlevel", Player.LoadedScene);
        // LevelIndex is set to 5 first, so the assert after the tap shows that tapping level 1
        // itself sets it back to 0.
        LevelSettings.LevelIndex = 5;
        Click("SpriteLevel1");
        Player.Wait(0.5f);
        Assert.Equal("level1", Player.LoadedScene);
        Assert.Equal(0, LevelSettings.LevelIndex);

        // Both the Back button and Escape return to the main menu, each one checked from its own
        // fresh Load.
        Load("selectlevel");
        Player.Wait(0.5f);
        Click("ButtonBack");
        Player.Wait(0.5f);
        Assert.Equal("mainmenu", Player.LoadedScene);
        Load("selectlevel");
        Player.Wait(0.5f);
        Player.PressKey(KeyCode.Escape);
        Player.Wait(0.5f);
        Assert.Equal("mainmenu", Player.LoadedScene);
    }

    [Fact]
    public void TapCompletesAChainLightsLampsAndWinsTheLevel()
    {
        Load("level1");
        Assert.Equal("0/3", Text("TextTillEnd"));
        // Each pair of characters in a row is one cell. For example, "s1" gives image
        // "cst".IndexOf('s') + 1 = 2 with rotation 1, and lower case means the block is not fixed.
        // Rows 3 and later, which are not given, are laid empty.
        var b = Lay("s0s0s1s0s0t0", "..........t3", "..........c2");
        // This sets the first flag, which Lay always passes as false, on b[0, 1], while keeping it
        // a straight block with rotation 0.
        b[0, 1].SetProperties(true, false, false, 2, 0);
        Player.RunFrame();
        // Before the tap, the connected run stops short of column 3, with the rotated s1 at column
        // 2 lying between them.
        Assert.Equal(BlockState.Connected, b[0, 1].GetState());
        Assert.Equal(BlockState.Normal, b[0, 3].GetState());

        TapBlock(b[0, 2]);
        // Until runs frames until the condition holds. It fails once seconds × 60 frames are used
        // up, which is 480 frames by default.
        Until(() => b[0, 5].GetState() == BlockState.Connected);
        Assert.Equal("kub_02_1", FrameOf(b[0, 2]));
        // b[3, 0] sits in a row that Lay emptied, so it must show the kub_none frame.
        Assert.Equal("kub_none", FrameOf(b[3, 0]));
        Until(() => Text("TextTillEnd") == "1/3");
        Assert.Equal("3000", Text("TextScores")); // the bonus 2000 and the lamp 1000
        Player.RunFrame();
        // The progress bar's Y scale only grows after one more frame.
        Assert.True(SpriteHelper.GetScaleY(Obj("SpriteScoreProgressbar")) > 0);

        Until(() => Text("TextTillEnd") == "3/3");
        Assert.Equal("9500", Text("TextScores"));
        var combo = Obj("TextCombo(Clone)");
        Assert.Equal("SUPER COMBO !\n+4500", combo.GetComponent<TextMesh>().text);
        Assert.True(Shown(combo));
        // Blocks from all three laid rows, b[0, 0], b[0, 3], b[1, 5] and b[2, 5], must all be
        // regenerating.
        Assert.All(new[] { b[0, 0], b[0, 3], b[1, 5], b[2, 5] }, x => Assert.Equal(BlockState.Generating, x.GetState()));

        Until(() => Obj("WinScreen").transform.position.x == 0);
        Assert.Equal(GameplayState.LevelComplete, Level.LevelManager.GetState());
        // The win screen counts as arrived once its x reaches 0. By then the bar's Y scale must
        // lie between 182 and 183.
        Assert.InRange(SpriteHelper.GetScaleY(Obj("SpriteScoreProgressbar")), 182, 183);
        var house = Obj("house1").transform;
        // Children 1 to 10 of house1 are its windows, and all ten must be shown. Child 0 is not
        // counted.
        Assert.Equal(10, Enumerable.Range(1, 10).Count(i => Shown(house.GetChild(i).gameObject)));
        Assert.Contains(Player.SceneObjects, o => o.name == "WinScreenParticle(Clone)");
        Player.Wait(0.6f);

        Click("WinScreenButNext");
        Player.Wait(0.6f);
        Assert.Equal(1, LevelSettings.LevelIndex);
        Assert.Equal("0/4", Text("TextTillEnd"));
        Assert.EndsWith(" 2", Text("TextLevel"));
        // After Next, the win screen must be back at x 400, the particles gone and play resumed on
        // level 2. On level 2 the counter starts at 0/4.
        Assert.Equal(400, Obj("WinScreen").transform.position.x);
        Assert.DoesNotContain(Player.SceneObjects, o => o.name == "WinScreenParticle(Clone)");
        Assert.Equal(GameplayState.Game, Level.LevelManager.GetState());
    }

    [Fact]
    public void PausePanelResumesRestartsHelpsAndExits()
    {
        Load("level1");
        Player.Wait(0.5f);
        // The Level property finds the object again on each call, so this lambda always reads the
        // current level.
        var state = (System.Func<GameplayState>)(() => Level.LevelManager.GetState());

        Click("ButPause");
        Player.Wait(0.4f);
        Assert.Equal(GameplayState.Pause, state());
        Assert.Equal(0, Obj("PanelSettings").transform.position.y);
        var power = Level.Power;
        Player.Wait(0.5f);
        // Power must not change across the 30 frames spent paused, and it must grow again once the
        // game resumes.
        Assert.Equal(power, Level.Power);
        Player.TapWorld(new Vector3(0, 320, 0)); // outside the panel
        Player.Wait(0.4f);
        Assert.Equal(GameplayState.Game, state());
        Assert.Null(GameObject.Find("PanelSettings"));
        Assert.True(Level.Power > power);

        Player.PressKey(KeyCode.Escape);
        // Escape pauses within its single frame, so this check comes before any Wait. The second
        // Escape resumes play.
        Assert.Equal(GameplayState.Pause, state());
        Player.Wait(0.4f);
        Player.PressKey(KeyCode.Escape);
        Player.Wait(0.4f);
        Assert.Equal(GameplayState.Game, state());

        Click("ButPause");
        Player.Wait(0.4f);
        Click("ButMusicOn");
        // The music toggle in the pause panel must update GameSaves.Inst at once.
        Assert.False(GameSaves.Inst.IsMusicOn);
        Assert.True(Shown(Obj("ButMusicOff").transform.GetChild(0).gameObject));
        Click("ButHelp");
        Player.RunFrame();
        for (var i = 0; i < 3; i++)
        {
            Assert.NotNull(GameObject.Find("HelpScreen"));
            Player.TapWorld(Vector3.zero);
        }
        Player.RunFrame();
        Assert.Null(GameObject.Find("HelpScreen"));
        // Closing help from the pause panel must leave the game still paused.
        Assert.Equal(GameplayState.Pause, state());

        // A block is taken before Restart. Afterwards it must compare equal to null, the new game
        // must run again, and power must be back below 1.
        var block = Board()[0, 0];
        Click("ButRestart");
        Player.Wait(0.4f);
        Assert.Equal(GameplayState.Game, state());
        Assert.True(block == null);
        Assert.True(Level.Power < 1);

        Click("ButPause");
        Player.Wait(0.4f);
        Click("ButExit");
        Player.Wait(0.5f);
        Assert.Equal("selectlevel", Player.LoadedScene);
    }

    [Fact]
    public void SavesAreReadAtTheNextStart()
    {
        Load("level1");
        Click("ButPause");
        Player.Wait(0.4f);
        Click("ButMusicOn");
        Click("ButResume");
        Player.Wait(0.4f);
        // Rows 0, 2 and 4 are full rows of straight blocks, with row 2 turned twice. Rows 1, 3 and
        // 5 onward are empty.
        Lay("s0s0s0s0s0s0", "", "s2s2s2s2s2s2", "", "s0s0s0s0s0s0");
        Until(() => Level.LevelManager.GetState() == GameplayState.LevelComplete);
        var saved = BinarySaver.Load<GameSaves.GameInfo>(Data + "/user.dat");
        // Level index 0 must be saved with 3000 points, with music off kept beside it.
        Assert.Equal(3000, saved.GetLevelScore(0));
        Assert.False(saved.IsMusicOn);

        // The child process shares this Data directory and runs with LANG C. Splitting on the ">
        // dump" echo gives dumps[1] from the settings panel, dumps[2] from level select, and
        // dumps[3] from the level opened by the tap at (0, 150), which was locked on a fresh save.
        var dumps = Run("mainmenu", Data, "C", "wait 0.6", "click ButSettings", "wait 0.5", "dump", "key Escape",
                        "wait 0.5", "click ButStart", "wait 1", "dump", "click 0 150", "wait 1", "dump").Split(new[] { "> dump" }, 0);
        Assert.Contains("NotActive (0, -100) sprite=music_off", dumps[1]);
        // The trailing space matters because Dump writes " alpha=" right after the frame name. It
        // makes this an exact match on the frame music_on.
        Assert.DoesNotContain("sprite=music_on ", dumps[1]);
        Assert.Contains("text=\"2\"", dumps[2]);
        // Level 2 must now be open, shown by its number, while level 3 must still be locked.
        Assert.DoesNotContain("text=\"3\"", dumps[2]);
        Assert.Contains("TextScores (60, 320) text=\"3000\"", dumps[3]);
        // Dump writes one line per object, as "name (x, y)" followed by text="..." when the object
        // has a visible TextMesh.
        Assert.Contains("TextTillEnd (-60, 320) text=\"0/4\"", dumps[3]);
    }

    [Fact]
    public void TutorialRebuildsItsBoardAndNextStartsLevel1()
    {
        Load("tutorial");
        var b = Board();
        Assert.Equal(3, b.GetLength(0));
        TapBlock(b[1, 2]);
        Until(() => b[2, 5].GetState() == BlockState.Connected);
        foreach (var cell in new[] { "20", "10", "11", "12", "22", "23", "24", "25" })
            Assert.Equal(BlockState.Connected, b[cell[0] - '0', cell[1] - '0'].GetState());
        Assert.Equal(BlockState.Normal, b[2, 1].GetState());

        Until(() => b[2, 5].GetState() == BlockState.Generating);
        var finished = Time.time;
        // Board() is read again each time, because b keeps the old block objects. At 1/60 s per
        // frame, 0.49 to 0.55 s is about 30 to 33 frames.
        Until(() => Board()[1, 2] != b[1, 2]);
        Assert.InRange(Time.time - finished, 0.49f, 0.55f);
        // The rebuilt block at row 1, column 2 must have rotation 3, and the end block must be
        // back to Normal.
        Assert.Equal(3, Board()[1, 2].GetBlockInfo().RotationCount);
        Assert.Equal(BlockState.Normal, Board()[2, 5].GetState());

        Click("ButtonNext");
        // The scene is checked right after Click's two frames, with no Wait in between.
        Assert.Equal("level1", Player.LoadedScene);
    }

    [Fact]
    public void CityLightsWindowsInBatchesAndFireworksShoot()
    {
        Load("city");
        // lit(n) counts the shown windows (children 1 to 10) of house n. brightness(n) reads the
        // red channel of the sprite on object hn.
        var lit = (System.Func<int, int>)(n => Enumerable.Range(1, 10).Count(i => Shown(Obj("house" + n).transform.GetChild(i).gameObject)));
        var brightness = (System.Func<int, float>)(n => Obj("h" + n).GetComponent<exSprite>().color.r);
        // Worked timing: 114 frames at 1.9 s, then 12 more for 0.2 s, 120 for 2 s, 111 for 1.85 s
        // and 6 for 0.1 s. The checks therefore fall at frames 114, 126, 246, 357 and 363.
        Player.Wait(1.9f);
        Assert.Equal(0, lit(1));
        Assert.Equal(0.2f, brightness(1), 3);
        Player.Wait(0.2f);
        Assert.Equal(5, lit(1));
        Assert.Equal(0.6f, brightness(1), 3);
        Player.Wait(2);
        Assert.Equal(1f, brightness(1), 3);
        Player.Wait(1.85f);
        Assert.Equal(10, lit(1));
        Assert.Equal(0, lit(2));
        Player.Wait(0.1f);
        Assert.Equal(5, lit(2));
        Assert.Equal(3, LevelSettings.LevelIndex);

        for (var i = 0; i < 3; i++)
            Player.TapWorld(new Vector3(50, 50, 0));
        Assert.Equal(3, Player.SceneObjects.Count(o => o.name == "Firework(Clone)"));
    }

    [Fact]
    public void ConfigurationSendsTheLogOverTcpAndShowsItOnScreen()
    {
        // Port 0 makes the system pick a free port, which is read back from LocalEndpoint.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            var dir = NewDir();
            // The config.xml in the data directory turns on both the screen log and the TCP log,
            // and points the TCP log at this listener.
            File.WriteAllText(dir + "/config.xml", "<ConfigurationInfo><DebuggingIsEnableScreen>1</DebuggingIsEnableScreen>" +
                "<DebuggingIsEnableTcp>1</DebuggingIsEnableTcp><DebuggingTcpHost>127.0.0.1</DebuggingTcpHost>" +
                "<DebuggingTcpPort>" + port + "</DebuggingTcpPort></ConfigurationInfo>");
            string received = null;
            // The reader accepts one client and reads until the connection closes. Errors are
            // swallowed, so a failed accept leaves received null and the later assert fails.
            var reader = new System.Threading.Thread(() =>
            {
                try
                {
                    using (var client = listener.AcceptTcpClient())
                        received = new StreamReader(client.GetStream()).ReadToEnd();
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true };
            reader.Start();
            // The screen log stays hidden after the message is sent. The first tap at (−200, 340)
            // shows it with the exception, and the second tap hides it again.
            var dumps = Run("selectlevel", dir, "C", "wait 0.6", "send SelectLevelScene LevelButton_Clicked",
                            "dump", "click -200 340", "dump", "click -200 340", "dump").Split(new[] { "> dump" }, 0);
            Assert.DoesNotContain("label", dumps[1]);
            Assert.Contains("label \"NullReferenceException", dumps[2]);
            Assert.DoesNotContain("label", dumps[3]);
            Assert.True(reader.Join(10000));
            Assert.Contains("NullReferenceException", received);
            // The stream must end with the program's exit line, which also proves the connection
            // closed and let ReadToEnd return.
            Assert.EndsWith("Starting exiting...\n", received);
        }
        finally
        {
            listener.Stop();
        }
    }

    [Fact]
    public void EveryViewReachesBothTrackersAndThePluginOnAndroid()
    {
        // Seed 1 deals a board with no chain at the start, so TryGameOver is not held back by one.
        var output = Run("mainmenu --android --seed 1", NewDir(), "C", "wait 0.6", "click ButSettings", "wait 0.5", "click ButHelp",
                         "click 0 0", "click 0 0", "click 0 0", "key Escape", "wait 0.5", "click ButStart", "wait 1",
                         "click SpriteLevel1", "wait 0.6", "click ButPause", "wait 0.5", "send Level TryGameOver",
                         "send Level ShowWinScreen", "wait 1");
        var lines = output.Split('\n');
        foreach (var page in new[] { "main_page", "settings", "help_page", "level_choose", "game_play", "game_pause", "game_over", "game_victory" })
        {
            // Each page must be counted by both web trackers, one with dh=app.publisher.example
            // and one with an empty dh. It must also reach the Android plugin through SendView.
            Assert.Contains(lines, l => l.StartsWith("GA hit: tid=YOUR_GA_PROPERTY_ID&dh=app.publisher.example&t=pageview&dp=" + page + "&"));
            Assert.Contains(lines, l => l.StartsWith("GA hit: tid=YOUR_GA_PROPERTY_ID&dh=&t=pageview&dp=" + page + "&"));
            Assert.Contains("java: com.elsavik.android.analytics.GAPlugin.SendView(" + page + ")", output);
        }
        Assert.Contains("ec=main_page_buttons&ea=settings_button&", output);
        Assert.Contains("java: com.elsavik.android.analytics.GAPlugin.SendEvent(game_play_buttons, pause_button, ", output);
        Assert.Contains("java: com.elsavik.android.analytics.GAPlugin.StartMutualTracker(YOUR_GA_PROPERTY_ID, )", output);
        // Every plugin Send line must be matched by exactly as many Dispatch calls.
        Assert.Equal(lines.Count(l => l.Contains("GAPlugin.Send")), lines.Count(l => l.Contains("GAPlugin.Dispatch()")));
    }

    [Fact]
    public void TestSceneButtonsMessagesPauseAndQuitOnAndroid()
    {
        var output = Run("GAAndroidTestScene --android --seed 1", NewDir(), "C", "click Start Tracker", "click Start Tracker 2 Accounts",
                         "click setDispatchPeriod 30", "click sendSocial", "click purchaseCompleted", "click send Exception",
                         "click getVersion", "click SendView", "click SendView", "click SendEvent", "click SendEvent Value",
                         "click SendTiming", "click SendTiming Name + Label", "click Dispatch", "pause", "resume",
                         "send GAAndroidManager getVersion 2.1", "send GAAndroidManager onSomething hello", "key Escape", "dump");
        const string plugin = "java: com.elsavik.android.analytics.GAPlugin.";
        // Some entries are only prefixes, because the rest of those lines, such as the purchase
        // JSON and the timing values, are not pinned.
        foreach (var call in new[] { "instance()", "SetLogParam(True, True)", "StartMutualTracker(UA-XXXXXXXX-X, )",
                                     "StartMutualTracker(UA-12345678-X, UA-12345678-Y)", "setDispatchPeriod(30)",
                                     "sendSocial(Facebook, Share, http://games.example/mobile-games/)",
                                     "purchaseCompleted({\"TransactionId\":\"12345678901234567890.123456789012345",
                                     "tracerE(, Test Exception)", "getVersion()", "SendView(Menu)", "SendView(Game)",
                                     "SendEvent(hardware, press_button, back_button, 0)", "SendEvent(play_page, Label, next_level, ",
                                     "SendTiming(Menu_duration, ", "SendTiming(Level_duration, " })
            Assert.Contains(plugin + call, output);
        Assert.Contains("GA hit: tid=UA-12345678-X&dh=&t=event&ec=Facebook&ea=Share&el=http://games.example/mobile-games/", output);
        Assert.Contains("getVersionEvent: 2.1", output);
        Assert.Contains("onSomethingEvent: hello", output);
        var afterPause = output.Substring(output.IndexOf("> pause"));
        // The first output line after the "> pause" echo must be a Dispatch call.
        Assert.StartsWith(plugin + "Dispatch()", afterPause.Split('\n')[1]);
        var atQuit = output.Substring(output.IndexOf("> key Escape")).Split('\n');
        // Escape must print Application.Quit and then Dispatch. The output has no "> dump" echo,
        // so the last command is never echoed.
        Assert.Equal(new[] { "Application.Quit", plugin + "Dispatch()" }, atQuit.Skip(1).Take(2).ToArray());
        Assert.DoesNotContain("> dump", output);
    }

    [Fact]
    public void HardwareKeysQuitAndOffAndroidOnlyTheWebTrackerHears()
    {
        // Each key gets its own fresh Load and must raise the quit request within the single frame
        // it is held.
        foreach (var key in new[] { KeyCode.Home, KeyCode.Escape, KeyCode.Menu })
        {
            Load("GAAndroidTestScene");
            Assert.False(Player.IsQuitRequested);
            Player.PressKey(key);
            Assert.True(Player.IsQuitRequested);
        }
        // ClickGui taps the center of the button drawn in the last frame and flips y, because a
        // GUI rect counts from the top. For example, a rect of (10, 20, 100, 40) on the 700-pixel
        // screen becomes the tap point (60, 660).
        ClickGui("SendView");
        ClickGui("SendTiming");
        ClickGui("getVersion");
        Assert.Contains("GA hit: tid=UA-XXXXXXXX-X&dh=&t=pageview&dp=Menu&dt=Menu", Log.ToString());
        // Reset leaves the platform as WindowsEditor, so only the web tracker logs here and no
        // java: line may appear.
        Assert.DoesNotContain("java:", Log.ToString());
    }

    [Fact]
    public void RecordingPlaysBackOnAnotherBoard()
    {
        Load("GAAndroidTestScene");
        var recorded = NewBoard();
        var recorder = new GameplayRecorderConcrete();
        recorder.AddRecordGenerateBlock(Cells(recorded));
        // Thirty updates of Time.deltaTime pass before the rotation of row 2, column 3 is
        // recorded.
        for (var i = 0; i < 30; i++)
            recorder.Update(Time.deltaTime);
        recorder.AddRecordRotateBlock(2, 3);
        EventLocator.Inst.Perform("GAME_OVER");
        // The GAME_OVER event must leave exactly one file matching "0 - *.rec" in Data, and Single
        // enforces that count.
        var file = Directory.GetFiles(Data, "0 - *.rec").Single();

        var board = NewBoard();
        var replayer = new GameplayReplayer(board, Path.GetFileName(file));
        // The freshly dealt board must differ from the recorded one until GenerateBlocks copies
        // the recorded deal onto it.
        Assert.NotEqual(Info(recorded), Info(board));
        Assert.True(replayer.GenerateBlocks(Cells(board).ToArray()));
        Assert.Equal(Info(recorded), Info(board));
        var block = board.GetBlockAt(2, 3);
        var frames = 0;
        for (; block.GetState() != BlockState.Rotating && frames < 60; frames++)
            replayer.Update(Time.deltaTime);
        // The recorded rotation must start after 29 or 30 replayer updates, in line with the 30
        // updates that were recorded.
        Assert.InRange(frames, 29, 30);
        Player.Wait(0.2f);
        // After 12 frames the block must be one quarter-turn further than the recorded block,
        // wrapping past 3. For example, a recorded count of 3 gives 0.
        Assert.Equal((recorded.GetBlockAt(2, 3).GetBlockInfo().RotationCount + 1) % 4, block.GetBlockInfo().RotationCount);
    }

    static BlockController NewBoard()
    {
        // The board is built outside any scene, with null as its first argument, and InitLevel
        // hangs it under a new GameObject called Board.
        var board = new BlockController(null, BlockConst.AreaTopLeft);
        board.InitLevel(new GameObject("Board").transform);
        return board;
    }

    static System.Collections.Generic.IEnumerable<BlockBehavior> Cells(BlockController board)
    {
        // Cells are yielded row by row, with all columns of row 0 first.
        for (var r = 0; r < board.RowCount; r++)
            for (var c = 0; c < board.ColumnCount; c++)
                yield return board.GetBlockAt(r, c);
    }

    static string Info(BlockController board)
    {
        // Each cell becomes its two flags followed by its image index and rotation, for example
        // "FalseFalse23", and the cells are joined with ";".
        return string.Join(";", Cells(board).Select(b => b.GetBlockInfo()).Select(i =>
            string.Format("{0}{1}{2}{3}", i.IsBonus, i.IsEmpty, i.BlockImageIndex, i.RotationCount)).ToArray());
    }
}
