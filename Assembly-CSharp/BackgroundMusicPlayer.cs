/*
 * Keeps one looping background music source alive across scene loads. Awake makes the first
 * instance the shared one returned by Inst, starts playback and follows the music on/off event by
 * pausing or resuming. StopMainBackgroundMusic detaches it from the event and from Inst, fades the
 * volume down, and destroys the object when the fade ends.
 */
using UnityEngine;

public class BackgroundMusicPlayer : MonoBehaviour
{
	private static BackgroundMusicPlayer _inst;

	private AudioSource _audioSourceBackground;
	public AudioClip _audioClipMainBackgroud;
	private SoundBehavior _backgroundSoundBehavior;

	public static BackgroundMusicPlayer Inst()
	{
		return _inst;
	}

	private void Awake()
	{
		// Any later copy destroys itself before subscribing or adding a source, so only one player
		// plays.
		if (_inst != null)
		{
			Destroy(gameObject);
			return;
		}
		_inst = this;
		DontDestroyOnLoad(gameObject);
		EventLocator.Inst.Subscribe("EVENT_MUSIC_ON_OFF", OnEventMusicOn);

		_audioSourceBackground = gameObject.AddComponent<AudioSource>();
		_audioSourceBackground.clip = _audioClipMainBackgroud;
		_audioSourceBackground.volume = 1;
		_audioSourceBackground.loop = true;

		_backgroundSoundBehavior = new SoundBehavior(_audioSourceBackground);
		_backgroundSoundBehavior.Play();
	}

	private void OnEventMusicOn(object obj)
	{
		// The event payload must be a bool: true resumes, false pauses.
		var isOn = (bool) obj;

		if (isOn)
			_backgroundSoundBehavior.Resume();
		else
			_backgroundSoundBehavior.Pause();
	}

	public void StopMainBackgroundMusic()
	{
		EventLocator.Inst.Unsubscribe("EVENT_MUSIC_ON_OFF", OnEventMusicOn);

		// Clearing the instance first lets a player in a later scene take over in its Awake while
		// this one is still fading.
		_inst = null;
		// Fades from the current volume to 0.1 over slightly less than the black-shade time, then
		// destroys the object.
		StartCoroutine(TweetNano.To(SpriteHelper.ShadeBlackInTime - 0.05f,
		                            () => { Destroy(gameObject); }, _audioSourceBackground.volume, 0.1f,
		                            value => { _audioSourceBackground.volume = value; }));
	}
}
