/*
 * Counts a Text label up toward a target score by a fixed per-frame step sized so the climb takes
 * about updateTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreUp : MonoBehaviour {

    public float updateTime = 2f;

    private Text scoreText;
    private int targetScore;
    private int shownScore;
    private int increment;
	private float delta;

	void Start () {
        scoreText = GetComponent<Text>();
    }

    void Update()
    {
        if (shownScore < targetScore)
        {
            shownScore += increment;

            if (shownScore > targetScore)
            {
                shownScore = targetScore;
            }

            scoreText.text = "" + shownScore;
        }
    }

    public void setScore(int score)
    {
        targetScore = score;

        var updtCount = (updateTime / Time.deltaTime);
        // Example: updateTime 2 at 60 fps gives 120 frames, so going from 400 to 1000 gives
        // (600/120 + 0.5) truncated to 5 per frame. The step is at least 1, and a target below the
        // shown value leaves the display unchanged.
        increment = (int) ((targetScore - shownScore) / updtCount + 0.5f);
        if (increment < 1) increment = 1;

        print ("inc: " + increment);
    }
}
