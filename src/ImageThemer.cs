/*
 * Tints a UI Image from the shared theme: it picks one theme colour by category, scales its RGB by
 * lightness and clamps each channel at 1. Start and OnEnable both fetch the Image and theme and
 * apply the colour at once. While the theme reports an update in progress, Update eases toward the
 * new colour each frame instead of snapping.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageThemer : MonoBehaviour {

    public enum ImageCategory {BACKGROUND, POPUP, SLIDEIN, DARKTEXT, DARKER, NONE}
    private Image image;
    public ImageCategory category;
    private ThemeProvider theme;
    [Range(0,2)]
    public float lightness = 1.0f;

    // Use this for initialization
    void Start () {
        image = GetComponent<Image>();
        theme = DataManager.instance.theme; {
        image.color = getColor();
        }
    }

    void OnEnable() {
        image = GetComponent<Image>();
        if (image != null && DataManager.instance != null) {
            theme = DataManager.instance.theme;
            image.color = getColor();
        }
    }

    /// <summary>
    /// With NONE the Image's current colour passes through, so only the lightness scaling applies;
    /// alpha always comes from the source colour. Example: r 0.8 with lightness 1.5 gives min(1,
    /// 1.2) = 1.
    /// </summary>
    private Color getColor() {
        Color orig = image.color;
        switch (category) {
            case ImageCategory.BACKGROUND:
                orig = theme.getBackgroundColor();
                break;
            case ImageCategory.POPUP:
                orig = theme.getPopupColor();
                break;
            case ImageCategory.SLIDEIN:
                orig = theme.getSlideInColor();
                break;
            case ImageCategory.DARKTEXT:
                orig = theme.getDarkTextColor();
                break;
            case ImageCategory.DARKER:
                orig = theme.getDarkerColor();
                break;
        }
        Color target = orig;
        target.r = Mathf.Min(1, orig.r * lightness);
        target.g = Mathf.Min(1, orig.g * lightness);
        target.b = Mathf.Min(1, orig.b * lightness);
        return target;
    }

	// Update is called once per frame
	void Update () {
        // Depends on theme having been set by Start or OnEnable.
        if (theme.updateInProgress) {
            Color target = getColor();
            // A factor of deltaTime * 5 closes about 8% of the remaining gap per frame at 60 fps
            // (5/60), so the colour approaches the target without reaching it in one step.
            image.color = Color.Lerp(image.color, target, Time.deltaTime * 5);
        }
	}
}
