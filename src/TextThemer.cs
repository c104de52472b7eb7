/*
 * Colours this object's Text from the theme colour for its category, scaling red, green and blue
 * by lightness and capping each at 1; NONE keeps the current colour. While the theme reports an
 * update in progress, Update fades the text toward the new colour each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextThemer : MonoBehaviour {
	Text text;

	public enum TextCategory{
		BACKGROUND,
		POPUP,
		SLIDEIN,
		DARKER,
		NONE
	}

	public TextCategory category;
	ThemeProvider theme;

	[Range(0, 2)]
	public float lightness = 1;

	// Use this for initialization
	void Start () {
		text = GetComponent<Text> ();
		theme = DataManager.instance.theme;
		text.color = getColor ();
	}

	void OnEnable() {
		text = GetComponent<Text> ();
		// OnEnable can run before Start and before DataManager exists, so it only applies the
		// colour when both are present.
		if (text != null && DataManager.instance != null) {
			theme = DataManager.instance.theme;
			text.color = getColor ();
		}
	}

	Color getColor () {
		Color baseColor = text.color;
        switch (category) {
		case TextCategory.BACKGROUND:
			baseColor = theme.getBackgroundColor (-1);
			break;
		case TextCategory.POPUP:
			baseColor = theme.getPopupColor (-1);
			break;
		case TextCategory.SLIDEIN:
			baseColor = theme.getSlideInColor (-1);
			break;
		case TextCategory.DARKER:
			baseColor = theme.getDarkerColor (-1);
			break;
		}

		Color newColor = baseColor;
		// Alpha is kept; for example, a channel of 0.8 with lightness 1.5 gives 1.2 and is capped
		// to 1.
		newColor.r = Mathf.Min (1, baseColor.r * lightness);
		newColor.g = Mathf.Min (1, baseColor.g * lightness);
		newColor.b = Mathf.Min (1, baseColor.b * lightness);
		return newColor;
	}

	// Update is called once per frame
	void Update () {
		if (theme.updateInProgress) {
			Color themeColor = getColor ();
			// The lerp factor of five times the frame time eases toward the target rather than
			// jumping to it.
			text.color = Color.Lerp(text.color, themeColor, Time.deltaTime * 5);
		}
	}
}
