/*
 * Reports that a tile's letter changed, carrying the tile and its new letter.
 */
using System;
using UnityEngine;

public class LetterUpdateEvent : GameEvent
{
	private TileControl tile;
	private String newLetter;

	public LetterUpdateEvent()
	{
	}

	public LetterUpdateEvent setUpdatedTile(TileControl tile)
	{
		this.tile = tile;
		return this;
	}

	public LetterUpdateEvent setNewLetter(String letter)
	{
		newLetter = letter;
		return this;
	}

	public TileControl getUpdateTile()
	{
		return tile;
	}

	public String getNewLetter()
	{
		return newLetter;
	}

	public override void clear()
	{
		// Only the tile reference is cleared; newLetter keeps its last value until set again.
		tile = null;
	}
}
