/*
 * Holds the tuning values that gate game features and supplies per-game limits. Awake finds the
 * BoardConfig and LocalDataProvider on the same GameObject; progress is read from and written to
 * the provider, and the play mode comes from the config. Feature gates compare the current game
 * number with the minGamesFor fields. Moves per game come from movesMap, which is indexed by the
 * stored ramp-up level. The surprise-word methods compare a stored offer date with today's date,
 * and Start runs a one-time migration for older saved versions.
 */
using UnityEngine;
using System;

public class BoardPolicy : MonoBehaviour {
  [Serializable]
  public class ScoreMap {
    public int score;
    public int moves;
  }

  public int firstGameMoves = 25;
  public int numWildCard = 2;
  public int minGamesForMultBlocks = 5;
  public int minGamesForWildcard = 4;
  public int minGamesForSurpriseWord = 6;
  public int minGamesForRewardedWideo = 2;
  public int minDaysSinceSupriseWord = 1;
  public int rewardVideoTriggerMoves = 2;
  public int rewardVideoTriggerTime = 10;

  public int rewardVideoMoves = 5;
  public int rewardVideoTime = 10;
  public int boosterWordMultiplier = 4;
  public int autoScreenshotInterval = 30;

  // For preview
  public bool overrideMoves;
  public int manualMoves;
  public int[] playTimes;
  public bool overrideCurrentGame;
  public int manualGameNumber;
  public bool overrideCurrentDate;
  /// <summary>
  /// When overrideCurrentDate is set, x, y and z are read as year, month and day; out-of-range
  /// parts make the DateTime constructor throw.
  /// </summary>
  public Vector3 currentDate;

  /// <summary>
  /// Ramp-up table: each entry before the last holds the score to reach and the moves allowed at
  /// that level, while the last entry is never a threshold and only supplies getMaxMovesRampUp.
  /// </summary>
  public ScoreMap[] movesMap; 

  BoardConfig config;
  LocalDataProvider localProvider;

  void Awake() {
    config = GetComponent<BoardConfig>();
    localProvider = GetComponent<LocalDataProvider>();
  }

  void Start() {
    checkVersionUpdate();
  }

  public int getAutoScreenshotInterval() {
    return autoScreenshotInterval;
  }

  public bool shouldPresetLetters() {
    return false;
  }

  public int getPreviewCount() {
    return 1;
  }

  public int getNumStartTiles() {
    return 2;
  }

  public bool isRewardVideosEnabled() {
    return getCurrentGame() >= minGamesForRewardedWideo;
  }

  public int getRewardVideoTriggerRemain() {
    if (config.playMode == BoardConfig.PlayMode.TIMED) {
      return (rewardVideoTriggerTime);
    } else {
      return (rewardVideoTriggerMoves);
    }
  }

  public int getRewardAmount() {
    if (config.playMode == BoardConfig.PlayMode.TIMED) {
      return (rewardVideoTime);
    } else {
      return rewardVideoMoves;
    }
  }

  public int getAllowedMoves() {
    if (overrideMoves) {
      return manualMoves;
    }
    return computeAllowedMoves();
  }

  public int getAllowedTime() {
    return playTimes[config.getBoardSize()];
  }

  public bool allowWildCard() {
    return getCurrentGame() >= minGamesForWildcard;
  }

  public bool isFirstTimeWildCard() {
    // True only on the exact game where wildcards unlock, for example game 4 when
    // minGamesForWildcard is 4.
    return getCurrentGame() == minGamesForWildcard;
  }

  public int getNumWildcards() {
    return numWildCard;
  }

  public bool allowMultiplierBlocks() {
    return getCurrentGame() >= minGamesForMultBlocks;
  }

  public bool isFirstTimeMultiplierBlocks() {
    return getCurrentGame() == minGamesForMultBlocks;
  }

  public bool isFirstGame() {
    bool result = (getCurrentGame() == 1);
    // Also requires the legacy tutorial flag to be unset, so game 1 does not count as first for
    // players who already completed it.
    result = result && !(LocalDataProvider.isTutorialCompletedLegacy());
    return result;
  }

  public int getCurrentGame() {
    if (overrideCurrentGame) {
      return manualGameNumber;
    }
    return localProvider.totalGamesPlayed + 1;
  }

  public void setCurrentGame(int game) {
    // Only raises the stored total: setCurrentGame(4) with 1 game played stores 3, and a lower
    // target leaves the total unchanged.
    if (localProvider.totalGamesPlayed < (game - 1)) {
	  localProvider.totalGamesPlayed = game - 1;
	}
  }

  public int getMultiplierCount() {
    int numMults = 0;
    if (allowMultiplierBlocks()) {
      int currGame = getCurrentGame();
      // Tiered by game number once multiplier blocks are allowed: games 11-20 give 1, games 21-30
      // give 2 and game 31 onward gives 3, so game 25 yields 2.
      if (currGame > 30) {
        numMults = 3;
      } else if (currGame > 20) {
        numMults = 2;
      } else if (currGame > 10) {
        numMults = 1;
      }
    }
    return numMults;
  }

  public int getLetterMultiplierMax(int multValue) {
    int result = 0;
    print("getLetterMultiplierMax(" + multValue + "): " + result);
    return result;
  }

  public int getWordMultiplierMax(int multValue) {
    int result = 0;
    if (allowMultiplierBlocks()) {
      int currGame = getCurrentGame();
      if (currGame > 30) {
        result = 3;
      } else if (currGame > 20) {
        result = 2;
      } else if (currGame > 10) {
        result = 1;
      }
    } 
    return result;
  }

  public int getBoosterWordMultiplier() {
    return boosterWordMultiplier;
  }

  public int getNextScoreThresh() {
	// Below the last level this is that level's score target; after ramp-up completes it falls
	// back to the last threshold.
	if (localProvider.rampUpLevel < movesMap.Length - 1) {
	  return movesMap[localProvider.rampUpLevel].score;
	}
	return getMaxScoreRampUp();	
  }

  public ScoreMap getNextSlab() {
    return movesMap[localProvider.rampUpLevel];
  }

  public ScoreMap getSlab(int index) {
    if (index < movesMap.Length) {
	  return movesMap[index];
	}
	return null;
  }

  public bool updateRampUpLevel() {
    int score = localProvider.getHighScore();

	bool up = false;
	// Advances at most one level per call, so a high score past several thresholds needs repeated
	// calls.
	if (localProvider.rampUpLevel < movesMap.Length-1 && score >= movesMap[localProvider.rampUpLevel].score) {
	  up = true;
	  localProvider.nextRampUpLevel(true);
	} 
	
	return up;
  }

  public bool isRampUpComplete() {
	return (localProvider.rampUpLevel >= movesMap.Length - 1);
  }

  public void setRampUpComplete() {
	if (localProvider.rampUpLevel < movesMap.Length - 1) {
	  // Jumping straight to the final index also makes getScoreSlab return null, so moves fall
	  // back to the board-size formula.
	  localProvider.rampUpLevel = movesMap.Length - 1;
	}
  }

  public int getMaxScoreRampUp() {
	// Uses the second-to-last entry because the last is not a threshold, so movesMap needs at
	// least two entries.
	return movesMap[movesMap.Length-2].score;
  }

  public int getMaxMovesRampUp() {
	return movesMap[movesMap.Length-1].moves;
  }

  public int getRampUpLevel() {
	return localProvider.rampUpLevel;
  }

  public bool hasSpecialWord() {	
	DateTime currDate = getCurrentDate();
	print("Offer date is " + localProvider.specialOfferDate);
	return (getCurrentGame() >= minGamesForSurpriseWord) &&
	        localProvider.specialOfferDate.Year == currDate.Year && 
            localProvider.specialOfferDate.Month == currDate.Month &&
			localProvider.specialOfferDate.Day == currDate.Day;
  }

  public bool shouldShowSpecialWord() {
    bool hasShown = true;

    if (hasSpecialWord()) {
      // Reads the shown flag and then sets it, so only the first call on an offer day returns
      // true; the flag is not saved here.
      hasShown = localProvider.specialDailyWordShown;
      localProvider.specialDailyWordShown = true;
    }

	return !(hasShown);
  }

  public int getSpecialWordMultiplier() {
    return 5;
  }

  public bool hasSpecialWordOfferAhead(int days) {
	DateTime currDate = getCurrentDate();
	// Strips the time of day so that adding days lands on midnight, which matches the midnight
	// dates stored by shouldOfferNewSpecialWord.
	DateTime offDate = new DateTime(currDate.Year, currDate.Month, currDate.Day);
	offDate = offDate.AddDays(days);
	return (getCurrentGame() >= minGamesForSurpriseWord) &&
	        localProvider.specialOfferDate.Year == offDate.Year && 
            localProvider.specialOfferDate.Month == offDate.Month &&
			localProvider.specialOfferDate.Day == offDate.Day;
  }

  public bool shouldOfferNewSpecialWord() {
    DateTime day0 = new DateTime(2001, 1, 1);
	DateTime currDate = getCurrentDate();
	int daysSinceOffer = minDaysSinceSupriseWord;
	bool shouldOffer = true;
	
	print("Offer date is " + localProvider.specialOfferDate);
	// Both dates are measured from the same fixed reference, so this is the span between them in
	// days, truncated toward zero; an offer at midnight of one day and a current time of 18:00 the
	// next day give 1.75, stored as 1.
	daysSinceOffer = (int)((currDate - day0).TotalDays - (localProvider.specialOfferDate- day0).TotalDays);
	print("Days since offer: " + daysSinceOffer);
	bool result = (getCurrentGame() >= minGamesForSurpriseWord) &&
	               !(daysSinceOffer < minDaysSinceSupriseWord);
    if (result) {
      // Schedules the next offer for tomorrow at midnight, advances the daily word and saves; if
      // that date is already stored, nothing changes and the method returns false.
      DateTime newOffer = new DateTime(currDate.Year, currDate.Month, currDate.Day);
	  newOffer = newOffer.AddDays(1);
	  if (newOffer != localProvider.specialOfferDate) {
	    localProvider.specialOfferDate = newOffer;
		localProvider.nextSpecialDailyWord();
		localProvider.saveSpecialOffer();
		print("Next surprise offer at: " + newOffer);
		print("Next surprise word: " + WordManager.instance.getWordProvider().getSpecialWord(localProvider.specialDailyWordIndex));
	  } else {
	    shouldOffer = false;
	  }
	}

    return result && shouldOffer;
  }

  void checkVersionUpdate() {
    // Skipped when the loaded version is zero or lower; saves from before version 3 get ramp-up
    // finished and the game count raised to the wildcard threshold.
    if (localProvider.loadedVersionNumber > 0 && localProvider.loadedVersionNumber < localProvider.currentVersionNumber) {
	  print("Version update : " + localProvider.loadedVersionNumber + "->" + localProvider.currentVersionNumber);
	  if (localProvider.loadedVersionNumber < 3) {
        setRampUpComplete();
        setCurrentGame(minGamesForWildcard);
      }
	}
  }

  int computeAllowedMoves() {
    // Fallback once ramp-up is complete: a 5 by 5 board gives 5 * 5 * 2 = 50 moves.
    int movesTotal = config.rows * config.cols * 2;
	
	ScoreMap slab = getScoreSlab();
	if (slab != null) {
	  movesTotal = slab.moves;
	}

    return movesTotal;
  }

  ScoreMap getScoreSlab() {
    ScoreMap result = null;
	if (localProvider.rampUpLevel < movesMap.Length - 1) {
	  result = movesMap[localProvider.rampUpLevel];
	}
    return result;
  }

  DateTime getCurrentDate() {
    DateTime currDate;
    if (overrideCurrentDate) {
	  currDate = new DateTime((int) currentDate.x, (int) currentDate.y, (int) currentDate.z);
	} else {
	  currDate = DateTime.Now;
	}
	print("Current date is " + currDate);
	return currDate;
  }

}
