/*
 * An abstract MonoBehaviour whose subclasses define what happens on enter and exit.
 */
using UnityEngine;

public abstract class Transition : MonoBehaviour {
	
	public abstract void enter();
	public abstract void exit();

}
