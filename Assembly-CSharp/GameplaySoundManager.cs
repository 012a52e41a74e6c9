/*
 * Owns the gameplay audio. Awake subscribes to the pause, resume, music toggle and win events and
 * adds three AudioSources to the Main Camera: a looping tick source wrapped as TokSoundBehavior, a
 * looping background track that starts at once, and a non-looping source shared by all bonus-style
 * sounds. Destroy must be called to drop the subscriptions. StopBackgroundMusic fades the track
 * and then destroys this game object.
 */
using UnityEngine;

public class GameplaySoundManager : MonoBehaviour
{
	public AudioClip _soundTok;
	AudioSource _musicSourceTok;
	AudioSource _audioSourceBackground;
	public AudioClip _musicBackground;
	AudioSource _audioSourceBonus;
	public AudioClip _soundBonus;
	public AudioClip _soundCombo;
	public AudioClip _soundWin;
	public AudioClip _soundFireworkBoom;

	public SoundBehavior TokSoundBehavior;

	SoundBehavior _backgroundSoundBehavior;

	void OnEventPause(object obj)
	{
		TokSoundBehavior.Pause();
	}

	void OnEventResume(object obj)
	{
		TokSoundBehavior.Resume();
	}

	void OnEventMusicOn(object obj)
	{
		// The event payload must be a boxed bool. True resumes the background track and false
		// pauses it; the tick sound is not touched.
		bool isOn = (bool)obj;
		if (isOn)
		{
			_backgroundSoundBehavior.Resume();
		}
		else
		{
			_backgroundSoundBehavior.Pause();
		}
	}	

	void OnShowWinScreen(object obj)
	{
		TokSoundBehavior.Stop();
	}

	public void Destroy()
	{
		EventLocator.Inst.Unsubscribe("EVENT_PAUSE", OnEventPause);
		EventLocator.Inst.Unsubscribe("EVENT_RESUME", OnEventResume);
		EventLocator.Inst.Unsubscribe("EVENT_MUSIC_ON_OFF", OnEventMusicOn);
		EventLocator.Inst.Unsubscribe("SHOW_WIN_SCREEN", OnShowWinScreen);
	}

	void Awake()
	{
		EventLocator.Inst.Subscribe("EVENT_PAUSE", OnEventPause);
		EventLocator.Inst.Subscribe("EVENT_RESUME", OnEventResume);
		EventLocator.Inst.Subscribe("EVENT_MUSIC_ON_OFF", OnEventMusicOn);
		EventLocator.Inst.Subscribe("SHOW_WIN_SCREEN", OnShowWinScreen);

		GameObject gameCam = GameObject.Find("Main Camera");
		_musicSourceTok = gameCam.AddComponent<AudioSource>();
		_musicSourceTok.volume = 0.9f;
		_musicSourceTok.clip = _soundTok;
		_musicSourceTok.loop = true;		
		 
		_audioSourceBackground = gameCam.AddComponent<AudioSource>();		
		_audioSourceBackground.clip = _musicBackground;
		_audioSourceBackground.volume = 0.7f;		
		_audioSourceBackground.loop = true;
		_backgroundSoundBehavior = new SoundBehavior(_audioSourceBackground);
		_backgroundSoundBehavior.Play();

		_audioSourceBonus = gameCam.AddComponent<AudioSource>();

		_audioSourceBonus.loop = false;
		
		// Assigned here, so any value set on the public field beforehand is replaced.
		TokSoundBehavior = new SoundBehavior(_musicSourceTok);
	}

	public void StopBackgroundMusic()
	{
		// Fades the background volume from its current value to 0 over the shade-in time, then
		// destroys this game object.
		StartCoroutine(TweetNano.To(SpriteHelper.ShadeBlackInTime, 
					delegate 
					{
						Destroy(gameObject);
					},
					_audioSourceBackground.volume, 0f, 
					delegate (float value) 
					{
						_audioSourceBackground.volume = value;
					}));						
	}

	public void PlaySoundBonus()
	{
		PlayAudioBonus(_soundBonus, volume:1f);
	}

	public void PlaySoundCombo()
	{	
		PlayAudioBonus(_soundCombo, volume:0.5f);
	}

	public void PlaySoundWin()
	{
		PlayAudioBonus(_soundWin, volume:1f);
	}	

	public void PlaySoundFireworkBoom()
	{
		// A firework is skipped while the shared source reports it is playing. For the volume, a
		// random value of 2 gives 0.12.
		if (_audioSourceBonus.isPlaying)
		{
			return;
		}
		float volume = MathHelper.RandomRangeInclude(1, 3) * 0.06f;
		PlayAudioBonus(_soundFireworkBoom, volume:volume);
	}

	void PlayAudioBonus(AudioClip clip, float volume)
	{
		// Skipped while music is off. Otherwise the shared source is stopped and its volume set
		// for this clip, since every bonus sound plays through it.
		if (!GameSaves.Inst.IsMusicOn)
		{
			return;
		}

		_audioSourceBonus.Stop();
		_audioSourceBonus.volume = volume;
		_audioSourceBonus.PlayOneShot(clip);
	}
}
