/// <summary>
/// Sends screen views and button taps to two analytics trackers at once, Google.analytics and
/// GAAndroid. The static constructor fills a table of SceneSettings indexed by SceneType, and each
/// entry holds a page name, a note and a button category name. Every public Log* method picks a
/// scene and forwards to that entry's LogScene or LogButton, which reports to both trackers and
/// then dispatches the Android one. SetupGoogleAnalytics gives both trackers the same property ID
/// and the web tracker a domain, and does so only once. Some button methods also log the screen the
/// button opens, so one tap produces a button event followed by a page view.
/// </summary>
public static class AnalyticLogger
{
    /// <summary>
    /// Read-only description of one screen; PageButtonsName is the event category for that screen's
    /// buttons and is empty for Help and SelectLevel, which log no buttons here.
    /// </summary>
    private class SceneSettings
    {
        private const bool _isDebug = false;

        public readonly string PageName;
        public readonly string PageNote;
        public readonly string PageButtonsName;

        public SceneSettings(string pageName, string pageNote, string pageButtonsName)
        {
            PageName = pageName;
            PageNote = pageNote;
            PageButtonsName = pageButtonsName;
        }

        /// <summary>
        /// Reports the page view to both trackers; Dispatch follows the Android send so the hit is
        /// pushed out right away instead of waiting in the queue.
        /// </summary>
        public void LogScene()
        {
            Google.analytics.logPageView(PageName, PageNote);

            GAAndroid.SendView(PageName, PageNote);
            GAAndroid.Dispatch();
        }

        /// <summary>
        /// The web tracker gets the page name and note as context plus category, button name, note
        /// and a value of 0, while the Android tracker gets only category, button name and note;
        /// the note defaults to empty, as the settings and victory buttons use.
        /// </summary>
        public void LogButton(string buttonName, string buttonNote = "")
        {
            Google.analytics.logEvent(PageName, PageNote, PageButtonsName, buttonName, buttonNote, 0);

            GAAndroid.SendEvent(PageButtonsName, buttonName, buttonNote);
            GAAndroid.Dispatch();
        }
    }

    /// <summary>
    /// Values are used directly as indexes into _scenes, so they must stay contiguous from 0; Max
    /// aliases the last member and sizes the array.
    /// </summary>
    private enum SceneType
    {
        Main = 0,
        MainSettings,
        Help,
        SelectLevel,
        Gameplay,
        GameplayPause,
        GameplayOver,
        GameplayVictory,
        Max = GameplayVictory,
    }

    /// <summary>
    /// Length is Max + 1 = 8, one slot per scene; a new scene added after GameplayVictory also
    /// needs Max moved, or its index falls outside the array.
    /// </summary>
    private static readonly SceneSettings[] _scenes = new SceneSettings[(int)SceneType.Max + 1];

    /// <summary>
    /// Fills every slot, so LogScene and LogButton never meet a null entry for a defined SceneType.
    /// </summary>
    static AnalyticLogger()
    {
        _scenes[(int)SceneType.Main]            = new SceneSettings("main_page", "РіР»Р°РІРЅР°СЏ СЃС‚СЂР°РЅРёС†Р° РёРіСЂС‹", "main_page_buttons");
        _scenes[(int)SceneType.MainSettings]    = new SceneSettings("settings", "РѕРєРЅРѕ РќР°СЃС‚СЂРѕР№РєРё", "settings_buttons");
        _scenes[(int)SceneType.Help]            = new SceneSettings("help_page", "РѕРєРЅРѕ РљР°Рє Р\u0098РіСЂР°С‚СЊ", string.Empty);
        _scenes[(int)SceneType.SelectLevel]     = new SceneSettings("level_choose", "РѕРєРЅРѕ РІС‹Р±РѕСЂР° СѓСЂРѕРІРЅСЏ", string.Empty);
        _scenes[(int)SceneType.Gameplay]        = new SceneSettings("game_play", "СЃС‚СЂР°РЅРёС†Р° СѓСЂРѕРІРЅСЏ", "game_play_buttons");
        _scenes[(int)SceneType.GameplayPause]   = new SceneSettings("game_pause", "РѕРєРЅРѕ РїР°СѓР·С‹", "game_pause_buttons");
        _scenes[(int)SceneType.GameplayOver]    = new SceneSettings("game_over", "РѕРєРЅРѕ РљРѕРЅРµС† Р\u0098РіСЂС‹", "game_over_buttons");
        _scenes[(int)SceneType.GameplayVictory] = new SceneSettings("game_victory", "РѕРєРЅРѕ РЈСЂРѕРІРµРЅСЊ РџСЂРѕР№РґРµРЅ", "game_victory_buttons");
    }

    /// <summary>
    /// Makes SetupGoogleAnalytics run its body once; nothing in this class resets it.
    /// </summary>
    private static bool _isInited;
    public static void SetupGoogleAnalytics()
    {
        if (_isInited)
        {
            return;
        }
        _isInited = true;

        const string propertyId = "YOUR_GA_PROPERTY_ID";
        // The domain given to the web tracker depends on whether UserSettingsPath reports Russian
        // as the language.
        string domain = UserSettingsPath.IsLanguageRu() ? "app-ru.publisher.example" : "app.publisher.example";
        
        // The Android tracker starts with the same property ID as the web tracker, so both report
        // to one property.
        GAAndroid.StartMutualTracker(propertyId);

        Google.analytics.trackingCode = propertyId;
        Google.analytics.domain = domain;
    }

    /// <summary>
    /// The enum is cast straight to an index with no range check; a value outside
    /// Main..GameplayVictory throws IndexOutOfRangeException.
    /// </summary>
    private static void LogScene(SceneType sceneType)
    {
        _scenes[(int)sceneType].LogScene();
    }

    private static void LogButton(SceneType sceneType, string buttonName, string buttonNote = "")
    {
        _scenes[(int)sceneType].LogButton(buttonName, buttonNote);
    }

    public static void LogMainScene()
    {
        LogScene(SceneType.Main);
    }

    public static void LogMainSceneFacebookButton()
    {
        LogButton(SceneType.Main, "fb_button", "РљРЅРѕРїРєР° Р¤РµР№СЃР±СѓРєР°");
    }

    public static void LogMainSceneTwitterButton()
    {
        LogButton(SceneType.Main, "twitter_button", "РљРЅРѕРїРєР° РўРІРёС‚С‚РµСЂР°");
    }

    public static void LogMainSceneVkontakteButton()
    {
        LogButton(SceneType.Main, "vk_button", "РљРЅРѕРїРєР° Р’РєРѕРЅС‚Р°РєС‚Р°");
    }

    /// <summary>
    /// The tap is logged under the main screen first and the settings screen second, so the two
    /// hits arrive in navigation order.
    /// </summary>
    public static void LogMainSceneSettingsButton()
    {
        LogButton(SceneType.Main, "settings_button", "РљРЅРѕРїРєР° РќР°СЃС‚СЂРѕР№РєРё");
        LogScene(SceneType.MainSettings);
    }

    public static void LogMainScenePlayButton()
    {
        LogButton(SceneType.Main, "play_button", "РєРЅРѕРїРєР° Р\u0098Р“Р\u00A0РђРўР¬ РЅР° РіР»Р°РІРЅРѕР№ СЃС‚СЂР°РЅРёС†Рµ");
    }

    public static void LogMainSceneMoreGamesButton()
    {
        LogButton(SceneType.Main, "games_button", "РљРЅРѕРїРєР° Р”СЂСѓРіРёРµ РёРіСЂС‹");
    }

    public static void LogMainSettingsSceneMusicButton()
    {
        LogButton(SceneType.MainSettings, "music_button");
    }

    public static void LogMainSettingsSceneExitButton()
    {
        LogButton(SceneType.MainSettings, "exit_button");
    }

    public static void LogMainSettingsSceneHelpButton()
    {
        LogButton(SceneType.MainSettings, "help_button");
    }

    public static void LogHelpScene()
    {
        LogScene(SceneType.Help);
    }

    public static void LogSelectLevelScene()
    {
        LogScene(SceneType.SelectLevel);
    }

    public static void LogGameplayScene()
    {
        LogScene(SceneType.Gameplay);
    }

    /// <summary>
    /// As with settings, the pause tap is logged before the pause screen view it leads to.
    /// </summary>
    public static void LogGameplayScenePauseButton()
    {
        LogButton(SceneType.Gameplay, "pause_button", "РєРЅРѕРїРєР° РџР°СѓР·Р°");
        LogScene(SceneType.GameplayPause);
    }

    public static void LogGameplayWinScene()
    {
        LogScene(SceneType.GameplayVictory);
    }

    /// <summary>
    /// exit_button and continue_button are reused on several screens; only the scene's button
    /// category tells them apart in reports.
    /// </summary>
    public static void LogGameplayWinSceneExitButton()
    {
        LogButton(SceneType.GameplayVictory, "exit_button");
    }

    public static void LogGameplayWinSceneContinueButton()
    {
        LogButton(SceneType.GameplayVictory, "continue_button");
    }

    public static void LogGameplayOverScene()
    {
        LogScene(SceneType.GameplayOver);
    }

    /// <summary>
    /// Resume takes no flag and is always filed under the pause screen, unlike the four methods
    /// below.
    /// </summary>
    public static void LogGameplayPauseResumeButton()
    {
        LogButton(SceneType.GameplayPause, "continue_button");
    }

    /// <summary>
    /// Pause and game over share these buttons; the flag picks the category, e.g. true files
    /// music_button under game_over_buttons and false under game_pause_buttons.
    /// </summary>
    public static void LogGameplayPauseMusicButton(bool isGameOverScene)
    {
        LogButton(isGameOverScene ? SceneType.GameplayOver : SceneType.GameplayPause, "music_button");
    }

    public static void LogGameplayPauseRestartButton(bool isGameOverScene)
    {
        LogButton(isGameOverScene ? SceneType.GameplayOver : SceneType.GameplayPause, "restart_button");
    }

    public static void LogGameplayPauseExitButton(bool isGameOverScene)
    {
        LogButton(isGameOverScene ? SceneType.GameplayOver : SceneType.GameplayPause, "exit_button");
    }

    public static void LogGameplayPauseHelpButton(bool isGameOverScene)
    {
        LogButton(isGameOverScene ? SceneType.GameplayOver : SceneType.GameplayPause, "help_button");
    }
}
