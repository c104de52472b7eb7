/*
 * Keeps one notifier as the current one: showing a new notifier hides the previous one first, and
 * isShowing reflects only the current one. hideNotification hides the given notifier without
 * changing which one is current.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationControl : MonoBehaviour {
	public	BoardCore 	core;
	public	Notifier	notifierBasic;
	private Notifier	curNotifier;

	void Start () {
	}


	public Notifier getNotifier() {
		return notifierBasic;
	}

	public bool isShowing() {
		return curNotifier != null && curNotifier.isShowing;
	}

	public void showNotification(Notifier notifier) {
		if (curNotifier != null) {
			curNotifier.hide ();
		}
		notifier.show ();
		curNotifier = notifier;
	}

	public void hideNotification(Notifier notifier) {
		if (notifier != null) {
			notifier.hide ();
		}
	}

	public void hideNotifications() {
		if (curNotifier != null) {
			curNotifier.hide ();
		}
	}
}
