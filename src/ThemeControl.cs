/*
 * Creates one toggle under this transform for each default background colour, tints it with that
 * colour and turns on the one for the current theme. When a toggle turns on, the first toggle
 * found on is applied, and TextThemer fades text for two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeControl : MonoBehaviour {
	public Toggle togglePrefab;
	Toggle[] toggles;
	ThemeProvider theme;

	// Use this for initialization
	void Start () {
		theme = DataManager.instance.theme;
		toggles = new Toggle[theme.defaultBackgroundColors.Length];
		for (int i = 0; i < toggles.Length; i++) {
			GameObject toggleObject = Instantiate (togglePrefab.gameObject);
			toggleObject.transform.SetParent (transform);
			toggleObject.transform.localScale = Vector3.one;
			toggleObject.SetActive (true);
			Toggle toggle = toggleObject.GetComponent<Toggle> ();
			toggle.targetGraphic.color = theme.defaultBackgroundColors [i];
			toggles [i] = toggle;

			toggle.isOn = i == theme.currentTheme;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void onToggle (bool toggle) {
		if (toggle) {
			for (int i = 0; i < toggles.Length; i++) {
				if (toggles [i].isOn) {
					setTheme (i);
					break;
				}
			}
		}
	}

	void setTheme (int index) {
		theme.setTheme (index);
		theme.updateInProgress = true;
		// Cancelling first restarts the two-second fade window when themes are switched quickly.
		CancelInvoke ();
		Invoke ("stopThemeUpdate", 2);

		Analytics.logThemeChange (index);
	}

	void stopThemeUpdate () {
		theme.updateInProgress = false;
	}
}
