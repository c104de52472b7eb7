/*
 * Fills and shows the game-over screen from the word tracker: the score, the bonus and the last
 * high score, with applause and relabelled headings on a new high. It then sorts the found words
 * into three list views by length. initialize must run before show, restartGame or shareScore,
 * because it fetches the tracker they read. Its buttons also restart the scene, share the score,
 * open leaderboards and slide the stats animator.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameOverPanelControl : MonoBehaviour {
    public BoardCore core;
    public Text scoreText;
    public Text bonusText;
    public Text hiScoreText;
    public Text hiScoreLabel;
    public Text scoreLabel;
    public Text typeLabel;
    public Text wordsMintedLabel;
    public GameObject surpriseWordText;
    public GameObject listView1;
    public GameObject listView2;
    public GameObject listView3;
    public GameObject itemPrefab;
    public Animator statsPanelAnimator;
    private WordTracker tracker;
    public SoundManager soundManager;

	// Use this for initialization
	void Start () {
	}

    public void initialize() {
        tracker = core.getTracker();
    }
	
	public void show() {
        gameObject.SetActive(true);

        int score = tracker.totalScore;
        int hiScore = DataManager.instance.localProvider.lastHighScore;
        scoreText.text = "" + score;
        bonusText.text = "" + tracker.bonusPoints;
        // A stored high score of 0 shows as a dash.
        hiScoreText.text = hiScore == 0 ? "-" : "" + hiScore;
        // Only a strictly higher score counts as a new high; equalling the old high keeps the
        // default labels.
        if (score > hiScore) {
            scoreLabel.text = "NEW HIGH SCORE!";
            hiScoreLabel.text = "LAST HIGH SCORE";
            soundManager.playApplauseSound();
        }
        wordsMintedLabel.text = tracker.totalWords + " WORDS MINTED";
        
        populateMintedWords(tracker.getFoundWords());

        checkSurpriseWord();

        Analytics.logScreen("GameOver Screen");
	}

	// Invoked by button
	public void showLeaderBoards() {
		SocialControl.showLeaderBoards (DataManager.instance.config.playMode);
	}
	
	public void restartGame () {
        AdsManager.instance.showInterstitialAd("Game Restart");
        Analytics.logGameRestart(DataManager.instance.config.playMode, DataManager.instance.config.getBoardSize(), tracker.totalScore);
        Application.LoadLevel(Application.loadedLevel);
	}

    // Called by button
    public void shareScore() {
        Analytics.logShareScore(tracker.totalScore, "Game Over Screen");
        Native.shareScore(tracker.totalScore, DataManager.instance.config.playMode);
    }

	// Called by button
	public void shareChallenge () {

    }
    
    public void goRight() {
        core.getDispatcher().getEvent<UIEvent>().setAction(UIEvent.Action.SWIPE).setIdentifier("Words Minted").notify();
        // Only moving right dispatches a UI event; goLeft just resets the animator flag.
        statsPanelAnimator.SetBool("Right", true);
    }

    public void goLeft() {
        statsPanelAnimator.SetBool("Right", false);
    }

    void populateMintedWords(HashSet<MatchInfo> foundWords) {
        foreach (MatchInfo info in foundWords) {
            // Lengths 3 and 4 get their own lists, and lengths 5 and 6 share the third; words of
            // any other length are not listed.
            switch (info.wordInfo.word.Length) {
                case 3:
                    addWord(listView1, info.wordInfo);
                    break;
                case 4:
                    addWord(listView2, info.wordInfo);
                    break;
                case 5:
                case 6:
                    addWord(listView3, info.wordInfo);
                    break;
            }
        }
    }

    void addWord(GameObject listView, WordProvider.WordInfo info) {
        GameObject item = Instantiate(itemPrefab);
        item.transform.parent = listView.transform;
        item.transform.localScale = Vector3.one;
        item.SetActive(true);
        Text itemText = item.GetComponent<Text>();
        itemText.text = info.word.ToUpper();
        // A list view is activated only once it receives a word, so a length with no words leaves
        // its view as it was.
        listView.SetActive(true);
    }

    void checkSurpriseWord() {
        // The surprise label is turned on when the policy reports a special word offer ahead;
        // nothing here turns it off.
        if (DataManager.instance.policy.hasSpecialWordOfferAhead(1)) {
            surpriseWordText.SetActive(true);
        }
    }
}
