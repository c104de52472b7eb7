/*
 * Tints a sprite once at start with a theme color, the background or popup color depending on
 * category, scaled by lightness.
 */
using System;
using UnityEngine;

public class SpriteThemer : MonoBehaviour {
    public SpriteCategory category;
    private ThemeProvider theme;
    private SpriteRenderer spriteRenderer;

    [Range(0, 2)]
    public float lightness = 1f;

	// Use this for initialization
	void Start () {
        spriteRenderer = GetComponent<SpriteRenderer>();
        theme = DataManager.instance.theme;
        spriteRenderer.color = getColor();
	}
	
	// Update is called once per frame
	void Update () {}

    public enum SpriteCategory
    {
        BACKGROUND,
        FOREGROUND
    };

    private Color getColor()
    {
        Color baseColor = spriteRenderer.color;

        switch (category)
        {
            case SpriteCategory.BACKGROUND:
                baseColor = theme.getBackgroundColor(-1);
                break;
            case SpriteCategory.FOREGROUND:
                baseColor = theme.getPopupColor(-1);
                break;
        }

        // Each RGB channel is multiplied by lightness and capped at 1, while alpha stays as the
        // theme gives it. Example: red 0.6 at lightness 1.5 becomes 0.9, but 0.8 would become 1.2
        // and is capped to 1. Values below 1 darken.
        Color newColor = baseColor;
        newColor.r = Math.Min(1, baseColor.r*lightness);
        newColor.g = Math.Min(1, baseColor.g*lightness);
        newColor.b = Math.Min(1, baseColor.b*lightness);

        return newColor;
    }
}
