/*
 * A notification view whose setters return itself so they can be chained before show. show runs
 * the enter transition and, when the time-out is positive, schedules an automatic hide. A tap runs
 * the listener, if one is set, then hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notifier : MonoBehaviour {

	public 	Text	 		notificationText;
	public 	delegate 		void Listener();
	private Listener		onTapListener;
	public	Transition 		transition;
	public 	bool 			isShowing;
	private float 			timeOut;

	void Start () {
		
	}

	public Notifier setListener(Listener listener) {
		onTapListener = listener;
		return this;
	}

	public Notifier setText(string text) {
		notificationText.text = text;
		return this;
	}

	public Notifier setTimeOut(float timeOut) {
		this.timeOut = timeOut;
		return this;
	}

	public void show() {
		transition.enter ();
		isShowing = true;
		// Cancels a pending auto-hide from an earlier show so it cannot close this showing early.
		CancelInvoke ();
		if (timeOut > 0) {
			Invoke ("hide",timeOut);
		}
	}

	public void hide() {
		isShowing = false;
		transition.exit ();
	}

	public void onButtonClick () {
		if (onTapListener != null) {
			onTapListener.Invoke ();
		}
		hide ();
	}
}
