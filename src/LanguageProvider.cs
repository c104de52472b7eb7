using System;
using System.Collections.Generic;
using UnityEngine;

public class LanguageProvider : MonoBehaviour
{
	public TextAsset csvFile;

	public Dictionary<string, string> langWordList = new Dictionary<string, string>();

	/// <summary>
	/// Reads lines of key,value. Lines starting with # are skipped, and any column after the second
	/// is ignored.
	/// </summary>
	public void load () 
	{
		String[] lines = csvFile.text.Split('\n');
		for (int index = 0; index < lines.Length; ++index) {
			String line = lines[index];
			if (line != null && !line.StartsWith("#")) {
				// A value that contains a comma is cut off at that comma.
				String[] items = line.Trim().Split(',');
				if (items != null && 2 <= items.Length) {
					// The check and the add both use the trimmed key, so a duplicate with different
					// spacing is reported as a redefinition.
					String key = items[0].Trim();
					if (langWordList.ContainsKey(key)) {
						throw new Exception("Redefinition of " + key + " (" + langWordList[key] + ") at line " + (index + 1));
					}
					langWordList.Add(key, items[1].Trim());
				}
			}
		}
	}

	/// <summary>
	/// Returns null for an unknown key.
	/// </summary>
	public String mapText(String fieldID)
	{
		String value = null;
		if (langWordList.ContainsKey(fieldID)) {
			value = langWordList[fieldID];
		}
		return value;
	}

	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
