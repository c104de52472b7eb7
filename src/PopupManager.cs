/*
 * Hands out one of two shared popup instances. When a core is set, it first attaches the board's
 * session so the popup pauses and resumes that session. getPopup returns the two-button one.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour {
	public 	BoardCore		core;
	public 	Popup			popupPrefab2Btn;
	public	Popup			popupPrefab1Btn;

	// Use this for initialization
	void Start () {
	}

	public Popup getPopup() {
		return getPopup2Btn ();
	}

	public Popup getPopup2Btn() {
		if (core!= null) {
			popupPrefab2Btn.session = core.getSession();
		}
		return popupPrefab2Btn;
	}

	public Popup getPopup1Btn() {
		if (core!= null) {
			popupPrefab1Btn.session = core.getSession();
		}
		return popupPrefab1Btn;
	}
}
