/*
 * Makes the listed images and texts flash together, flipping their enabled flag every 1/blinkRate
 * seconds of frame time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blinker : MonoBehaviour {
    public float blinkRate = 1.0f;
    public Image[] images;
    public Text[] texts;

    private bool toggle = false;
    private float elapsed = 0f;
    private float interval = 0f;

    // Use this for initialization
    void Start () {
        if (blinkRate > 0) {
            // For example, blinkRate 2 gives a 0.5 s interval. A rate of zero or below leaves
            // interval at 0, so any frame with elapsed time toggles.
            interval = 1.0f / blinkRate;
        }
    }
	
	// Update is called once per frame
	void Update () {
        elapsed += Time.deltaTime;

        if (elapsed > interval) {
            elapsed = 0;
            blink();
        }
	}

    void blink() {
        toggle = !toggle;

        for (int i = 0; i < images.Length; i++) {
            images[i].enabled = toggle;
        }

        for (int i = 0; i < texts.Length; i++) {
            texts[i].enabled = toggle;
        }

        if (!gameObject.activeSelf) {
            CancelInvoke();
        }
    }
}
