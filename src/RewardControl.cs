/*
 * Offers extra seconds or moves, per play mode, once the remaining amount reaches a policy
 * threshold and a rewarded video or a Twitter or Facebook share is available. The first offer
 * opens a popup that pauses the game; later triggers show a banner whose tap reopens it. Picking a
 * channel resumes play and closes the offer. Success pauses again for a reward popup, and closing
 * that popup extends the session and ends all further offers.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardControl : MonoBehaviour {

    public BoardCore core;

    public NotificationControl notification;
    public Transition offerPopup;
    public Transition rewardPopup;
    public SoundManager soundManager;

    public Text offerTitle;
    public Text rewardTitle;
    public Text rewardText;

    public AlphaButton videoButton;
    public AlphaButton twitterButton;
    public AlphaButton facebookButton;

    private BoardConfig config;
    private BoardPolicy policy;
    private RewardedVideoControl rewardedVideo;
    private RewardedShareControl rewardedShare;

	private bool rewardGiven;
	/// <summary>
	/// Chooses between popup and banner on the next trigger. It starts true when a dismissal count
	/// is stored, so a returning player who skipped the offer sees only the banner.
	/// </summary>
	private bool offerPopupShown;
    private int skipCount;
    /// <summary>
    /// Must be positive, since it is the modulus of the dismissal count.
    /// </summary>
    public int maxOfferSkips = 10;

    private const string KEY_SKIP_COUNT = "rwdskpcnt";

    void Start () {
        config = DataManager.instance.config;
        policy = DataManager.instance.policy;

        skipCount = PlayerPrefs.GetInt(KEY_SKIP_COUNT, 0);
        // Example with maxOfferSkips 10: after 3 stored dismissals the count is 3, so the banner
        // is used. After the tenth dismissal the count wraps to 0, and the popup is shown again.
        offerPopupShown = skipCount > 0;

        rewardedVideo = GetComponent<RewardedVideoControl>();
        rewardedShare = GetComponent<RewardedShareControl>();

        core.getDispatcher().register<ProgressUpdateEvent>(onProgressUpdateEvent);
		core.getDispatcher().register<GameOverEvent>(onGameOverEvent);
    }

    private void onProgressUpdateEvent(GameEvent evt)
    {
        var e = evt as ProgressUpdateEvent;

        if (e.getRemain() <= policy.getRewardVideoTriggerRemain() && !rewardGiven)
        {
            if (rewardedVideo.isAvailable() || rewardedShare.isTwitterAvailable() || rewardedShare.isFacebookAvailable())
            {
                if (!offerPopupShown)
                {
                    showOfferPopup();
                }
                else
                {
                    showRewardNotification();
                }
            }
        }
    }

	private void onGameOverEvent(GameEvent evt)
	{
		notification.hideNotifications ();
	}

    private void showRewardNotification()
    {
        // Skips when any notification is visible, so a banner already on screen is not replaced.
        // Example: reward 10 in timed mode gives "EARN 10 SECONDS", and tapping the banner opens
        // the offer popup.
        if (!notification.isShowing())
        {
            var text = "EARN " + policy.getRewardAmount() +
                       (config.playMode == BoardConfig.PlayMode.TIMED ? " SECONDS" : " MOVES");
            Notifier notifier = notification.getNotifier().setText(text).setListener(showOfferPopup);
            notification.showNotification(notifier);
        }
    }

    public void showOfferPopup()
    {
        notification.hideNotifications();

        offerTitle.text = "EARN " + policy.getRewardAmount() +
                          (config.playMode == BoardConfig.PlayMode.TIMED ? " SECONDS" : " MOVES");

        videoButton.interactable = rewardedVideo.isAvailable();
        twitterButton.interactable = rewardedShare.isTwitterAvailable();
        facebookButton.interactable = rewardedShare.isFacebookAvailable();

        offerPopup.enter();
        offerPopupShown = true;
        soundManager.playUISlideSound();
        core.getSession().pause();

        Analytics.logRewardOfferShown();
    }

    public void onOfferDismissed()
    {
        // Wraps to 0 after maxOfferSkips dismissals and is saved immediately, so the count
        // survives restarts.
        skipCount = (skipCount + 1) % maxOfferSkips;
        PlayerPrefs.SetInt(KEY_SKIP_COUNT, skipCount);

        core.getSession().resume();
        Analytics.logRewardOfferDismissed();
    }

    public void onRewardDismissed()
    {
        // Only path that grants the reward. It runs when the reward popup is closed, not when the
        // ad or share completes.
        giveReward ();
        core.getSession().resume();
    }

    public void showRewardedVideo()
    {
        // Resumes before the ad starts, and on success showRewardPopup pauses again. On failure or
        // skip the game simply continues with no reward.
        core.getSession().resume();
        offerPopup.exit();
        rewardedVideo.show((success) =>
        {
            if (success) showRewardPopup();
            Analytics.logRewardOver("WatchVideo", success);
        });
    }

    public void shareOnTwitter()
    {
        core.getSession().resume();
        offerPopup.exit();
        rewardedShare.shareOnTwitter((success) =>
        {
            if (success) showRewardPopup();
            Analytics.logRewardOver("ShareTwitter", success);
        });
    }

    public void shareOnFacebook()
    {
        core.getSession().resume();
        offerPopup.exit();
        rewardedShare.shareOnFacebook((success) =>
        {
            if (success) showRewardPopup();
            Analytics.logRewardOver("ShareFacebook", success);
        });
    }

    public void showRewardPopup()
    {
        core.getSession().pause();

        if (config.playMode == BoardConfig.PlayMode.TIMED)
            rewardTitle.text = "+" + policy.getRewardAmount() + " SECONDS!";
        else
            rewardTitle.text = "+" + policy.getRewardAmount() + " MOVES!";

        rewardPopup.enter ();
        soundManager.playSparkleSound(1f);
    }

	private void giveReward()
	{
		rewardGiven = true;
		print ("Give Reward: " + policy.getRewardAmount ());
        core.getSession().extendSession (policy.getRewardAmount ());
	}
}
