using UnityEngine;
using System;

/// <summary>
/// Play Games through UnityEngine.Social: login, leaderboards, achievements, and the saved
/// connected-word and word-score counts.
/// </summary>
public static class SocialControl {

	public enum SocialActionType {
		NONE,
		SHOW_LEADERBOARD
	}

	// Total words formed that unlock each achievement.
	private const int SAND_WORDS = 10;
	private const int CLAY_WORDS = 50;
	private const int STONE_WORDS = 200;
	private const int PAPYRUS_WORDS = 500;
	private const int PALM_LEAF_WORDS = 1000;

	private static BoardConfig.PlayMode pendingLeaderboard;

	/// <summary>
	/// Authenticates, then does the pending action if the login succeeded.
	/// </summary>
	public static void login(SocialActionType action) {
		Social.localUser.Authenticate((bool success) => {
			Debug.Log("Social login: " + success);
			if (success && action == SocialActionType.SHOW_LEADERBOARD) {
				showLeaderBoard(pendingLeaderboard);
			}
		});
	}

	public static void updateScore(int score) {
		if (Social.localUser.authenticated) {
			string board = getLeaderboardId(DataManager.instance.config.playMode);
			Social.ReportScore(score, board, (bool success) => {
				Debug.Log("Score " + score + " reported to " + board + ": " + success);
			});
		}
	}

	public static void showLeaderBoards(BoardConfig.PlayMode playMode) {
		Analytics.logLeaderBoardSelected();
		if (Social.localUser.authenticated) {
			showLeaderBoard(playMode);
		} else {
			pendingLeaderboard = playMode;
			login(SocialActionType.SHOW_LEADERBOARD);
		}
	}

	public static void addConnectedWordCount(int count) {
		int index = Math.Min(count, BoardConfig.MAX_CONNECTED_WORDS - 1);
		DataManager.instance.localProvider.connectedWordFreqs[index]++;
	}

	/// <summary>
	/// Counted in buckets of ten points.
	/// </summary>
	public static void addWordScoreCount(WordProvider.WordInfo info) {
		int index = Math.Min(info.updatePoints() / 10, BoardConfig.MAX_WORDSCORE_COUNT - 1);
		DataManager.instance.localProvider.wordScoreFreqs[index]++;
	}

	public static void updateAchievements() {
		if (Social.localUser.authenticated) {
			int words = DataManager.instance.localProvider.totalWordsFormed;
			unlockIfPassed(GPGSIds.achievement_sand, words, SAND_WORDS);
			unlockIfPassed(GPGSIds.achievement_clay, words, CLAY_WORDS);
			unlockIfPassed(GPGSIds.achievement_stone, words, STONE_WORDS);
			unlockIfPassed(GPGSIds.achievement_papyrus, words, PAPYRUS_WORDS);
			unlockIfPassed(GPGSIds.achievement_palm_leaf, words, PALM_LEAF_WORDS);
		}
	}

	private static void unlockIfPassed(string achievement, int value, int threshold) {
		if (value >= threshold) {
			Social.ReportProgress(achievement, 100.0, (bool success) => {
				Debug.Log("Achievement " + achievement + " unlocked: " + success);
			});
		}
	}

	private static void showLeaderBoard(BoardConfig.PlayMode playMode) {
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(getLeaderboardId(playMode));
	}

	private static string getLeaderboardId(BoardConfig.PlayMode playMode) {
		return playMode == BoardConfig.PlayMode.TIMED ? GPGSIds.leaderboard_timed : GPGSIds.leaderboard_moves;
	}
}
