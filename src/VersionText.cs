/*
 * Shows the app version with a "v" prefix in this object's Text, skipping when either is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionText : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Text text = GetComponent<Text> ();
		if (text != null && DataManager.instance != null) {
			text.text = "v" + DataManager.instance.appVersion;
		}
	}
}
