using UnityEngine;

/// <summary>
/// Plays the game's sounds. Sound is on unless the player turned it off; a source left unset in
/// the scene is skipped.
/// </summary>
public class SoundManager : MonoBehaviour {
	public static string KEY_SOUND_ON = "key-sound-on";

	public AudioSource pickSound;
	public AudioSource dropSound;
	public AudioSource slideSound;
	public AudioSource uiSlideSound;
	public AudioSource spawnSound;
	public AudioSource matchSound;
	public AudioSource snapSound;
	public AudioSource gameOverSound;
	public AudioSource rewardSound;
	public AudioSource applauseSound;
	public AudioSource cameraSound;
	public AudioSource sparkleSound;
	public AudioSource warningSound;
	[Tooltip("One voice per EncouragementControl.EncouragementType")]
	public AudioSource[] encouragementVoices;

	public bool isSoundEnabled {
		get { return PlayerPrefs.GetInt(KEY_SOUND_ON, 1) == 1; }
	}

	public void enableSound(bool enable) {
		PlayerPrefs.SetInt(KEY_SOUND_ON, enable ? 1 : 0);
		if (!enable) {
			stopWarningSound();
		}
	}

	public void playPickSound() { play(pickSound); }
	public void playDropSound() { play(dropSound); }
	public void playSlideSound() { play(slideSound); }
	public void playUISlideSound() { play(uiSlideSound); }
	public void playSpawnSound() { play(spawnSound); }
	public void playMatchSound() { play(matchSound); }
	public void playSnapSound() { play(snapSound); }
	public void playGameOverSound() { play(gameOverSound); }
	public void playRewardSound() { play(rewardSound); }
	public void playApplauseSound() { play(applauseSound); }
	public void playCameraSound() { play(cameraSound); }

	public void playSparkleSound(float delay) {
		if (sparkleSound != null && isSoundEnabled) {
			sparkleSound.PlayDelayed(delay);
		}
	}

	public void playEncouragementVoice(int type) {
		if (encouragementVoices != null && type < encouragementVoices.Length) {
			play(encouragementVoices[type]);
		}
	}

	public void playWarningSound() {
		playWarningSound(true);
	}

	/// <summary>
	/// Starts the looping warning if it is not already playing, or stops it.
	/// </summary>
	public void playWarningSound(bool warn) {
		if (!warn) {
			stopWarningSound();
		} else if (warningSound != null && isSoundEnabled && !warningSound.isPlaying) {
			warningSound.loop = true;
			warningSound.Play();
		}
	}

	public void stopWarningSound() {
		if (warningSound != null) {
			warningSound.Stop();
		}
	}

	private void play(AudioSource source) {
		if (source != null && isSoundEnabled) {
			source.Play();
		}
	}
}
