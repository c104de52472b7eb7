/*
 * Runs the splash screen. Awake activates the Play Games platform before Start signs in, and Start
 * initializes native code and uploads an app-start record 0.1 seconds later. With the default
 * splashTime of 3, the optional fade starts at 1.5 seconds and the next scene loads at 3. The
 * tutorial loads instead when forced or on the first game.
 */
using UnityEngine;

public class SplashControl : MonoBehaviour {

    public bool forceTutorial;
    public string nextScene = "scene_main";
    public string tutorialScene = "scene_tutorial";
    public string mainScene = "scene_main";
    public float splashTime = 3;

    public Fader fader;
    public bool fadeOut;

    private bool nextStart;
    private bool fadeStart;

    void Awake () {
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    void Start () {
        SocialControl.login(SocialControl.SocialActionType.NONE);

        Native.init ();

        Invoke ("lateSync", 0.1f);
    }

    void lateSync()
    {
        DataManager.instance.cloudProvider.uploadAppStart();
    }

    void Update () {
        // The two flags make each step happen once, since Update keeps running every frame after
        // the thresholds pass.
        if (fadeOut && Time.timeSinceLevelLoad >= splashTime/2 && !fadeStart) {
            fadeStart = true;
            fader.fadeOut();
        }

        if (Time.timeSinceLevelLoad >= splashTime && !nextStart) {
            nextStart = true;

            if (forceTutorial || DataManager.instance.policy.isFirstGame())
                Application.LoadLevel(tutorialScene);
            else
                Application.LoadLevel(nextScene);
        }
    }
}
