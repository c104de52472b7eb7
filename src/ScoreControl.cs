/*
 * Each score event stores the new total and passes it to the ScoreUp counter after the event's
 * delay. show toggles label and value together.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreControl : MonoBehaviour, Showable {
	
    public BoardCore core;
    public ScoreUp scoreUp;
    public Text label;
    public Text score;

    private int scoreVal;

	void Start () {

        core.getDispatcher().register<ScoreUpdateEvent>(1, onScoreUpdateEvent);
    }
	
    private void onScoreUpdateEvent(GameEvent evt)
    {
        var e = evt as ScoreUpdateEvent;
        scoreVal = e.getTotal();

        // If several updates arrive within one delay, each pending call uses the latest stored
        // total.
        Invoke("scoreUpNow", e.getNextDelay());
    }

    private void scoreUpNow()
    {
        scoreUp.setScore(scoreVal);
    }

    public void show(bool enable)
    {
        label.enabled = enable;
        score.enabled = enable;
    }
}
