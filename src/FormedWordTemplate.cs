/*
 * One formed-word panel; wordMeaning writes the word, its type and its meaning into the three Text
 * fields, in that order.
 */
using UnityEngine;
using UnityEngine.UI;

public class FormedWordTemplate : MonoBehaviour {
	public Text wordText;
	public Text wordTypeText;
	public Text wordMeaningText;

	// Use this for initialization
	void Start () {
	}

	void Update () {
	}

	public void wordMeaning (string wordText, string wordTypeText, string wordMeaningText) {
		this.wordText.text = wordText;
		this.wordTypeText.text = wordTypeText;
		this.wordMeaningText.text = wordMeaningText;
	}

}
