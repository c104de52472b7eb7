/*
 * Shows intro, instruction and reward panels around each game. On a game start that is neither
 * reserved nor suppressed, it shows at most one panel: the wildcard intro on its first time, else
 * the multiplier-block intro, else the next ramp-up target in moves mode. On game over in moves
 * mode it updates the ramp-up level. A promotion shows a reward and sends PostGameEvent only when
 * that reward is dismissed; every other path sends it at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class RampUpControl : MonoBehaviour {
	public 	BoardCore		core;
	public	SoundManager	soundManager;
	public	bool			supressStartInstruction;

	public 	string[]		instructionMessages;
	public 	string[]		rewardMessages;
	public 	string			failureMessage;
	public	string 			rewardMessageTitle;
	public  Transition 		rewardTransition;
	public 	Text			rewardTitle;
	public 	Text 			rewardDescription;

	public  Transition 		instructionTransition;
	public 	Text			instructionTitle;
	public 	Text 			instructionDescription;

	public 	Transition 		introTransition;
	public 	Text			introTitle;
	public 	Text 			introDescription;
	public 	Image			introImage;

	public	string			wildCardTitle;
	[Multiline]
	public	string			wildCardDesc;
	public	string			multBlockTitle;
	[Multiline]
	public	string			multBlockDesc;
	public	Sprite			wildCardImage;
	public	Sprite			multBlockImage;


	private BoardConfig		config;
	private BoardPolicy		policy;
	private LocalDataProvider	localProvider;

	void Start () {
		core.getDispatcher().register<GameStartedEvent>(1, onGameStartedEvent);
		core.getDispatcher().register<GameOverEvent>(onGameOverEvent);
		config = DataManager.instance.config;
		policy = DataManager.instance.policy;
		localProvider = DataManager.instance.localProvider;
	}

	void onGameStartedEvent (GameEvent evt)
	{
		print ("onGameStartedEvent reserved is "+evt.isReserved());
		if (!supressStartInstruction && !evt.isReserved()) {
			checkStartInstruction ();
		}
	}

	/// <summary>
	/// The nesting gives the wildcard intro priority, and the target instruction shows only when
	/// neither intro is due.
	/// </summary>
	private void checkStartInstruction() {
		if (!handleWildCardIntro()) {
		if (!handleMultiplierBlocksIntro()) {
		if (config.playMode == BoardConfig.PlayMode.MOVES) {
				handleRampUpInstruction();
			}
		}
		}
	}

	private bool handleWildCardIntro() {
		bool rv = false;
		if (policy.isFirstTimeWildCard()) {
			rv = true;
			showIntro(wildCardTitle,wildCardImage,wildCardDesc);
		}
		return rv;
	}

	private bool handleMultiplierBlocksIntro() {
		bool rv = false;
		if (policy.isFirstTimeMultiplierBlocks()) {
			rv = true;
			showIntro(multBlockTitle,multBlockImage,multBlockDesc);
		}
		return rv;
	}

	/// <summary>
	/// Reads the current rank, the next threshold and the slab for rank + 1.
	/// instructionMessages[rank] is formatted with {0} as the target and {1} as that slab's moves.
	/// Example: rank 2, target 500 and 30 moves give the title "TARGET: 500" and
	/// instructionMessages[2] filled with 500 and 30. A null slab shows nothing.
	/// </summary>
	private void handleRampUpInstruction() {
		if (!policy.isRampUpComplete()) {
			int rank = policy.getRampUpLevel();
			int nextTarget = policy.getNextScoreThresh();
			BoardPolicy.ScoreMap nextMap = policy.getSlab(rank+1);
			if (nextMap != null) {
				print ("Next target: "+nextTarget+" to win "+nextMap.moves+" moves");
				showInstruction (string.Format ("TARGET: {0}", nextTarget), string.Format (instructionMessages [rank], nextTarget, nextMap.moves));
			}
		}
	}

	/// <summary>
	/// Shows the same target panel after delay seconds, through Invoke by method name.
	/// </summary>
	public void showRampUpInstruction(float delay) {
		Invoke("handleRampUpInstruction",delay);
	}

	void onGameOverEvent (GameEvent evt)
	{
		if (config.playMode == BoardConfig.PlayMode.MOVES) {
			// A true result means a promotion; rewardMessages is then indexed by the new level and
			// formatted with the newly allowed moves.
			bool promotion = policy.updateRampUpLevel();
			if (promotion) {
				int moves = policy.getAllowedMoves ();
				int level = policy.getRampUpLevel ();
				showReward (rewardMessageTitle, string.Format (rewardMessages [level], moves));
				print ("Great start! You now have " + moves + " moves");
			} else if (!policy.isRampUpComplete ()) {
				print ("Keep trying to reach " + policy.getNextScoreThresh ());
				core.getDispatcher ().notifyConditional<PostGameEvent> (1);
			} else {
				core.getDispatcher ().notifyConditional<PostGameEvent> (1);
			}
		} else {
			core.getDispatcher().notifyConditional<PostGameEvent> (1);
		}
	}

	/// <summary>
	/// Texts are set at once and the panel enters one second later; rewards wait three seconds.
	/// </summary>
	private void showIntro(string title, Sprite image, string description) {
		introTitle.text = title;
		introDescription.text = description;
		introImage.sprite = image;
		Invoke ("showIntroNow",1);
	}

	private void showIntroNow() {
		soundManager.playUISlideSound();
		introTransition.enter ();
	}

	private void showInstruction(string title, string description) {
		instructionTitle.text = title;
		instructionDescription.text = description;
		Invoke ("showInstructionNow",1);
	}

	private void showInstructionNow() {
		soundManager.playUISlideSound();
		instructionTransition.enter ();
	}

	private void showReward(string title, string description) {
		rewardTitle.text = title;
		rewardDescription.text = description;
		Invoke ("showRewardNow",3);
	}

	private void showRewardNow() {
		soundManager.playRewardSound();
		rewardTransition.enter ();
	}

	public void onClickIntro() {
		introTransition.exit ();
	}
	public void onClickInstruction() {
		instructionTransition.exit ();
	}
	/// <summary>
	/// After a promotion, dismissing the reward is the point where the post-game flow continues.
	/// </summary>
	public void onClickReward() {
		rewardTransition.exit ();
		core.getDispatcher().notifyConditional<PostGameEvent> (1);
	}
}
