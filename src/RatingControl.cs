/*
 * Star rating widget that stores the rating in PlayerPrefs. Start turns on the stars up to the
 * saved rating. Tapping star index i shows stars 0 to i, saves i + 1 and logs it. A rating at or
 * above appStoreRatingThresh offers an app store prompt; otherwise the feedback panel opens after
 * half a second.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatingControl : MonoBehaviour {
	public 	Image[]			stars;
	public 	GameObject 		starPanel;
	public 	GameObject		feedBackButton;
	public	int				curRating;
	public	FeedbackControl	feedbackControl;
	public	PopupManager	popupManager;
	public	int				appStoreRatingThresh = 4;
	const 	string 			KEY_RATING_STARS = "rating-stars";
	// Use this for initialization
	void Start () {
		curRating = getRating ();

		for (int i = 0; i < stars.Length; i++) {
			if (i < curRating && stars [i] != null) {
				stars [i].enabled = true;
			}
		}
	}

	/// <summary>
	/// Example: index 3 gives rating 4, and with threshold 4 the store prompt shows; index 2 gives
	/// rating 3 and opens the feedback panel.
	/// </summary>
	public void onStarCheck(int index) {
		for (int i = 0; i < stars.Length; i++) {
			if (stars [i] != null) {
				stars [i].enabled = false;
				if (i <= index) {
					stars [i].enabled = true;
				}
			}
		}
		int oldRating = curRating;
		curRating = index + 1;
		setRating (curRating);
		// The second argument is true on a changed rating, when the saved value was not 0.
		Analytics.logRatingSet (curRating, oldRating != 0);
		if (index + 1 >=appStoreRatingThresh) {
			feedbackControl.updateFeedback (-1);
			popupManager.getPopup().show("Please rate us on the app store","SURE","LATER",delegate(bool ok) {
				if (ok) {
					rateOnAppStore ();
				}
			});
		} else {
			Invoke ("showFeedbackPanel", 0.5f);
		}
	}

	private void showFeedbackPanel() {
		feedbackControl.show ();
	}

	public void sendFeedback() {
	}

	public static void setRating(int rating) {
		PlayerPrefs.SetInt(KEY_RATING_STARS,rating);
	}

	/// <summary>
	/// Returns 0 when no rating has been saved yet.
	/// </summary>
	public static int getRating() {
		return PlayerPrefs.GetInt(KEY_RATING_STARS,0);
	}

	private void rateOnAppStore() {
		Analytics.logRateGame ("Play Screen");
		Native.rateGame ();
	}
}
