/*
 * Hides this object's Text at start and shows it after appearDelay seconds; without a Text nothing
 * happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextAppear : MonoBehaviour {

    public float appearDelay = 3f;

	private Text text;

	// Use this for initialization
	void Start () {
		text = GetComponent<Text> ();

        if (text != null) {
            text.enabled = false;
            Invoke("appear", appearDelay);
        }
	}

	private void appear() {
		if (text != null) {
			text.enabled = true;
		}
	}
}
