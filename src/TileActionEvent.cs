/*
 * Describes what happened to a tile (picked, dropped, moved or completed) and the outcome, set
 * through chained setters.
 */
using System;
using UnityEngine;

public class TileActionEvent : GameEvent
{
	public enum Action
	{
		PICK,
		DROP,
		MOVE,
		COMPLETE
	}

	public enum Result
	{
		PROGRESS,
		UPDATE_ONLY,
		NO_RESPONSE
	}

	private TileControl tile;
	private Action action;
	private Result result;

	public TileActionEvent()
	{
	}

	public TileActionEvent setTile(TileControl tile)
	{
		this.tile = tile;
		return this;
	}

	public TileActionEvent setAction(Action action)
	{
		this.action = action;
		return this;
	}

	public TileActionEvent setResult(Result result)
	{
		this.result = result;
		return this;
	}

	public TileControl getTile()
	{
		return tile;
	}

	public Action getAction()
	{
		return action;
	}
	
	public Result getResult()
	{
		return result;
	}

	/// <summary>
	/// Nothing is cleared, so the tile, action and result from the last notification remain until
	/// overwritten.
	/// </summary>
	public override void clear()
	{
	}
}
