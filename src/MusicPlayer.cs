/*
 * Keeps a single background music player alive across scene loads and stores the on/off choice in
 * PlayerPrefs. The first instance becomes the static instance and starts playback if the saved
 * setting allows it. Later copies destroy themselves.
 */
using System.Collections;
using UnityEngine;

public class MusicPlayer : MonoBehaviour {
	public static string KEY_MUSIC_ON = "key-music-on";

	private const int FADE_STEPS = 10;

	public static MusicPlayer instance;

	[Tooltip("The background music audio source")]
	public AudioSource backgroundMusic;

	private bool isPlaying = false;
	/// <summary>
	/// The source's starting volume, used as the fade-in target and to size each fade step.
	/// </summary>
	private float volume;				

	void Awake() 
	{
		if (instance == null) {
			DontDestroyOnLoad(gameObject);
			instance = this;
			
			init();
		}
		else if (instance != this) {
			Destroy(gameObject);
		}
	}

	// Use this for initialization
	void init() 
	{
		if (backgroundMusic != null) {
			volume = backgroundMusic.volume;
		}
		playMusic(false);
	}

	IEnumerator fadeOutMusic()
	{
		if (backgroundMusic != null) {
			// Each frame lowers the volume by a tenth of the stored volume, so a full fade takes
			// about ten frames. The last value written is still above zero.
			float dec = volume / FADE_STEPS;
			float vol = backgroundMusic.volume;
			while (vol > 0.0f) {
				backgroundMusic.volume = vol;
				yield return null;
				
				vol -= dec;
			}
		}
	}

	IEnumerator fadeInMusic()
	{
		if (backgroundMusic != null) {
			float inc = volume / FADE_STEPS;
			float vol = backgroundMusic.volume;
			while (vol <= volume) {
				backgroundMusic.volume = vol;
				yield return null;
				
				vol += inc;
			}
		}
	}

	public void playMusic(bool force) 
	{
		// force plays even when the saved setting is off, and starting playback writes 1 back to
		// the setting.
		if (force || isMusicOn()) {
			if (backgroundMusic != null && !isPlaying) {
				isPlaying = true;
				backgroundMusic.Play();
				PlayerPrefs.SetInt(KEY_MUSIC_ON, 1);
			}
		}
	}

	public void stopMusic()
	{
		if (backgroundMusic != null && isPlaying) {
			isPlaying = false;
			backgroundMusic.Stop ();
			PlayerPrefs.SetInt(KEY_MUSIC_ON, 0);
		}
	}

	public bool isMusicOn()
	{
		// Defaults to on when nothing has been saved.
		return PlayerPrefs.GetInt(KEY_MUSIC_ON, 1) == 1;
	}
}
