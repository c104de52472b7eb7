/*
 * Modal popup with either two choice buttons or one OK button, whose body grows by sampling
 * showCurve at the seconds since it was opened. Opening pauses the attached session, if any. A
 * click runs the stored callback once, clears it, hides the popup and resumes the session. The
 * one-button form can open after a delay through Invoke; the title overload sets the title and
 * then delegates.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Popup : MonoBehaviour {
	public Text 		titleText;
	public Text	 		messageText;
	public 	Text 		positiveButton;
	public	Text 		negativeButton;
	public 	Text 		okButton;
	public 	RectTransform bodyTransform;
	public 	AnimationCurve	showCurve;
	public 	BoardSession	session;
	private	float		changeTime;
	private	Action<bool> 	callbackBool;
	private Action		callbackVoid;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		// The curve value at the elapsed time sets both x and y scale each frame while the popup
		// is active.
		float scale = showCurve.Evaluate(Time.time - changeTime);
		bodyTransform.localScale = new Vector3 (scale,scale,1);
	}

	public void show(string message, string positiveText, string negativeText, System.Action<bool> callback) {
		callbackBool = callback;
		messageText.text = message;
		positiveButton.text = positiveText;
		negativeButton.text = negativeText;
		bodyTransform.localScale = new Vector3 (0,0,1);
		changeTime = Time.time;
		gameObject.SetActive (true);
		if (session != null) {
			session.pause();
		}
	}

	public void show(string message, string okText, System.Action callback, float delay) {
		callbackVoid = callback;
		messageText.text = message;
		okButton.text = okText;
		bodyTransform.localScale = new Vector3 (0,0,1);
		// Taken at the call, not when showNow runs, so with a delay the curve is already that many
		// seconds in when the popup appears.
		changeTime = Time.time;
		if (delay <= 0) {
			showNow();
		} else {
			Invoke ("showNow", delay);
		}
	}

	public void show(string title, string message, string okText, System.Action callback, float delay) {
		if (titleText != null) {
			titleText.text = title;
		}
		show (message,okText,callback,delay);
	}

	private void showNow() {
		gameObject.SetActive (true);
		if (session != null) {
			session.pause();
		}
	}

	public void onClick() {
		if (callbackVoid != null) {
			callbackVoid.Invoke(); 
			// Cleared before hiding so a later click cannot run the same callback twice.
			callbackVoid = null;
		}
		gameObject.SetActive (false);
		if (session != null) {
			session.resume();
		}
	}

	public void onClick(bool positive) {
		if (callbackBool != null) {
			callbackBool.Invoke(positive); 
			callbackBool = null;
		}
		gameObject.SetActive (false);
		if (session != null) {
			session.resume();
		}
	}

}
