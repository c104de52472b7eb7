using System;
using UnityEngine;
using UnityEngine.UI;

public class TextMapper : MonoBehaviour 
{
	public String fieldID;

	private Text textComponent;

	// Use this for initialization
	void Start () 
	{
		textComponent = GetComponent<Text>();
		// This needs DataManager.instance and its language provider to be loaded before Start
		// runs.
		updateText(DataManager.instance.languageProvider.mapText(fieldID));
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public void updateText(String value)
	{
		// A missing or empty value leaves the text set in the editor.
		if (value != null && value != string.Empty) {
			textComponent.text = value;
		}
	}
}
