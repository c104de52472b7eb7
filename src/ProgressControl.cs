/*
 * Shows the remaining moves or seconds from each progress update, choosing the label by the
 * configured play mode. The text flashes and the warning sound plays while the remaining count is
 * at or below the threshold. Game over stops both; other play modes leave the text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressControl : MonoBehaviour,Showable {

	public BoardCore 		core;
	private	BoardConfig		config;
	public	Text			progressText;
	public	int				warningMoves = 10;
	public	int				warningTime = 10;
	private	TextFlashAnimator	textFlasher;
	public	SoundManager	soundManager;

	// Use this for initialization
	void Start () {
		config = DataManager.instance.config;
		textFlasher = GetComponent<TextFlashAnimator> ();
		core.getDispatcher().register<ProgressUpdateEvent>(onProgressUpdateEvent);
		core.getDispatcher().register<GameOverEvent>(onGameOverEvent);
	}

	void onProgressUpdateEvent (GameEvent evt)
	{
		ProgressUpdateEvent updateEvt = (evt as ProgressUpdateEvent);
		switch (config.playMode) {
			case BoardConfig.PlayMode.MOVES:
			progressText.text = updateEvt.getRemain() + " MOVES LEFT";
			// Set on every update, so with warningMoves 10, 10 moves left flashes and 11 left
			// stops the flashing.
			textFlasher.flash(updateEvt.getRemain() <= warningMoves);
				soundManager.playWarningSound(updateEvt.getRemain() <= warningMoves);
				break;
			case BoardConfig.PlayMode.TIMED:
				progressText.text = updateEvt.getRemain() + " SECONDS";
				textFlasher.flash(updateEvt.getRemain() <= warningTime);
				soundManager.playWarningSound(updateEvt.getRemain() <= warningTime);
				break;
		}
	}

	void onGameOverEvent (GameEvent evt)
	{
		textFlasher.flash(false);
		soundManager.playWarningSound(false);
	}

	public void show(bool enable) {
		progressText.enabled = enable;
	}
}
