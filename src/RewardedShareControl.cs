/*
 * Wraps the native Twitter and Facebook share calls for the reward flow. Availability checks go
 * straight to static Native methods. Each share posts the configured text through the native
 * instance and turns the result status into a boolean for the caller, with a one-button popup on
 * failure or cancellation.
 */
using UnityEngine;

public class RewardedShareControl : MonoBehaviour {

    public Native native;
    public string tweetText;
    public string fbText;
    public PopupManager popupManager;

	void Start () {
	
	}
	
    public bool isTwitterAvailable()
    {
        return Native.isTwitterAvailable();
    }

    public bool isFacebookAvailable()
    {
        return Native.isFacebookAvailable();
    }

    /// <summary>
    /// Only SUCCESS reports true. FAILED and CANCELLED report false and then show a popup, so the
    /// caller's handler runs before the popup appears. With a null callback nothing is reported and
    /// no popup is shown, because the whole switch sits inside the null check. A status outside
    /// these three is ignored.
    /// </summary>
    public void shareOnTwitter(System.Action<bool> completionCallback)
    {
        native.shareOnTwitter(tweetText, (Native.ResultStatus result) =>
        {
            if (completionCallback != null)
            {
                switch (result)
                {
                    case Native.ResultStatus.SUCCESS:
                        if (completionCallback != null)
                            completionCallback(true);
                        break;
                    case Native.ResultStatus.FAILED:
                        if (completionCallback != null)
                            completionCallback(false);
                        popupManager.getPopup1Btn().show("OOPS!", "Something went wrong", "OK", null, 0);
                        break;
                    case Native.ResultStatus.CANCELLED:
                        if (completionCallback != null)
                            completionCallback(false);
                        popupManager.getPopup1Btn().show("OOPS!", "You cancelled the tweet", "OK", null, 0);
                        break;
                }
            }
        });
    }

    /// <summary>
    /// Same mapping as the Twitter share, using fbText and a share-specific cancel message.
    /// </summary>
    public void shareOnFacebook(System.Action<bool> completionCallback)
    {
        native.shareOnFacebook(fbText, (Native.ResultStatus result) =>
        {
            if (completionCallback != null)
            {
                switch (result)
                {
                    case Native.ResultStatus.SUCCESS:
                        if (completionCallback != null)
                            completionCallback(true);
                        break;
                    case Native.ResultStatus.FAILED:
                        if (completionCallback != null)
                            completionCallback(false);
                        popupManager.getPopup1Btn().show("OOPS!", "Something went wrong", "OK", null, 0);
                        break;
                    case Native.ResultStatus.CANCELLED:
                        if (completionCallback != null)
                            completionCallback(false);
                        popupManager.getPopup1Btn().show("OOPS!", "You cancelled the share", "OK", null, 0);
                        break;
                }
            }
        });
    }
}
