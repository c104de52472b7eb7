/*
 * Passes a list of letters to preview; the list is held by reference and dropped after
 * notification.
 */
using System.Collections.Generic;
using UnityEngine;

public class TilePreviewEvent : GameEvent
{
	private List<LetterInfo> letters;

	public TilePreviewEvent()
	{
	}

	public TilePreviewEvent setLetters(List<LetterInfo> letters)
	{
		this.letters = letters;
		return this;
	}

	public List<LetterInfo> getLetters()
	{
		return letters;
	}

	public override void clear()
	{
		letters = null;
	}
}
