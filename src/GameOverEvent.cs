/*
 * Describes why a game ended and how many moves and how much time it took, filled through chained
 * setters.
 */
using UnityEngine;

public class GameOverEvent : GameEvent
{
	public enum GameOverReason
	{
		NO_MOVES_LEFT,
		TIME_UP,
		BOARD_FILLED
	}

	private GameOverReason reason;
	private int movesMade;
	private int timeTaken;

	public GameOverEvent()
	{
	}

	public GameOverEvent setReason(GameOverReason reason)
	{
		this.reason = reason;
		return this;
	}

	public GameOverEvent setMovesMade(int moves)
	{
		movesMade = moves;
		return this;
	}

	public GameOverEvent setTimeTaken(int time)
	{
		timeTaken = time;
		return this;
	}
	
	public GameOverReason getReason()
	{
		return reason;
	}
	
	public int getMovesMade()
	{
		return movesMade;
	}

	public int getTimeTaken()
	{
		return timeTaken;
	}
	
	public override void clear()
	{
		// reason is not reset, so it keeps its last value until setReason is called again.
		movesMade = 0;
		timeTaken = 0;
	}
}
