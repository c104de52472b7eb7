/*
 * Listens on the BoardCore dispatcher and forwards gameplay statistics to Analytics, so it must
 * share a GameObject with BoardCore. First-game flags, set in Start from the policy, gate tutorial
 * stats for the first word, first and Nth mint, first target, game end and exit. Per-game flags
 * record whether any score update used a wildcard, booster tiles or a special word. At game over,
 * each of these is logged only when the policy enables that feature.
 */
using UnityEngine;

public class BoardAnalytics : MonoBehaviour {

	private BoardCore core;
	private BoardConfig config;
	private BoardPolicy policy;

	/// <summary>
	/// firstMatch and firstTarget are cleared after their single log; firstGame stays set for the
	/// whole game.
	/// </summary>
	private bool firstMatch, firstGame, firstTarget;
	private int mintCount = 0;
	/// <summary>
	/// The second mint number whose stats are logged during a first game, in addition to mint 1.
	/// </summary>
	public int trackMintNumber = 5;
	private bool wildCardUsed, boosterTilesUsed, specialWordUsed;

	// Use this for initialization
	void Start () {
		this.core = GetComponent<BoardCore>();
		this.config = DataManager.instance.config;
		this.policy = DataManager.instance.policy;

		core.getDispatcher().register<WordsFormedEvent>(onWordsFormedEvent);
		core.getDispatcher().register<MintEvent>(onMintEvent);
		core.getDispatcher().register<ScoreUpdateEvent>(onScoreUpdateEvent);
		core.getDispatcher().register<GameOverEvent>(onGameOverEvent);
		core.getDispatcher().register<GameExitEvent>(onGameExitEvent);
		core.getDispatcher().register<UIEvent>(onUIEvent);

		firstTarget = firstGame = firstMatch = policy.isFirstGame();
		print("firstGame: "+firstGame);

		if(firstGame){
			Analytics.logTutorialStats("Launch Number", "First Launch", LocalDataProvider.getLaunchCount());
		}
	}

	private void onUIEvent(GameEvent evt){
		UIEvent uiEvt = evt as UIEvent;
		Analytics.logUIAction(uiEvt.getIdentifier(), ""+uiEvt.getAction());
	}

	private void onWordsFormedEvent(GameEvent evt){
		WordMatcher matcher = core.getMatcher();
		// Logs the first matched word once, with whole seconds since the level loaded.
		if(matcher.hasNewMatches() && firstMatch){
			firstMatch = false;
			if(matcher.getMatchedWords().Count > 0){
				Analytics.logTutorialStats(matcher.getMatchedWords()[0].wordInfo.word, "First Word", (int)Time.timeSinceLevelLoad);
			}
		}
	}

	/// <summary>
	/// Counts every mint. With trackMintNumber 5, a first game logs "First Mint" at mint 1 and
	/// "Mint 5" at mint 5, each only if there are matched words.
	/// </summary>
	private void onMintEvent(GameEvent evt){
		mintCount++;
		if(firstGame){
			if(mintCount == 1 || mintCount == trackMintNumber){
				WordMatcher matcher = core.getMatcher();
				string eventName = mintCount==1? "First Mint": "Mint "+mintCount;
				if(matcher.getMatchedWords().Count > 0){
					Analytics.logTutorialStats(matcher.getMatchedWords()[0].wordInfo.word, eventName, matcher.getMatchedWords().Count);
				}
			}
		}
	}

	private void onScoreUpdateEvent(GameEvent evt){
		ScoreUpdateEvent scoreEvt = evt as ScoreUpdateEvent;
		// Fires once, when the score first reaches the next threshold in a first game, tagged by
		// whether bonuses were present.
		if(firstGame && firstTarget && scoreEvt.getScore() >= policy.getNextScoreThresh()){
			firstTarget = false;
			string flavor = scoreEvt.getBonusCount()>0? "BONUS": "NO BONUS";
			Analytics.logTutorialStats(flavor, "First Target", core.getSession().getProgress());
		}
		if(scoreEvt.didUseWildCard()){
			wildCardUsed = true;
		}
		if(scoreEvt.getBoosterTileBonus() > 0){
			boosterTilesUsed = true;
		}
		if(scoreEvt.getSpecialWordBonus() > 0){
			specialWordUsed = true;
		}
	}

	private void onGameOverEvent(GameEvent evt){
		GameOverEvent goEvt = evt as GameOverEvent;
		WordTracker tracker = core.getTracker();
		Analytics.logGameOver(""+goEvt.getReason(), config.playMode, config.getBoardSize(), tracker.totalScore);
		if(config.playMode == BoardConfig.PlayMode.TIMED){
			Analytics.logGameStats("Moves Made", BoardConfig.PlayMode.TIMED, config.getBoardSize(), goEvt.getMovesMade());
			if(tracker.totalWords > 0){
				// Integer division, so 7 moves over 2 words logs 3.
				Analytics.logGameStats("Moves Per Word", DataManager.instance.config.playMode, config.getBoardSize(), goEvt.getMovesMade()/tracker.totalWords);
			}
		}else{
			Analytics.logGameStats("Time Taken", BoardConfig.PlayMode.MOVES, config.getBoardSize(), (int)Time.timeSinceLevelLoad);
			if(tracker.totalWords > 0){
				Analytics.logGameStats("Time Per Word", DataManager.instance.config.playMode, config.getBoardSize(), (int)Time.timeSinceLevelLoad/tracker.totalWords);
			}
		}	
		if(firstGame){
			Analytics.logTutorialStats(""+DataManager.instance.config.playMode, "First Game", tracker.totalScore);
			Analytics.logTutorialStats(""+(tracker.totalScore>=policy.getNextScoreThresh()? "Reached Target": "Not Reached target"),
                "First Game Duration", (int)Time.timeSinceLevelLoad);
		}
		Analytics.logGameStats("Words Formed", DataManager.instance.config.playMode, config.getBoardSize(), tracker.totalWords);
		// The +1 avoids division by zero: 30 bonus points over a score of 149 logs 100*30/150 =
		// 20.
		Analytics.logGameStats("Bonus Percentage", DataManager.instance.config.playMode, config.getBoardSize(), 100*tracker.bonusPoints/(tracker.totalScore+1));
		Analytics.logGameStats("Max Intersections", DataManager.instance.config.playMode, config.getBoardSize(), tracker.maxIntersections);
		if(policy.allowWildCard()){
			Analytics.logGameStats("WildCard Tiles", DataManager.instance.config.playMode, config.getBoardSize(), wildCardUsed? 1: 0);	
		}
		if(policy.allowMultiplierBlocks()){
			Analytics.logGameStats("Booster Tiles", DataManager.instance.config.playMode, config.getBoardSize(), boosterTilesUsed? 1: 0);	

		}
		if(policy.hasSpecialWord()){
			Analytics.logGameStats("Surprise Word", DataManager.instance.config.playMode, config.getBoardSize(), specialWordUsed? 1: 0);
		}
	}

	private void onGameExitEvent(GameEvent evt){
		GameExitEvent gameExitEvt = evt as GameExitEvent;
		if(firstGame){
			Analytics.logTutorialStats((gameExitEvt.isGameCompleted()?"COMPLETED":"ABANDON"), "First Game Exit", gameExitEvt.getElapsed());
		}
		Analytics.logGameExit((gameExitEvt.isGameCompleted()?"COMPLETED":"ABANDON"), config.playMode, config.getBoardSize() ,gameExitEvt.getElapsed());
	}
}
