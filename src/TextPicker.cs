/*
 * Fills an empty Text at start with a random entry from texts; a label that already has text keeps
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextPicker : MonoBehaviour {

    public string[] texts;
    private Text text;

	// Use this for initialization
	void Start () {
        text = GetComponent<Text>();

        var r = UnityEngine.Random.Range(0, texts.Length);
        if (text.text.Length == 0) text.text = texts[r];
	}
}
