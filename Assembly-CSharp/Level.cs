/*
 * Runs the gameplay scene. Start wires the buttons, hides the settings panel off screen, creates
 * the help screen, LevelManager and Lamps, and swaps in alternate images when IsLanguageRu is
 * true. The BlockController is built on the first Update, and InitLevel then sets up the board,
 * which restart and next level reuse. Each frame, unless paused or complete, it updates blocks,
 * raises Power while nothing is matched, refreshes the lamps and updates LevelManager. Pause,
 * resume, restart, exit, next and game over share _isPanelSettingsVisible, and screen changes
 * happen under a black shade.
 */
using System.Collections;
using UnityEngine;

public class Level : MonoBehaviour {
	SpriteWrapperBase _panelSettings;
	bool _isPanelSettingsVisible;
	Vector2 _butMusicPosition;
	int _panelSettingOutY = 370;
	public SpriteTwoStatesButton ButPause;
	public SpriteTwoStatesButton ButExit;
	public SpriteTwoStatesButton ButHelp;
	public SpriteTwoStatesButton ButMusicOn;
	public SpriteTwoStatesButton ButMusicOff;
	public SpriteTwoStatesButton ButResume;
	public SpriteTwoStatesButton ButRestart;
	public exSprite SpriteGameOver;
	public exSprite SpriteCongratulations;	
	public exSprite SpriteTitle;
	public SpriteTwoStatesButton WinScreenButExit;
	public SpriteTwoStatesButton WinScreenButNext;
	GameObject _winScreen;
	HelpScreen _helpScreen;
	GameObject _objBlack;
	public GameObject GetParticleBonusPrefab()
	{
		return _particleBonusPrefab;
	}

	GameObject _bonusPrefab;
	GameObject _particleBonusPrefab;
	public GameplaySoundManager SoundManager;
	AudioSource _audioSourceBackground;
	public LevelManager LevelManager;
	public float Power
	{
		get
		{
			return _power;
		}
	}

	void Start()
	{
		AnalyticLogger.SetupGoogleAnalytics();
		AnalyticLogger.LogGameplayScene();
		Configuration.SetOrthographicCamera();

		// Escape is ignored until this fade-out callback sets _isShadeOutCompleted.
		SpriteHelper.ShadeBlackOut(ref _objBlack, delegate {
			_isShadeOutCompleted = true;
		});
		
		_panelSettings = SpriteWrapperBase.Get(GameObject.Find("PanelSettings"));
		// This is the hidden position. Pause slides the panel from here to Y 0, and resume slides
		// it back.
		_panelSettings.Y = _panelSettingOutY;
		_panelSettings.gameObject.SetActiveRecursively(false);
		
		ButPause.Clicked += ButPause_Clicked;
		ButResume.Clicked += ButResume_Clicked;
		ButRestart.Clicked += ButRestart_Clicked;
		ButExit.Clicked += ButExit_Clicked;
		ButHelp.Clicked += ButHelp_Clicked;

		_butMusicPosition = ButMusicOn.Sprite.Position;
		
		// Both music buttons share one spot and SetMusicOn shows only one of them, so the visible
		// button reflects the saved setting.
		ButMusicOff.SpriteActive.Position = ButMusicOff.Sprite.Position = _butMusicPosition;
		SetMusicOn(GameSaves.Inst.IsMusicOn);		
		ButMusicOff.Clicked += ButMusic_Clicked;
		ButMusicOn.Clicked += ButMusic_Clicked;
		
		_winScreen = GameObject.Find("WinScreen");

		WinScreenButExit.Clicked += ButExit_Clicked;
		WinScreenButNext.Clicked += ButNext_Clicked;

		_helpScreen = new HelpScreen(this);

		_blocksParent = GameObject.Find("BlockController");

		SoundManager = GetComponent<GameplaySoundManager>();

		LevelManager = new LevelManager(this);
		_lamps = new Lamps(this);

		if (UserSettingsPath.IsLanguageRu())
		{
			ButResume.SetButtonImages("resume_rus", "resume2_rus");
			ButRestart.SetButtonImages("restart_rus", "restart2_rus");
			WinScreenButNext.SetButtonImages("next__1_rus", "next__2_rus");

			SpriteGameOver.SetFrameName("gameover_rus");
			SpriteCongratulations.SetFrameName("cong_rus");
			SpriteTitle.SetFrameName("title_rus");
			SpriteHelper.SetY(SpriteTitle.gameObject, SpriteTitle.transform.position.y - 5);
		}
	}

	/// <summary>
	/// Also saves the choice in GameSaves, which PlayAudioBonus checks before playing.
	/// </summary>
	void SetMusicOn(bool isOn)
	{
		ButMusicOn.SetVisible(isOn);
		ButMusicOff.SetVisible(!isOn);
		GameSaves.Inst.IsMusicOn = isOn;		
		GameSaves.Inst.Save();
	}
	
	void ButMusic_Clicked(SpriteButton sender)
	{
		AnalyticLogger.LogGameplayPauseMusicButton(_isGameOver);
		// The On button is the one visible while music plays, so clicking it turns music off.
		SetMusicOn(sender == ButMusicOn ? false : true);
	}
	
	void PauseImmediately()
	{
		LevelManager.PauseOn();
		_blockController.PauseOn();
	}
	
	void ButPause_Clicked(SpriteButton sender)
	{
		// Pause requests are ignored while the panel is already open.
		if (_isPanelSettingsVisible)
		{
			return;
		}
		
		// A null sender, as passed by TryGameOver, skips the analytics call.
		if (sender == ButPause)
		{
			AnalyticLogger.LogGameplayScenePauseButton();
		}
		PauseImmediately();

		ButPause.IsCanTouched = false;
		_isPanelSettingsVisible = true;
		_panelSettings.gameObject.SetActiveRecursively(true);
		ButResume.SetVisible(true);
		SpriteHelper.SetVisible(SpriteGameOver.gameObject, false);
		// Stopping the sprite's coroutines cancels any slide still running, so it cannot keep
		// moving Y against the new one.
		_panelSettings.GetEx2dSprite().StopAllCoroutines();
		_panelSettings.GetEx2dSprite().StartCoroutine(
			TweetNano.To(0.4f, 
			             null,
			             _panelSettings.Y, 0,
				delegate(float newY) 
				{
					_panelSettings.Y = newY;
				}));
	}
	
	void ResumeImmediately(bool isStopMusic)
	{
		ButPause.IsCanTouched = true;
		_isPanelSettingsVisible = false;
		LevelManager.PauseOff();
		_blockController.PauseOff();	
		_panelSettings.gameObject.SetActiveRecursively(false);
	}

	void ButResume_Clicked(SpriteButton sender)
	{
		// Acts only while the panel is open. The game resumes only after the 0.4 s slide-out has
		// finished.
		if (!_isPanelSettingsVisible)
		{
			return;
		}
		
		if (sender == ButResume)
		{
			AnalyticLogger.LogGameplayPauseResumeButton();
		}

		_panelSettings.GetEx2dSprite().StopAllCoroutines();
		_panelSettings.GetEx2dSprite().StartCoroutine(
			TweetNano.To(0.4f, 
			             delegate 
			             {                                    
								ResumeImmediately(sender == ButRestart);				
			             },
				_panelSettings.Y, _panelSettingOutY,
				delegate(float newY) 
				{
					_panelSettings.Y = newY;
				}));		
	}	

	void RestartImmediately()
	{
		EventLocator.Inst.Perform("EVENT_RESTART");
		SoundManager.TokSoundBehavior.Stop();
		// Only the block controller is unpaused here; LevelManager stays paused until
		// ResumeImmediately runs, which both callers do next.
		_blockController.PauseOff();
		InitLevel();
	}

	void ButRestart_Clicked (SpriteButton sender)
	{
		AnalyticLogger.LogGameplayPauseRestartButton(_isGameOver);

		RestartImmediately();
		// The panel is still open, so this call slides it out and resumes once the slide ends.
		ButResume_Clicked(sender);
	}
	
	bool _isButBackClicked;
	void ButExit_Clicked(SpriteButton sender)
	{
		// One-shot guard: after the first exit request, further clicks and Escape presses do
		// nothing.
		if (_isButBackClicked)
		{
			return;
		}

		_isButBackClicked = true;
		if (sender == ButExit)
		{
			AnalyticLogger.LogGameplayPauseExitButton(_isGameOver);
		}
		else if (sender == WinScreenButExit)
		{
			AnalyticLogger.LogGameplayWinSceneExitButton();
		}

		SoundManager.StopBackgroundMusic();
		// Once the screen is fully black, the game is unpaused, the sound manager's subscriptions
		// are dropped, and the selectlevel scene is loaded.
		SpriteHelper.ShadeBlackIn(ref _objBlack, delegate
				{
					ResumeImmediately(true);
					SoundManager.Destroy();
					Application.LoadLevel("selectlevel");
				});
	
	}

	void ButNext_Clicked (SpriteButton sender)
	{
		SetWinScreenButtonsTouchable(false);
		AnalyticLogger.LogGameplayWinSceneContinueButton();
		// A zero saved score for the level being left is only logged.
		if (GameSaves.Inst.GetLevelScore(LevelSettings.LevelIndex) == 0)
		{
			Debug.LogError(string.Format("Score of level{0} = 0", LevelSettings.LevelIndex));
		}
		// Incremented before the restart, so InitLevel reads the next level's settings, such as
		// PowerSpeed.
		LevelSettings.LevelIndex++;

		
		SpriteHelper.ShadeBlackIn(ref _objBlack, delegate {		
			RestartImmediately();
			ResumeImmediately(true);
			ButPause.SetVisible(true);
			
			if (_fireworks != null)
			{
				_fireworks.Stop();
			}
			
			// Moves the win screen aside; ShowWinScreen brings it back to X 0.
			SpriteHelper.SetX(_winScreen, 400);
			

			SpriteHelper.ShadeBlackOut(ref _objBlack, null);
		});
	}

	void SetButtonsTouchable(bool isCanTouched)
	{
		ButExit.IsCanTouched = 
			ButHelp.IsCanTouched = 
				ButMusicOff.IsCanTouched =
				ButMusicOn.IsCanTouched = 
				ButRestart.IsCanTouched =
				ButResume.IsCanTouched =
				isCanTouched;
	}

	void ButHelp_Clicked (SpriteButton sender)
	{
		AnalyticLogger.LogGameplayPauseHelpButton(_isGameOver);
		SetButtonsTouchable(false);
		_helpScreen.ShowHelpScreen(GameObject.Find("SpriteBg2"), new Vector3(0, -240, -190f), 1);
		_helpScreen.OnHide = delegate {			
				SetButtonsTouchable(true);
			};
	}

	void SetWinScreenButtonsTouchable(bool isTouchable)
	{
		WinScreenButNext.IsCanTouched = WinScreenButExit.IsCanTouched = isTouchable;
	}	

	public void ShowWinScreen(bool isEndOfLevels)
	{
		AnalyticLogger.LogGameplayWinScene();

		PauseImmediately();
		SetWinScreenButtonsTouchable(false);
		// The win content is set up while the screen is black. The win buttons become touchable
		// only after the fade-out.
		SpriteHelper.ShadeBlackIn(ref _objBlack, delegate {
			EventLocator.Inst.Perform("SHOW_WIN_SCREEN");
			ButPause.SetVisible(false);
			
			WinScreenButNext.SetVisible(!isEndOfLevels);
			
			ComboText.DestroyAll();
			LevelManager.HideLabels();
			
			SpriteHelper.SetX(_winScreen, 0);

			// The city and fireworks are created on the first win and reused on later ones.
			_city = _city ?? new City();
			_city.Prepare();
			_city.LightUp(20);

			if (_fireworks == null)
			{			
				_fireworks = new CityFireworks(this, this, _winScreenParticle);
			}

			_fireworks.Start();

			SpriteHelper.ShadeBlackOut(ref _objBlack, delegate {
				SetWinScreenButtonsTouchable(true);
			});
		});
	}

	public void TryGameOver()
	{
		// Game over waits while lines are about to be destroyed or any blocks are matched. Lamps
		// calls this on each update while Power is at least 100, so it goes through once both
		// clear.
		if (_blockController.IsHasLineDestroyingPrepare())
		{
			return;
		}
		
		if (MachedBlocks.Count > 0)
		{
			return;
		}

		AnalyticLogger.LogGameplayOverScene();
		_isGameOver = true;
		EventLocator.Inst.Perform("GAME_OVER");
		
		// Reuses the pause panel but hides resume, so neither Escape nor a tap outside can close
		// it.
		ButPause_Clicked(null);	
		ButResume.SetVisible(false);
		SpriteHelper.SetVisible(SpriteGameOver.gameObject, true);				
	}
	
	public BonusBehavior CreateBonusSprite(Vector2 bonusPosition)
	{
		SpriteWrapperBase spriteBonus = PlatformDependent.CreateSpriteByPrefab(_bonusPrefab);		
		spriteBonus.gameObject.transform.parent = _blocksParent.transform;
		
		spriteBonus.Position = bonusPosition;		
		spriteBonus.IsVisible = false;
		
		return spriteBonus.gameObject.GetComponent<BonusBehavior>();
	}
	
	public IEnumerator BonusSpriteFirstUpdate (SpriteWrapperBase spriteBonus)
	{
		// Yielding an ordinary value waits one frame, so the sprite stays hidden for the frame it
		// is created in.
		yield return false;
		spriteBonus.IsVisible = true;		
	}	
	
	bool _isFirstUpdated;
	
	void FirstUpdate()
	{
		// Runs once, and creates the block controller here rather than in Start.
		if (_isFirstUpdated)
		{
			return;
		}
		
		_isFirstUpdated = true;

		_blockController = new BlockController(this, BlockConst.AreaTopLeft, 9);
		InitLevel();
	}

	void InitLevel()
	{
		// The prefabs load on the first InitLevel only; restarts reuse them.
		if (_bonusPrefab == null)
		{
			_bonusPrefab = (GameObject)Resources.Load("Prefabs/SpriteBonus");
			_particleBonusPrefab = (GameObject)Resources.Load("Prefabs/ParticleBonus");
		}

		// With the match count at zero, Power starts rising from the first frame.
		MachedBlocks.Count = 0;
		_blockController.InitLevel(_blocksParent.transform);		
		_lamps.Clear();		

		LevelManager.Prepare();
		PowerSpeed = LevelSettings.PowerSpeed;
	}

	public void CleanPower()
	{
		_isGameOver = false;
		_power = 0;
	}

	public float PowerSpeed;
	

	BlockController _blockController;
	GameObject _blocksParent;
	City _city;
	public Transform _winScreenParticle;
	CityFireworks _fireworks;
	public Material _materialParticle1;
	float _power;
	Lamps _lamps;
	bool _isGameOver;
	bool _isShadeOutCompleted;

	void Update()
	{
		EventLocator.Inst.Perform("EVENT_UPDATE");
		FirstUpdate();
		_helpScreen.Update();
		
	
		
		// Escape maps to the on-screen buttons by state: exit on a completed level, pause during
		// play, and resume while paused unless the game-over panel has hidden resume.
		if(Input.GetKeyDown(KeyCode.Escape) && _isShadeOutCompleted)
		{
			switch(LevelManager.GetState())
			{
			case GameplayState.LevelComplete:
				 ButExit_Clicked(null);
				return;
			case GameplayState.Game:
				ButPause_Clicked(ButPause);
				return;
			case GameplayState.Pause:
				if (ButResume.IsVisible())
				{
					ButResume_Clicked(null);
				}
				return;
			default:
				break;
			}
		}	
		
		Vector3 point;
		if (_isPanelSettingsVisible && InputHelper.IsClickOrTouch(out point))
		{
			// A tap outside the open panel closes it like the resume button does, but not on the
			// game-over panel.
			if (!_panelSettings.GetRect().Contains(point.ToVector2()) && ButResume.IsVisible())
			{
				ButResume_Clicked(null);
			}
		}

		if (LevelManager.GetState() == GameplayState.Pause ||
			LevelManager.GetState() == GameplayState.LevelComplete ||
			LevelManager.GetState() == GameplayState.GameComplete)
		{
			return;
		}

		_blockController.ManualUpdate();
		
		if (MachedBlocks.Count == 0)
		{
			// The gain is scaled to 60 frames per second and then by 1.2. For example, PowerSpeed
			// 0.01 at 1/60 s adds 0.012 per frame. The cap of 105 lets Power pass the 100 that
			// Lamps treats as game over.
			float dt = PowerSpeed * Time.deltaTime * 60f;
			dt *= 1.2f;
			_power = Mathf.Clamp(_power + dt, 0, 105);
		}
		_lamps.Update();
		
		LevelManager.ManualUpdate();
	}

	public void LightUp()
	{
		// Lowers Power by 15, with a floor of 0 and a ceiling of 100.
		_power = Mathf.Clamp(_power - 15, 0, 100);
		LevelManager.LightUp();
	}
}
