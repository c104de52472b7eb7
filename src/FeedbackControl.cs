/*
 * A feedback prompt that scales its panel in and out along two animation curves, timed from the
 * last show or hide. Picking an option uploads its index with the current rating. Half a second
 * later, the thank-you label replaces the options and the hide curve starts, and the object is
 * deactivated once the scale falls below 0.01.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedbackControl : MonoBehaviour {
    public Toggle[] options;
    public GameObject toggleGroup;
    public GameObject thankyouLabel;
    public AnimationCurve showCurve;
    public AnimationCurve hideCurve;
    public RectTransform panelTransform;
    public RatingControl ratingControl;
    public BoardCore core;

    private float changeTime = 0f;
    private bool shown = false;

    RectTransform rectTransform;

    // Use this for initialization
    void Start () {
        rectTransform = GetComponent<RectTransform>();
        // The panel starts collapsed at zero scale until show starts the show curve.
        panelTransform.localScale = new Vector3(0, 0, 1);
    }
	
	// Update is called once per frame
	void Update () {
        if (shown) {
            // Both curves take the seconds since the last show or hide call, so their time axis
            // starts at zero.
            float scale = showCurve.Evaluate(Time.time - changeTime);
            panelTransform.localScale = new Vector3(scale, scale, 1f);
        } else {
            float scale = hideCurve.Evaluate(Time.time - changeTime);
            panelTransform.localScale = new Vector3(scale, scale, 1f);
            if (scale < 0.01f)
                disable();
        }
	}

    public void show() {
        toggleGroup.SetActive(true);
        thankyouLabel.SetActive(false);
        shown = true;
        changeTime = Time.time;
        gameObject.SetActive(true);
    }

    public void onToggle(bool isOn) {
        if (isOn) {
            int selectedOption = -1;
            // The first toggle found on wins. Its array position is the uploaded option, and -1
            // means that no toggle is on.
            for (int i = 0; i < options.Length; i++) {
                if (options[i].isOn) {
                    selectedOption = i;
                    break;
                }
            }

            if (selectedOption != -1) {
                updateFeedback(selectedOption);
                Invoke("thankAndClose", 0.5f);
            }
        }
    }

    void thankAndClose() {
        toggleGroup.SetActive(false);
        thankyouLabel.SetActive(true);
        hide();
    }

    public void updateFeedback(int option) {
        print("Option selected: " + option);
        DataManager.instance.cloudProvider.uploadFeedback(option, ratingControl.curRating, core);
    }

    public void hide() {
        changeTime = Time.time;
        shown = false;
    }

    public void disable() {
        gameObject.SetActive(false);
    }
}
