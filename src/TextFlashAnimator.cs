/*
 * While flashing is on, the Text's alpha pulses at modulationFrequency, and the label shakes
 * sideways at flashFrequency during half of each modulation cycle. flash(false) stops the
 * animation and restores full alpha and the original position.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFlashAnimator : MonoBehaviour {

    public float flashFrequency = 1;
    public float modulationFrequency = 2;
    public float moveRange = 20;
    public float minAlpha = 0.3f;
    public Color flashColor;
    public bool shouldFlashColor;

    private float theta;
	private float modTheta;
    private Text text;
    private bool enable;
    private Vector2 originalPosition;
    private RectTransform rectTransform;
    private Color originalColor;
    
    // Use this for initialization
    void Start () {
        text = GetComponent<Text>();
        rectTransform = GetComponent<RectTransform>();
        originalPosition = rectTransform.anchoredPosition;
        originalColor = text.color;
    }
    	
	// Update is called once per frame
    void Update () {
        if (enable)
        {
            theta += 2 * Mathf.PI * flashFrequency * Time.deltaTime;
            if (theta > 2 * Mathf.PI)
            {
                theta -= 2 * Mathf.PI;
            }

			modTheta += 2 * Mathf.PI * modulationFrequency * Time.deltaTime;
			if (modTheta > 2 * Mathf.PI)
			{
				modTheta -= 2 * Mathf.PI;
			}

			Color c = flashColor;
			// Alpha runs from minAlpha when the sine is -1 up to 1 when it is 1. With minAlpha 0.3
			// the midpoint is 0.65.
			c.a = (minAlpha + 1 + (1 - minAlpha) * Mathf.Sin (modTheta)) / 2;
			if(shouldFlashColor){
	            text.color = c;
			} else {
				text.color = flashColor;
			}

			// (cos+1)/2 lies in 0..1, so adding 0.5 and truncating gives 1 while the cosine is at
			// least 0 and 0 otherwise, which switches the shake on and off.
			var flash = (int) ((Mathf.Cos(modTheta) + 1) / 2 + 0.5f);

			rectTransform.anchoredPosition = new Vector2(originalPosition.x + moveRange*Mathf.Sin(theta)*flash, originalPosition.y);
        }
    }

	public void flash(bool enable) {
        this.enable = enable;

		if (!enable) {
			// Only alpha is reset; the RGB set by the last frame stays.
			var c = text.color;
			c.a = 1;
			text.color = c;
			rectTransform.anchoredPosition = originalPosition;
		}
    }
}
