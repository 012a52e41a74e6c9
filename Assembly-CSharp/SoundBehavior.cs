/*
 * Tracks whether a sound is logically playing apart from its AudioSource, and lets it actually
 * play only when the saved music setting is on.
 */
using UnityEngine;

public class SoundBehavior {
	private bool _isPlaying = false;
	private AudioSource _audioSource;

	public SoundBehavior (AudioSource audioSource) {
		_audioSource = audioSource;
	}

	public void Play () {
		if (_isPlaying) {
			return;
		}
		// Set even when music is off, so a later Resume can start the sound.
		_isPlaying = true;
		if (GameSaves.Inst.IsMusicOn == false) {
			return;
		}
		_audioSource.Play ();
	}

	public void Stop () {
		if (_isPlaying == false) {
			return;
		}
		_isPlaying = false;
		_audioSource.Stop ();
	}

	public void Pause () {
		if (_isPlaying) {
			_audioSource.Pause ();
		}
	}

	public void Resume () {
		if (_isPlaying == false) {
			return;
		}
		if (GameSaves.Inst.IsMusicOn) {
			_audioSource.Play ();
		} else {
			// Stops the source if music was switched off in the meantime.
			_audioSource.Stop ();
		}
	}	
}
