/*
 * Tracks progress of one level: lamps lit against the building's window count, the score earned
 * this run on top of the saved totals, and the gameplay state. Prepare resets counters and labels
 * before a run; LightUp, AddCombo and AddBonusScore add points and refresh the labels and the
 * progress bar. ManualUpdate, called while in play, completes the level once every lamp is lit and
 * the animations have settled, saving a better level score and showing the win screen.
 */
using UnityEngine;

public class LevelManager
{
	/// <summary>
	/// Bar scale when every lamp is lit; ManualUpdate treats 182 or more as full.
	/// </summary>
	private const float ProgressMaxBarHeight = 183.0f;

	private readonly Level _level;

	private int _lightLamps;
	private int _needLamps;
	private int _score;
	private int _earnedScore;
	private int _comboBonus;

	/// <summary>
	/// The label's text as authored in the scene, used as the Russian prefix.
	/// </summary>
	private string _levelTextRussian;

	private SpriteWrapperBase _scoreProgressbar;
	private TextMesh _textLevel;
	private TextMesh _textTillEnd;
	private TextMesh _textScores;

	private GameplayState _state;


	public LevelManager(Level level)
	{
		_level = level;

		_scoreProgressbar = new SpriteWrapperBase();
		_scoreProgressbar.Init(GameObject.Find("SpriteScoreProgressbar"));
		SpriteHelper.SetScaleY(_scoreProgressbar.gameObject, 0);

		_textLevel = GameObject.Find("TextLevel").GetComponent<TextMesh>();
		// Read before UpdateTextLevel overwrites the label.
		_levelTextRussian = _textLevel.text;
		_textTillEnd = GameObject.Find("TextTillEnd").GetComponent<TextMesh>();
		_textScores = GameObject.Find("TextScores").GetComponent<TextMesh>();
	}

	public GameplayState GetState()
	{
		return _state;
	}

	private void SetState(GameplayState newState)
	{
		_state = newState;
	}

	public void HideLabels()
	{
		_textLevel.gameObject.active = false;
	}

	public void TryGameOver()
	{
		if (GetState() != GameplayState.Game)
			return;
		_level.TryGameOver();
	}

	private void Dispose()
	{
		_level.SoundManager.TokSoundBehavior.Stop();
	}

	public void Prepare()
	{
		_lightLamps = 0;
		_comboBonus = 0;
		_earnedScore = 0;
		_needLamps = 0;
		_level.SoundManager.TokSoundBehavior.Stop();
		_level.CleanPower();

		// The base is the saved total minus this level's saved score, so a replayed level's old
		// result is not counted twice. Example: a total of 12000 with 5000 saved here gives a base
		// of 7000.
		_score = GameSaves.Inst.TotalScore();
		_score -= GameSaves.Inst.GetLevelScore(LevelSettings.LevelIndex);
		_needLamps = LevelSettings.Building.WindowsCount;

		UpdateTextScores();
		UpdateTextTillEnd();
		UpdateTextLevel();
		CleanProgress();
	}

	public int TotalScore()
	{
		return _score + _earnedScore;
	}

	public void PauseOn()
	{
		if (GetState() != GameplayState.Game)
			return;
		SetState(GameplayState.Pause);
		EventLocator.Inst.Perform("EVENT_PAUSE");
	}

	public void PauseOff()
	{
		SetState(GameplayState.Game);
		EventLocator.Inst.Perform("EVENT_RESUME");
	}

	public void CompleteLevel()
	{
		SaveScore();

		// With 15 levels, index 14 gives 15 >= 15, so it is the last level.
		var isEndOfLevels = LevelSettings.LevelIndex + 1 >= LevelSettings.LevelCount;

		SetState(GameplayState.LevelComplete);
		_level.ShowWinScreen(isEndOfLevels);
		_level.SoundManager.PlaySoundWin();
	}

	private void SaveScore()
	{
		var savedScore = GameSaves.Inst.GetLevelScore(LevelSettings.LevelIndex);

		// Only a higher score this run replaces the saved one; equal or lower scores are not
		// written.
		if (_earnedScore > savedScore)
		{
			GameSaves.Inst.SetLevelScore(LevelSettings.LevelIndex, _earnedScore);
			GameSaves.Inst.Save();
		}
	}

	private void CompleteLevel2()
	{
	}

	private void CompleteLevel3()
	{
		_level.SoundManager.TokSoundBehavior.Stop();
	}

	private void CompleteGame(bool win = true)
	{
		SetState(GameplayState.GameComplete);
		Dispose();
	}

	public void LightUp()
	{
		// Each lit lamp adds 1000 points; the count is clamped to the lamps needed, so extra calls
		// still score but cannot push progress past full.
		_earnedScore += 1000;
		_lightLamps = Mathf.Clamp(_lightLamps + 1, 0, _needLamps);
		UpdateProgress();
		UpdateTextScores();
	}

	private void UpdateTextScores()
	{
		_textScores.text = TotalScore().ToString();
	}

	private void UpdateTextLevel()
	{
		_textLevel.gameObject.active = true;
		_textLevel.text = string.Format("{0} {1}", UserSettingsPath.IsLanguageRu() ? _levelTextRussian : "Level ", LevelSettings.LevelIndex + 1);
	}

	private void UpdateTextTillEnd()
	{
		_textTillEnd.text = string.Format("{0}/{1}", _lightLamps, _needLamps);
	}

	private void CleanProgress()
	{
		_scoreProgressbar.GetEx2dSprite().StopAllCoroutines();
		SpriteHelper.SetScaleY(_scoreProgressbar.gameObject, 0);
	}

	private void UpdateProgress()
	{
		// Example: 5 of 10 lamps gives 183 * 5 / 10 = 91.5.
		var scaledHeight = ProgressMaxBarHeight * _lightLamps / _needLamps;
		// Stopping the running tween keeps two animations from fighting over the scale; the new
		// one starts from the current scale and eases out over one second.
		_scoreProgressbar.GetEx2dSprite().StopAllCoroutines();
		_scoreProgressbar.GetEx2dSprite().StartCoroutine(TweetNano.To(1, null,
		                                                              SpriteHelper.GetScaleY(_scoreProgressbar.gameObject),
		                                                              scaledHeight,
		                                                              value =>
		                                                              {
			                                                              SpriteHelper.SetScaleY(_scoreProgressbar.gameObject, value);
		                                                              }, TweetNanoCubic.EaseOut, true));
		UpdateTextTillEnd();
	}

	public void AddCombo(int cnt)
	{
		// The combo's points go into both this run's score and the combo total.
		var score = new ComboText().Show(cnt);
		_earnedScore += score;
		_comboBonus += score;
		UpdateTextScores();
		_level.SoundManager.PlaySoundCombo();
	}

	public void AddBonusScore()
	{
		_earnedScore += 2000;
		UpdateTextScores();
	}

	public bool ManualUpdate()
	{
		if (GetState() != GameplayState.Game)
			return false;

		float animProgress = SpriteHelper.GetScaleY(_scoreProgressbar.gameObject);
		// Completion waits for all lamps, for no bonus or combo animation still running, and for
		// the bar tween to have nearly reached its 183 height.
		if (_lightLamps >= _needLamps && GetState() != GameplayState.LevelComplete &&
		    AddBonusAnim.Count == 0 && ComboText.Count == 0 && animProgress >= 182)
		{
			CompleteLevel();
		}

		// Reports whether the level was in play this frame.
		return true;
	}
}
