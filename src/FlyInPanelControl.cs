/*
 * Passes an animation's fly-out-finished event on to the assigned DialogControl, which then runs
 * its stored listener.
 */
using UnityEngine;

public class FlyInPanelControl : MonoBehaviour {

    public DialogControl dialogControl;

    // Use this for initialization
	void Start () {
	
	}

    public void onFlyOutCompleted()
    {
        if (dialogControl != null)
        {
            dialogControl.onFlyOutComplete();
        }
    }
}
