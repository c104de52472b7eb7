/*
 * Backs the settings panel. Start sets the music and sound toggles from the current state. The
 * toggle handlers log each change to analytics and forward it to the music player or sound
 * manager. The promotion buttons log a cross-promotion event and open a store link.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanelControl : MonoBehaviour {

    public Toggle musicToggle;
    public Toggle soundToggle;
    public SoundManager soundManager;

    private const string IOS_FTD_URL = "https://apps.example/ios/dots-game";
    private const string ANDROID_FTD_URL = "https://apps.example/android/dots-game?referrer=utm_source%3Dingame";

    private const string IOS_GS_URL = "https://apps.example/ios/school-game";
    private const string ANDROID_GS_URL = "https://apps.example/android/school-game";

    private const string IOS_UNMIND_URL = "https://apps.example/ios/mind-game";
    private const string ANDROID_UNMIND_URL = "https://apps.example/android/mind-game";
    
	/// <summary>
	/// Either toggle may be unassigned, and the null checks let the panel work without it.
	/// </summary>
	void Start () {
        if (musicToggle != null)
        {
            musicToggle.isOn = MusicPlayer.instance.isMusicOn();
        }

        if (soundToggle != null)
        {
            soundToggle.isOn = soundManager.isSoundEnabled;
        }
    }

    public void enableSound(bool enable)
    {
        // The value is logged as the text "True" or "False" before the setting changes.
        Analytics.logAudioAction ("Sound", "" + enable);
        soundManager.enableSound(enable);
    }

    public void enableMusic(bool enable)
    {
        Analytics.logAudioAction ("Music", "" + enable);
        if (enable) MusicPlayer.instance.playMusic(true);
        else MusicPlayer.instance.stopMusic();
    }
		
    public void launchFTD()
    {
        Analytics.logCrossPromotion("Banner", "Follow The Dots");
        Application.OpenURL (ANDROID_FTD_URL);
    }

    public void launchGS()
    {
        Analytics.logCrossPromotion("Banner", "Goon School");
        Application.OpenURL (ANDROID_GS_URL);
    }

    public void launchUnmind()
    {
        Analytics.logCrossPromotion("Banner", "Unmind");
        Application.OpenURL (ANDROID_UNMIND_URL);
    }
}
