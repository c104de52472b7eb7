/*
 * Static wrappers that each send one Google Analytics hit through GoogleAnalytics.Client.
 * logScreen sends a screen hit, and every other method sends an event hit built from a category,
 * an action, a label and a numeric value. Callers such as AdsManager call them without an
 * instance. Most methods pass 1 as the value to count one occurrence. The game-play, score,
 * rating, tutorial and word methods pass a score, rating, progress or stat instead, and some also
 * echo their arguments to the Unity console.
 */
using UnityEngine;

public class Analytics : MonoBehaviour {

	void Awake()
	{

	}

	/* ------------------------------------------------
	 * Screen
	  ------------------------------------------------ */
	public static void logScreen( string title )
	{
		Debug.Log ("logScreen: " + title);
		// The title is sent unchanged as the screen name, and the console line above is the only
		// local trace.
		GoogleAnalytics.Client.SendScreenHit (title);
	}

	/* ------------------------------------------------
	 * Social
	  ------------------------------------------------ */
	public static void logShareGame( string screen )
	{
		GoogleAnalytics.Client.SendEventHit ("Social", "ShareGame", screen, 1);
	}
	
	public static void logShareScore(int score, string screen)
	{
		// The score takes the value slot in place of the usual count of 1, and the screen name
		// stays as the label.
		GoogleAnalytics.Client.SendEventHit ("Social", "ShareScore", screen, score);
	}
	
	public static void logRateGame( string screen )
	{
		GoogleAnalytics.Client.SendEventHit ("Social", "RateGame", screen, 1);
	}

	public static void logLeaderBoardSelected()
	{
		GoogleAnalytics.Client.SendEventHit ("Social", "LeaderBoard", "Enter", 1);
	}

	public static void logAchievementsSelected()
	{
		GoogleAnalytics.Client.SendEventHit ("Social", "Achievements", "Enter", 1);
	}

	/* ------------------------------------------------
	 * Feedback
	  ------------------------------------------------ */
	public static void logReviewRequestShown()
	{
		GoogleAnalytics.Client.SendEventHit ("Feedback", "Review Request", "Shown", 1);
	}
	
	public static void logRatingSet(int rating, bool changed)
	{
		// The label tells a first rating from a change, and the rating itself is the value: rating
		// 4 with changed true sends label "Changed" and value 4.
		GoogleAnalytics.Client.SendEventHit ("Feedback", "Rating Set", (changed)?"Changed":"Initial", rating);
	}
	
	public static void logFeedbackSet( string msg )
	{
		// The free-text feedback message travels as the event label.
		GoogleAnalytics.Client.SendEventHit ("Feedback", "Feedback Set", msg, 1);
	}

	/* ------------------------------------------------
	 * Game Play
	  ------------------------------------------------ */
	public static void logPlayMode( BoardConfig.PlayMode playMode, int boardSize )
	{
		// The category gains " - 6x6" only when boardSize equals BOARDSIZE_6X6, so every other
		// size shares plain "GamePlay". Concatenating with string.Empty turns the enum into its
		// name, for example TIMED.
		GoogleAnalytics.Client.SendEventHit ("GamePlay" + ((boardSize == BoardConfig.BOARDSIZE_6X6) ? " - 6x6" : string.Empty), "ChooseMode", string.Empty + playMode, 1);
	}

	public static void logGameOver( string reason, BoardConfig.PlayMode playMode, int boardSize, int score )
	{
		Debug.Log ("logGameOver: " + reason + ", " + playMode + ", " + score);
		// The play mode moves into the action, as in "GameOver - TIMED", which leaves the label
		// for the reason and the value for the final score.
		GoogleAnalytics.Client.SendEventHit ("GamePlay" + ((boardSize == BoardConfig.BOARDSIZE_6X6) ? " - 6x6" : string.Empty), "GameOver - " + playMode, reason, score);
	}

	public static void logGameExit( string reason, BoardConfig.PlayMode playMode, int boardSize, int progress)
	{
		Debug.Log ("logGameExit: " + reason + ", " + progress);
		// Uses the same category rule as logGameOver, with the progress at exit as the value.
		GoogleAnalytics.Client.SendEventHit ("GamePlay" + ((boardSize == BoardConfig.BOARDSIZE_6X6) ? " - 6x6" : string.Empty), "GameExit - " + playMode, reason, progress);
	}

	public static void logGameRestart(BoardConfig.PlayMode playMode, int boardSize, int score)
	{
		Debug.Log ("logGameRestart: " + score);
		GoogleAnalytics.Client.SendEventHit ("GamePlay" + ((boardSize == BoardConfig.BOARDSIZE_6X6) ? " - 6x6" : string.Empty), "GameRestart", string.Empty + playMode, score);
	}

	public static void logGameStats(string stats, BoardConfig.PlayMode playMode, int boardSize, int value)
	{
		Debug.Log ("logGameStats: " + stats + ", " + value);
		// The stats name is the label and the caller's number is the value, under an action that
		// depends on the play mode.
		GoogleAnalytics.Client.SendEventHit ("GamePlay" + ((boardSize == BoardConfig.BOARDSIZE_6X6) ? " - 6x6" : string.Empty), "GameStats - " + playMode, stats, value);
	}


	/* ------------------------------------------------
	 * Tutorial
	  ------------------------------------------------ */
	public static void logTutorialStats( string stats, string visitType, int value)
	{
		Debug.Log ("logTutorialStats: " + stats + ", " + visitType + ", " + value);
		// Tutorial events use the visit type as the action and the stat name as the label.
		GoogleAnalytics.Client.SendEventHit ("Tutorial", visitType, stats, value);
	}

	/* ------------------------------------------------
	 * UI Elements
	  ------------------------------------------------ */
	public static void logUIAction(string uiElement, string action)
	{
		// The action argument becomes the event action and the element name the label, so the
		// order of the hit's fields differs from the order of the arguments.
		GoogleAnalytics.Client.SendEventHit ("UI", action, uiElement, 1);
	}

	/* ------------------------------------------------
	 * Audio
	  ------------------------------------------------ */
	public static void logAudioAction(string audioType, string action)
	{
		// The audio type is the event action and the action string is the label.
		GoogleAnalytics.Client.SendEventHit ("Audio", audioType, action, 1);
	}

	/* ------------------------------------------------
	 * Themes
	  ------------------------------------------------ */ 
	public static void logThemeChange( int index )
	{
		// The theme index is folded into the action: index 3 gives "THEME_3", with the label
		// "switch".
		GoogleAnalytics.Client.SendEventHit ("Themes", "THEME_" + index, "switch", 1);
	}

	/* ------------------------------------------------
	 * Cross Promotion
	  ------------------------------------------------ */
	public static void logCrossPromotion( string promoType, string item )
	{
		GoogleAnalytics.Client.SendEventHit ("CrossPromotion", promoType, item, 1);
	}

	/* ------------------------------------------------
	 * Ads
	  ------------------------------------------------ */
	public static void logAdTrigger( string trigger )
	{
		GoogleAnalytics.Client.SendEventHit ("Ads", "AdTrigger", trigger, 1);
	}
	
	public static void logAdShown( string id )
	{
		GoogleAnalytics.Client.SendEventHit ("Ads", "AdShown", id, 1);
	}
	
	public static void logAdClosed( string id )
	{
		GoogleAnalytics.Client.SendEventHit ("Ads", "AdClosed", id, 1);
	}
	
	public static void logAdClicked( string id, string trigger )
	{
		// The id and the trigger share one label joined by " - ". A null trigger concatenates as
		// empty, giving for example "Main Interstitial Ad - ".
		GoogleAnalytics.Client.SendEventHit ("Ads", "AdClicked", id + " - " + trigger, 1);
	}

	/* ------------------------------------------------
	 * Rewards
	  ------------------------------------------------ */
	public static void logRewardOfferShown()
	{
		GoogleAnalytics.Client.SendEventHit ("Rewards", "OfferShown", "Popup", 1);
	}

	public static void logRewardOfferDismissed()
	{
		GoogleAnalytics.Client.SendEventHit ("Rewards", "OfferDismissed", "Popup", 1);
	}

	public static void logRewardOver(string id, bool availed )
	{
		// The availed flag picks the action, RewardAvailed or RewardSkipped, with the reward id as
		// the label.
		GoogleAnalytics.Client.SendEventHit ("Rewards", (availed)?"RewardAvailed":"RewardSkipped", id, 1);
	}

	public static void logRewardedVideoShown( string id)
	{
		// Rewarded-video events are filed under "Ads", not "Rewards".
		GoogleAnalytics.Client.SendEventHit ("Ads", "RewardedVideoShown", id, 1);
	}

	public static void logRewardedVideoWatched( string id)
	{
		GoogleAnalytics.Client.SendEventHit ("Ads", "RewardedVideoWatched", id, 1);
	}

	public static void logRewardedVideoSkipped( string id)
	{
		GoogleAnalytics.Client.SendEventHit ("Ads", "RewardedVideoSkipped", id, 1);
	}

	/* ------------------------------------------------
	 * FormedWords
	  ------------------------------------------------ */
	public static void logFormedWordStats(string stats, string visitType, int value)
	{
		Debug.Log ("logFormedWordStats: " + stats + ", " + visitType + ", " + value);
		// Word stats follow the same layout as logTutorialStats, under the "FormedWord" category.
		GoogleAnalytics.Client.SendEventHit ("FormedWord", visitType, stats, value);
	}

}
