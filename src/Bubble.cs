/*
 * A text bubble that can be shaken through an optional Shaker and removed either now or after
 * hideIn's delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bubble : MonoBehaviour {
    public Text bodyText;
    public Animator bubbleAnimator;
    private Shaker shaker;

    void Start () {
        shaker = GetComponent<Shaker>();
    }
	
    public void setText(string text) {
        bodyText.text = text;
    }

    public void hideIn(float seconds) {
        Invoke("kill", seconds);
    }

    public void shake(float duration) {
        if (shaker != null) {
            shaker.shake(duration);
        }
    }

    public void kill() {
        // Cancels a pending hideIn timer, then lets the Hide animation play for a second before
        // destruction.
        CancelInvoke();
        bubbleAnimator.SetBool("Hide", true);
        Destroy(gameObject, 1.0f);
    }
}
