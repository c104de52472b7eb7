/*
 * Shows a letter-picking panel for one tile and pauses the game session while it is open. Escape
 * or dismiss hides it and resumes play. A letter button hides it, resumes play, then fires a
 * LetterUpdateEvent carrying the stored tile and the chosen letter.
 */
using UnityEngine;
using UnityEngine.UI;

public class LetterChooser : MonoBehaviour
{
	public	BoardCore		core;
	private TileControl 	pickedTile;
	public 	Text	 		messageText;
	private PanelAnimator	panelAnim;

	// Use this for initialization
	void Start () {
		panelAnim = GetComponent<PanelAnimator>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			print ("Letterchooser ESC");
			dismiss();
		}
	}

	public void chooseLetter(string message,TileControl tile) {
		pickedTile = tile;
		messageText.text = message;
		// Fetched here as well in case chooseLetter runs before Start has set it.
		if (panelAnim == null) {
			panelAnim = GetComponent<PanelAnimator>();
		}
		core.getSession().pause ();
		panelAnim.show (null);
	}

	public void dismiss() {
		panelAnim.hide (delegate {
			core.getSession().resume();
		});
	}

	public void onButtonClick(string letter) {
		panelAnim.hide (delegate {
			core.getSession().resume();
			core.getDispatcher().getEvent<LetterUpdateEvent>().setUpdatedTile(pickedTile).setNewLetter(letter).notify();
		});
	}
}
