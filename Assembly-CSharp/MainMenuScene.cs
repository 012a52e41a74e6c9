/*
 * Runs the main menu: localizes background and button images, wires every button, and fades in
 * from black. The settings panel slides between y -370 and 0, locking start, settings and
 * more-games while open; a click outside it or Escape closes it. The two music buttons share one
 * spot and toggle the saved music setting. Help opens a HelpScreen over the background with
 * credits and the other buttons disabled until it hides. Start fades out and loads level
 * selection; Escape with the panel closed fades out and quits.
 */
using System;
using UnityEngine;

public class MainMenuScene : MonoBehaviour
{
	public SpriteTwoStatesButton ButStart;
	public SpriteTwoStatesButton ButSettings;
	public SpriteTwoStatesButton ButMoreGames;
	public SpriteTwoStatesButton ButExit;
	public SpriteTwoStatesButton ButHelp;
	public SpriteTwoStatesButton ButMusicOn;
	public SpriteTwoStatesButton ButMusicOff;
	public SpriteButton ButFacebook;
	public SpriteButton ButTwitter;
	public SpriteButton ButVkontakte;
	
	public TextMesh TextCredits;

	private SpriteWrapperBase _panelSettings;
	/// <summary>
	/// The panel's hidden y; it slides between this and 0.
	/// </summary>
	private int _panelSettingOutY = -370;
	private bool _isPanelSettingsVisible;

	private Vector2 _butMusicPosition;

	private GameObject _objBlack;
	private HelpScreen _helpScreen;
	private bool _isButBackClicked;

	/// <summary>
	/// Together these gate Escape: it acts only after the opening fade finished and before any
	/// closing fade started.
	/// </summary>
	private bool _isShadeOutCompleted;
	private bool _isShadeInStarted;

	private void Awake()
	{
		var bgSprite = GameObject.Find("Bg").GetComponent<exSprite>();
		var resName = UserSettingsPath.IsLanguageRu() ? "Textures/new_menu2_rus" : "Textures/new_menu2";
		// Using material gives the background its own material copy for the localized texture.
		bgSprite.renderer.material.mainTexture = (Texture2D) Resources.Load(resName,typeof(Texture2D));

		if (UserSettingsPath.IsLanguageRu()){
			ButStart.SetButtonImages("play_rus","play2_rus");
			ButMoreGames.SetButtonImages("moregames_rus","moregames2_rus");
		}else{
			// The Vkontakte button is shown only with the Russian language.
			ButVkontakte.gameObject.active = false;
		}
	}

	private void Start()
	{
		AnalyticLogger.SetupGoogleAnalytics();
		AnalyticLogger.LogMainScene();
		Configuration.SetOrthographicCamera();

		if (UserSettingsPath.IsLanguageRu())
		{
			TextCredits.text = "Создатели\r\nИван Смирнов\r\nПётр Соколов\r\nОлег Морозов\r\n-Zed-\r\n\r\nCopyright 2013 Sample Studio Inc\r\nExample Games Ltd\r\n";
		}else
		{
			TextCredits.text = "Credits\r\nIvan Smirnov\r\nPetr Sokolov\r\nOleg Morozov\r\n-Zed-\r\n\r\nCopyright 2013 Sample Studio Inc\r\nExample Games Ltd\r\n";
		}

		_panelSettings = SpriteWrapperBase.Get(GameObject.Find("PanelSettings"));
		// The panel starts at its hidden y and inactive until opened.
		_panelSettings.Y = _panelSettingOutY;
		_panelSettings.gameObject.SetActiveRecursively(false);
		ButSettings.Clicked += ButSettings_Clicked;
		ButExit.Clicked += ButExit_Clicked;

		// Both music buttons, including the off button's pressed sprite, are put on the on
		// button's spot, so SetMusicOn swaps them in place.
		_butMusicPosition = ButMusicOn.Sprite.Position;
		ButMusicOff.Sprite.Position = ButMusicOff.SpriteActive.Position = _butMusicPosition;
		// Applying the saved setting also writes it back and saves.
		SetMusicOn(GameSaves.Inst.IsMusicOn);

		ButMusicOff.Clicked += ButMusic_Clicked;
		ButMusicOn.Clicked += ButMusic_Clicked;

		ButStart.Clicked += ButStart_Clicked;
		ButHelp.Clicked += ButHelp_Clicked;
		ButMoreGames.Clicked += ButMoreGames_Clicked;
		ButFacebook.Clicked += (o) =>
			{
				AnalyticLogger.LogMainSceneFacebookButton();
				Application.OpenURL("http://www.facebook.com/samplestudio");
			};
		ButTwitter.Clicked += (o) =>
			{
				AnalyticLogger.LogMainSceneTwitterButton();
				Application.OpenURL("http://twitter.com/sample_studio");
			};
		ButVkontakte.Clicked += (o) =>
			{
				AnalyticLogger.LogMainSceneVkontakteButton();
				Application.OpenURL("http://vk.com/samplestudio");
			};

		_helpScreen = new HelpScreen(this);

		SpriteHelper.ShadeBlackOut(ref _objBlack, () => { _isShadeOutCompleted = true; });
	}

	private void SetMusicOn(bool isOn)
	{
		ButMusicOn.SetVisible(isOn);
		ButMusicOff.SetVisible(!isOn);

		GameSaves.Inst.IsMusicOn = isOn;
		GameSaves.Inst.Save();
	}

	private void ButMusic_Clicked(SpriteButton sender)
	{
		AnalyticLogger.LogMainSettingsSceneMusicButton();
		// Clicking the shown on button turns music off, and the off button turns it on.
		SetMusicOn(sender == ButMusicOn ? false : true);
	}

	private void ButSettings_Clicked(SpriteButton sender)
	{
		// Ignored while open, so repeated clicks do not restart the slide.
		if (_isPanelSettingsVisible)
			return;
		AnalyticLogger.LogMainSceneSettingsButton();
		ButStart.IsCanTouched = ButSettings.IsCanTouched = ButMoreGames.IsCanTouched = false;
		_isPanelSettingsVisible = true;
		_panelSettings.gameObject.SetActiveRecursively(true);
		// Stops a closing slide still running, so its end does not hide the panel again.
		_panelSettings.GetEx2dSprite().StopAllCoroutines();
		_panelSettings.GetEx2dSprite().StartCoroutine(TweetNano.To(0.4f, null, _panelSettings.Y, 0,
		                            (float newY) => { _panelSettings.Y = newY; }) );
	}

	private void ButExit_Clicked(SpriteButton sender)
	{
		// Ignored while closed, so the calls from Update and Escape do nothing then.
		if (!_isPanelSettingsVisible)
			return;
		AnalyticLogger.LogMainSettingsSceneExitButton();
		ButStart.IsCanTouched = ButSettings.IsCanTouched = ButMoreGames.IsCanTouched = true;
		_isPanelSettingsVisible = false;
		_panelSettings.GetEx2dSprite().StopAllCoroutines();
		// The panel deactivates only when the 0.4-second slide back to -370 completes.
		_panelSettings.GetEx2dSprite().StartCoroutine(TweetNano.To(0.4f,
		                            () => { _panelSettings.gameObject.SetActiveRecursively(false); },
		                            _panelSettings.Y, _panelSettingOutY,
		                            (float newY) => { _panelSettings.Y = newY; }) );
	}

	private void ButStart_Clicked(SpriteButton sender)
	{
		AnalyticLogger.LogMainScenePlayButton();
		// Setting the flag blocks any Escape action from here on.
		_isShadeInStarted = true;
		SpriteHelper.ShadeBlackIn(ref _objBlack, () => { Application.LoadLevel("selectlevel"); });
	}

	private void SetButtonsTouchable(bool isCanTouched)
	{
		ButExit.IsCanTouched =
		ButHelp.IsCanTouched =
		ButMusicOff.IsCanTouched =
		ButMusicOn.IsCanTouched = isCanTouched;
	}

	private void ButHelp_Clicked(SpriteButton sender)
	{
		AnalyticLogger.LogMainSettingsSceneHelpButton();
		TextCredits.gameObject.active = false;
		SetButtonsTouchable(false);
		// The background object is cloned as the help sprite and scaled to 0.875 vertically.
		_helpScreen.ShowHelpScreen(GameObject.Find("Bg"), new Vector3(0, -30, -20), 0.875f);
		// OnHide is only called when the last page is dismissed, so setting it after showing is in
		// time.
		_helpScreen.OnHide = () =>
		{
			TextCredits.gameObject.active = true;
			SetButtonsTouchable(true);
		};
	}

	private void ButMoreGames_Clicked(SpriteButton sender)
	{
		AnalyticLogger.LogMainSceneMoreGamesButton();
		Application.OpenURL("market://search?q=pub:Sample Studio, Inc.");
	}

	private void Update()
	{
		// The help screen relies on this per-frame call to react to clicks.
		_helpScreen.Update();

		if (_isPanelSettingsVisible)
		{
			Vector3 position;
			if (InputHelper.IsClickOrTouch(out position, true))
			{
				// Any click or touch outside the panel's rect closes it.
				if (!_panelSettings.GetRect().Contains(position.ToVector2()))
				{
					ButExit_Clicked(null);
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (_isShadeOutCompleted && !_isShadeInStarted)
			{
				if (_isPanelSettingsVisible)
				{
					ButExit_Clicked(null);
				}
				else
				{
					// Keeps repeated Escape presses from starting the quit fade twice.
					if (!_isButBackClicked)
					{
						_isButBackClicked = true;

						SpriteHelper.ShadeBlackIn(ref _objBlack, () => { Application.Quit(); });
					}
				}
			}
		}
	}
}
