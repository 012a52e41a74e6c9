/*
 * Runs level selection: localizes the background and back button, builds a 3 by 5 grid of level
 * buttons from the first one in the scene, and fades in from black. Clicking an unlocked level
 * stores its zero-based index, fades out the menu music and loads the level scene; the back button
 * or Escape fades back to the main menu. Clicks and Escape act only after the opening fade and
 * before any closing fade.
 */
using UnityEngine;

public class SelectLevelScene : MonoBehaviour
{
	private GameObject _objBlack;
	private bool _isButBackClicked;
	private bool _isShadeOutCompleted;
	private bool _isShadeInStarted;

	private void Awake()
	{
		var bgSprite = GameObject.Find("SpriteFon").GetComponent<exSprite>();
		var resName = UserSettingsPath.IsLanguageRu() ? "Textures/new_levels_rus" : "Textures/new_levels";
		bgSprite.renderer.material.mainTexture = (Texture2D) Resources.Load(resName,typeof(Texture2D));
		
		if (UserSettingsPath.IsLanguageRu())
		{
			var button = GameObject.Find("ButtonBack").GetComponent<SpriteTwoStatesButton>();
			button.SetButtonImages("back1_rus","back2_rus");
		}
	}

	private void InitBoxLevels()
	{
		// The scene's own button is level 1, always unlocked, and serves as the template for the
		// rest.
		var levelButton = GameObject.Find("SpriteLevel1").GetComponent<LevelButton>();
		levelButton.Init(1, false);
		levelButton.Clicked += LevelButton_Clicked;

		var dx = 52f;
		var dy = 50f;

		var cnt = 0;

		// Example: row y 1, column x 2 is the sixth button, cnt 6, placed 104 right and 50 down
		// from level 1, unlocked unless save index 5 is locked.
		for (var y = 0; y < 5; y++)
		{
			for (var x = 0; x < 3; x++)
			{
				cnt++;
				// The first cell is the template itself, already set up, so it is only counted.
				if (y == 0 && x == 0)
				{
					continue;
				}
				var newLevelButton = ((GameObject) Instantiate(levelButton.gameObject)).GetComponent<LevelButton>();
				newLevelButton.Sprite.Position = new Vector2(levelButton.Sprite.Position.x + dx*x, levelButton.Sprite.Position.y - dy*y);

				// Save indices are zero-based, so level cnt is checked at cnt - 1.
				newLevelButton.Init(cnt, GameSaves.Inst.IsLevelLocked(cnt - 1));
				newLevelButton.Clicked += LevelButton_Clicked;
			}
		}
	}

	private void LevelButton_Clicked(SpriteButton sender)
	{
		if (!_isShadeOutCompleted || _isShadeInStarted)
			return;

		var levelButton = (LevelButton) sender;
		if (levelButton.IsLocked)
			return;

		LevelSettings.LevelIndex = levelButton.LevelNumber - 1;

		// The music player survives scene loads, so it is faded out here before the level scene
		// loads.
		BackgroundMusicPlayer.Inst().StopMainBackgroundMusic();

		_isShadeInStarted = true;
		SpriteHelper.ShadeBlackIn(ref _objBlack, () => { Application.LoadLevel("level1"); });
	}

	private void BackButton_Clicked(SpriteButton sender)
	{
		// Either flag blocks a second transition.
		if (_isButBackClicked || _isShadeInStarted)
			return;

		_isButBackClicked = true;
		_isShadeInStarted = true;
		SpriteHelper.ShadeBlackIn(ref _objBlack, () => { Application.LoadLevel("mainmenu"); });
	}

	private void Start()
	{
		AnalyticLogger.SetupGoogleAnalytics();
		AnalyticLogger.LogSelectLevelScene();
		Configuration.SetOrthographicCamera();

		var button = GameObject.Find("ButtonBack").GetComponent<SpriteTwoStatesButton>();
		button.Clicked += BackButton_Clicked;

		InitBoxLevels();

		SpriteHelper.ShadeBlackOut(ref _objBlack, () => { _isShadeOutCompleted = true; });
	}


	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (_isShadeOutCompleted && !_isShadeInStarted)
				BackButton_Clicked(null);
		}
	}
}
