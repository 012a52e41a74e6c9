// The scenes and the Resources of the game, built in code as Unity would load them from its scene files:
// only the objects the scripts find by name or are handed through public fields, blank placeholder art
// (atlases whose elements carry the frame names the code asks for). Screen 480x700, one world unit = one
// pixel, world (0,0) = screen centre.
using System.Linq;
using UnityEngine;

public static class Scenes
{
    static GameObject _winParticle;
    static GameObject _firework;
    static Texture2D _blank;

    /// <summary>
    /// Registers the Resources and every scene's builder with the engine stand-in.
    /// </summary>
    public static void Register()
    {
        _blank = Tex("blank");
        RegisterResources();
        Player.RegisterScene("mainmenu", MainMenu);
        Player.RegisterScene("selectlevel", SelectLevel);
        Player.RegisterScene("level1", Level1);
        Player.RegisterScene("tutorial", Tutorial);
        Player.RegisterScene("city", City);
        Player.RegisterScene("GAAndroidTestScene", GAAndroidTest);
    }

    static void RegisterResources()
    {
        var blockAtlas = Atlas(40, 40, BlockFrames());
        Player.RegisterResource("Prefabs/SpriteBlock", Player.BuildPrefab(() =>
        {
            var block = new GameObject("SpriteBlock");
            AddSprite(block, blockAtlas, "kub_blue_01");
            block.AddComponent<BlockBehavior>();
            AddSprite(Obj("Spark", block, 0, 0), blockAtlas, "b1-3").renderer.enabled = false;
            return block;
        }));
        Player.RegisterResource("Prefabs/SpriteBonus", Player.BuildPrefab(() =>
        {
            var bonus = Sprite("SpriteBonus", null, 0, 0, 30, 30, "bonus").gameObject;
            bonus.AddComponent<exSpriteAnimation>();
            bonus.AddComponent<BonusBehavior>();
            return bonus;
        }));
        Player.RegisterResource("Prefabs/ParticleBonus", Player.BuildPrefab(() => Particle("ParticleBonus")));
        _winParticle = Player.BuildPrefab(() => Particle("WinScreenParticle"));
        _firework = Player.BuildPrefab(() => Particle("Firework"));

        foreach (var name in new[] { "help1", "help2", "help3", "help1__1_rus", "help1__2_rus", "help3_rus",
                                     "new_menu2", "new_menu2_rus", "new_levels", "new_levels_rus" })
            Player.RegisterResource("Textures/" + name, Tex(name));
        Player.RegisterResource("Sounds/click", Clip("click"));
    }

    // Block frames as BlockSettingsHolder and BlockBehavior ask for them.
    static string[] BlockFrames()
    {
        var names = new[] { "kub_blue_01", "kub_blue_02", "kub_blue_03", "kub_blue_04",
                            "kub_01_1", "kub_02_1", "kub_03_1", "kub_04_1",
                            "kub_fixed_blue_01", "kub_fixed_blue_02", "kub_fixed_blue_03",
                            "kub_fixed_01", "kub_fixed_02", "kub_fixed_03", "kub_none" };
        return names.Concat(Enumerable.Range(3, 14).Select(i => "b1-" + i))
                    .Concat(Enumerable.Range(3, 14).Select(i => "b2-" + i))
                    .Concat(Enumerable.Range(3, 22).Select(i => "b3-" + i)).ToArray();
    }

    static void MainMenu()
    {
        Common(true, true);
        var scene = Obj("MainMenuScene", null, 0, 0).AddComponent<MainMenuScene>();
        Sprite("Bg", null, 0, 0, 480, 700, "menu_bg").transform.position = new Vector3(0, 0, 10);
        // The panel slides between y -370 (hidden) and 0; its centre is left free for taps on the help pages.
        var panel = Sprite("PanelSettings", null, 0, 0, 360, 480, "panel").gameObject;
        scene.ButExit = Button2("ButExit", panel, 0, 180, "exit", "exit2");
        scene.ButHelp = Button2("ButHelp", panel, 0, 100, "help", "help2");
        scene.ButMusicOn = Button2("ButMusicOn", panel, 0, -100, "music_on", "music_on2");
        scene.ButMusicOff = Button2("ButMusicOff", panel, 0, -100, "music_off", "music_off2");
        scene.ButStart = Button2("ButStart", null, 0, 150, "play", "play2", "play_rus", "play2_rus");
        scene.ButSettings = Button2("ButSettings", null, 0, 60, "settings", "settings2");
        scene.ButMoreGames = Button2("ButMoreGames", null, 0, -30, "moregames", "moregames2", "moregames_rus", "moregames2_rus");
        // Below the open panel, so a tap never reaches a panel button and a social button at once.
        scene.ButFacebook = Button<SpriteButton>("ButFacebook", null, -100, -300, 60, 60, "facebook");
        scene.ButTwitter = Button<SpriteButton>("ButTwitter", null, 0, -300, 60, 60, "twitter");
        scene.ButVkontakte = Button<SpriteButton>("ButVkontakte", null, 100, -300, 60, 60, "vkontakte");
        scene.TextCredits = Text("TextCredits", null, 0, 280, "");
    }

    static void SelectLevel()
    {
        Common(true, true);
        Obj("SelectLevelScene", null, 0, 0).AddComponent<SelectLevelScene>();
        Sprite("SpriteFon", null, 0, 0, 480, 700, "levels_bg").transform.position = new Vector3(0, 0, 10);
        Button2("ButtonBack", null, 0, -280, "back1", "back2", "back1_rus", "back2_rus");
        // The template of the 3x5 grid (52 x 50 apart); the scene clones it for levels 2..15.
        var key = Button<LevelButton>("SpriteLevel1", null, -52, 150, 46, 44, "level_box");
        Text("TextNumber", key.gameObject, 0, 0, "1");
        Sprite("SpriteLock", key.gameObject, 0, 0, 46, 44, "level_lock");
    }

    static void Level1()
    {
        Common(true, false);
        var obj = Obj("Level", null, 0, 0);
        var level = obj.AddComponent<Level>();
        var sound = obj.AddComponent<GameplaySoundManager>();
        sound._soundTok = Clip("tok");
        sound._musicBackground = Clip("gameplay_music");
        sound._soundBonus = Clip("bonus");
        sound._soundCombo = Clip("combo");
        sound._soundWin = Clip("win");
        sound._soundFireworkBoom = Clip("firework_boom");
        level._winScreenParticle = _winParticle.transform;

        Sprite("SpriteBg2", null, 0, -240, 480, 220, "bg2").transform.position = new Vector3(0, -240, 10);
        Obj("BlockController", null, 0, 0);
        // Pause panel: slides between y 370 (hidden) and 0; its centre holds only the game-over sprite.
        var panel = Sprite("PanelSettings", null, 0, 0, 380, 560, "panel").gameObject;
        level.ButResume = Button2("ButResume", panel, 0, 240, "resume", "resume2", "resume_rus", "resume2_rus");
        level.ButRestart = Button2("ButRestart", panel, 0, 160, "restart", "restart2", "restart_rus", "restart2_rus");
        level.ButHelp = Button2("ButHelp", panel, 0, 80, "help", "help2");
        level.SpriteGameOver = Sprite("SpriteGameOver", panel, 0, 0, 300, 60, "gameover", "gameover_rus");
        level.ButMusicOn = Button2("ButMusicOn", panel, 0, -80, "music_on", "music_on2");
        level.ButMusicOff = Button2("ButMusicOff", panel, 0, -80, "music_off", "music_off2");
        level.ButExit = Button2("ButExit", panel, 0, -160, "exit", "exit2");
        level.ButPause = Button2("ButPause", null, 200, 315, 60, 60, "pause", "pause2");

        // Win screen: off view at x 400 until the level is complete.
        var win = Obj("WinScreen", null, 400, 0);
        level.WinScreenButExit = Button2("WinScreenButExit", win, -100, -290, 160, 60, "exit", "exit2");
        level.WinScreenButNext = Button2("WinScreenButNext", win, 100, -290, 160, 60, "next__1", "next__2", "next__1_rus", "next__2_rus");
        level.SpriteCongratulations = Sprite("SpriteCongratulations", win, 0, 240, 300, 60, "cong", "cong_rus");
        level.SpriteTitle = Sprite("SpriteTitle", win, 0, 300, 300, 40, "title", "title_rus");
        CityObjects(win, 0, -40);
        Obj("WinScreenParticles", win, 0, 0);

        Sprite("SpriteScoreProgressbar", null, 215, 0, 12, 1, "progressbar");
        Text("TextLevel", null, -170, 320, "Уровень");
        Text("TextTillEnd", null, -60, 320, "");
        Text("TextScores", null, 60, 320, "");
        Text("TextCombo", null, -30, 0, "").renderer.enabled = false;
        Sprite("lamp00", null, -200, -170, 20, 20, Enumerable.Range(0, 12).Select(i => "lamps_" + i).ToArray());
    }

    static void Tutorial()
    {
        Common(true, true);
        Obj("TutorialScene", null, 0, 0).AddComponent<TutorialScene>();
        Obj("BlockController", null, 0, 0);
        var next = Button<SpriteWithTextButton>("ButtonNext", null, 0, -250, 200, 60, "button");
        next.IsChangeAlphaWhileTouching = true;
        Text("TextNext", next.gameObject, 0, 0, "Next");
    }

    static void City()
    {
        Common(true, false);
        Obj("CityScene", null, 0, 0).AddComponent<CityScene>();
        CityObjects(null, 0, 0);
        Obj("Fireworks", null, 0, 0).AddComponent<Fireworks>().firework = _firework.transform;
    }

    static void GAAndroidTest()
    {
        Common(false, false);
        Obj("GAAndroidUIManager", null, 0, 0).AddComponent<GAAndroidUIManager>();
        Obj("GAAndroidEventListener", null, 0, 0).AddComponent<GAAndroidEventListener>();
    }

    // "City": house1..house6 and house8 (each the building sprite hN and its windows w1..w10, unlit), and one
    // unused child, as City and Building read them.
    static void CityObjects(GameObject parent, float x, float y)
    {
        var city = Obj("City", parent, x, y);
        var numbers = new[] { 1, 2, 3, 4, 5, 6, 8 };
        for (var i = 0; i < numbers.Length; i++)
        {
            var house = Obj("house" + numbers[i], city, -195 + 65 * i, 0);
            Sprite("h" + numbers[i], house, 0, 0, 56, 200, "h" + numbers[i]);
            for (var w = 0; w < 10; w++)
                Sprite("w" + (w + 1), house, -10 + 20 * (w % 2), 70 - 30 * (w / 2), 10, 14, "window").renderer.enabled = false;
        }
        Obj("buildings", city, 0, 0);
    }

    // "Main Camera" (orthographic, 350 = half the screen height), and the ConfigurationBehaviour and the
    // BackgroundMusicPlayer where the scene has them.
    static void Common(bool isConfiguration, bool isMusic)
    {
        var camera = Obj("Main Camera", null, 0, 0).AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        camera.orthographic = true;
        camera.orthographicSize = 350;
        if (isConfiguration)
            Obj("Configuration", null, 0, 0).AddComponent<ConfigurationBehaviour>();
        if (isMusic)
            Obj("BackgroundMusicPlayer", null, 0, 0).AddComponent<BackgroundMusicPlayer>()._audioClipMainBackgroud = Clip("menu_music");
    }

    // An object at (x, y) relative to its parent.
    static GameObject Obj(string name, GameObject parent, float x, float y)
    {
        var obj = new GameObject(name);
        var origin = Vector3.zero;
        if (parent != null)
        {
            obj.transform.parent = parent.transform;
            origin = parent.transform.position;
        }
        obj.transform.position = origin + new Vector3(x, y, 0);
        return obj;
    }

    // An atlas of blank elements w x h, one per name.
    static exAtlas Atlas(float w, float h, params string[] names)
    {
        var atlas = new exAtlas();
        atlas.texture = _blank;
        foreach (var name in names)
            atlas.elements.Add(new exAtlas.Element { name = name, coords = new Rect(0, 0, 1, 1), originalWidth = (int)w, originalHeight = (int)h });
        return atlas;
    }

    static exSprite AddSprite(GameObject obj, exAtlas atlas, string frame)
    {
        var sprite = obj.AddComponent<exSprite>();
        sprite.SetSprite(atlas, atlas.GetIndexByName(frame));
        return sprite;
    }

    // A sprite w x h showing frames[0] of its own atlas, which also holds the other frames.
    static exSprite Sprite(string name, GameObject parent, float x, float y, float w, float h, params string[] frames)
    {
        return AddSprite(Obj(name, parent, x, y), Atlas(w, h, frames), frames[0]);
    }

    static T Button<T>(string name, GameObject parent, float x, float y, float w, float h, params string[] frames) where T : SpriteButton
    {
        return Sprite(name, parent, x, y, w, h, frames).gameObject.AddComponent<T>();
    }

    // A two-state button 200 x 60: children "NotActive" (frames[0]) and "Active" (frames[1]) on one atlas.
    static SpriteTwoStatesButton Button2(string name, GameObject parent, float x, float y, params string[] frames)
    {
        return Button2(name, parent, x, y, 200, 60, frames);
    }

    static SpriteTwoStatesButton Button2(string name, GameObject parent, float x, float y, float w, float h, params string[] frames)
    {
        var obj = Obj(name, parent, x, y);
        var atlas = Atlas(w, h, frames);
        AddSprite(Obj("NotActive", obj, 0, 0), atlas, frames[0]);
        AddSprite(Obj("Active", obj, 0, 0), atlas, frames[1]).renderer.enabled = false;
        return obj.AddComponent<SpriteTwoStatesButton>();
    }

    static TextMesh Text(string name, GameObject parent, float x, float y, string text)
    {
        var textMesh = Obj(name, parent, x, y).AddComponent<TextMesh>();
        textMesh.text = text;
        return textMesh;
    }

    static GameObject Particle(string name)
    {
        var obj = new GameObject(name);
        obj.AddComponent<ParticleAnimator>();
        return obj;
    }

    static Texture2D Tex(string name)
    {
        var texture = new Texture2D(1, 1);
        texture.name = name;
        return texture;
    }

    static AudioClip Clip(string name)
    {
        var clip = new AudioClip();
        clip.name = name;
        return clip;
    }
}
