using UnityEngine;
using System;

/// <summary>
/// Colours of the chosen theme. The background comes from the cloud list when it has one for the
/// theme, else from the defaults; the other colours are fixed shades of it.
/// </summary>
public class ThemeProvider : MonoBehaviour {
	public static string KEY_THEME = "key-theme";

	public enum SeasonalTheme {
		WINTER_HOLIDAYS,
		HALLOWEEN,
		VALENTINES
	}

	// Start month, start day, end month, end day of each season (inclusive), in enum order. A
	// start after the end wraps over the new year.
	private static readonly int[,] SEASON_DATES = {
		{ 12, 15, 1, 6 },
		{ 10, 24, 11, 1 },
		{ 2, 7, 2, 15 }
	};

	private const float POPUP_FACTOR = 1.2f;
	private const float SLIDEIN_FACTOR = 0.9f;
	private const float DARKER_FACTOR = 0.7f;
	private const float DARK_TEXT_FACTOR = 0.4f;

	public Color[] defaultBackgroundColors;

	public bool updateInProgress;

	public int currentTheme {
		get { return PlayerPrefs.GetInt(KEY_THEME, 0); }
	}

	public void setTheme(int index) {
		PlayerPrefs.SetInt(KEY_THEME, index);
	}

	/// <summary>
	/// A theme of -1 means the current theme.
	/// </summary>
	public Color getBackgroundColor(int theme = -1) {
		if (theme < 0) {
			theme = currentTheme;
		}
		Color[] cloudColors = DataManager.instance.cloudProvider.getBackgroundColors();
		if (cloudColors != null && theme < cloudColors.Length) {
			return cloudColors[theme];
		}
		return defaultBackgroundColors[theme];
	}

	public Color getPopupColor(int theme = -1) {
		return shade(getBackgroundColor(theme), POPUP_FACTOR);
	}

	public Color getSlideInColor(int theme = -1) {
		return shade(getBackgroundColor(theme), SLIDEIN_FACTOR);
	}

	public Color getDarkerColor(int theme = -1) {
		return shade(getBackgroundColor(theme), DARKER_FACTOR);
	}

	public Color getDarkTextColor() {
		return shade(getBackgroundColor(), DARK_TEXT_FACTOR);
	}

	public bool shouldApplySeasonalTheme(SeasonalTheme season) {
		DateTime now = DateTime.Now;
		int s = (int)season;
		int today = now.Month * 100 + now.Day;
		int start = SEASON_DATES[s, 0] * 100 + SEASON_DATES[s, 1];
		int end = SEASON_DATES[s, 2] * 100 + SEASON_DATES[s, 3];
		if (start <= end) {
			return today >= start && today <= end;
		}
		return today >= start || today <= end;
	}

	// Scales R, G and B, capped at 1; alpha is kept.
	private static Color shade(Color c, float factor) {
		return new Color(Mathf.Min(1, c.r * factor), Mathf.Min(1, c.g * factor), Mathf.Min(1, c.b * factor), c.a);
	}
}
