/*
 * Announces the letter for a new tile; the letter is not cleared between notifications.
 */
using UnityEngine;

public class TileSpawnEvent : GameEvent
{
	private string letter;

	public TileSpawnEvent()
	{
	}

	public TileSpawnEvent setLetter(string letter)
	{
		this.letter = letter;
		return this;
	}

	public string getLetter()
	{
		return letter;
	}

	public override void clear()
	{
	}
}
