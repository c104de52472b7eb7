/*
 * Shows rewarded video ads through the Unity Ads API and reports whether the player finished one.
 * Ads are initialized in Start only when the policy enables reward videos, and isAvailable
 * requires both that flag and a ready ad. show hands Unity Ads a result callback that maps the
 * outcome to true or false for the caller and logs analytics. For completed views it also uploads
 * a record with the player's total score.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class RewardedVideoControl : MonoBehaviour {

    public BoardCore core;
    public PopupManager popupManager;
    public string adidAndroid = "YOUR_ANDROID_GAME_ID";
    public string adidIOS = "YOUR_IOS_GAME_ID";

    public bool testAds;

    private bool isVideoEnabled;
    private BoardConfig config;
    private BoardPolicy policy;

	void Start () {

        config = DataManager.instance.config;
        policy = DataManager.instance.policy;

        isVideoEnabled = policy.isRewardVideosEnabled();

        if (isVideoEnabled)
        {
            Advertisement.Initialize(adidAndroid, testAds);
        }
    }

    public bool isAvailable()
    {
        return isVideoEnabled && Advertisement.IsReady();
    }

    /// <summary>
    /// The shown event is logged as soon as the ad is requested, before any result arrives. The
    /// caller's callback runs before any error popup, and a result other than the three handled
    /// ones calls nothing back.
    /// </summary>
    public void show(System.Action<bool> completionCallback)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (result) =>
        {
            Debug.Log(result.ToString());
            if (result == ShowResult.Finished) // results in true flag on completion
            {
                if (completionCallback != null)
                    completionCallback(true);

                Analytics.logRewardedVideoWatched("Unity");
                DataManager.instance.cloudProvider.uploadAdClick("Unity Rewarded Video", core.getTracker().totalScore);
            }
            else if (result == ShowResult.Skipped) // results in failure
            {
                if (completionCallback != null)
                    completionCallback(false);

                popupManager.getPopup1Btn().show("OOPS!", "You skipped the video", "OK", null, 0);
                Analytics.logRewardedVideoSkipped("Unity");
            }
            else if (result == ShowResult.Failed) // results in failure flag
            {
                if (completionCallback != null)
                    completionCallback(false);

                popupManager.getPopup1Btn().show("OOPS!", "Problem loading video", "OK", null, 0);
            }
        };
        
        Advertisement.Show(null, options);
        Analytics.logRewardedVideoShown("Unity");
    }
}
