/*
 * Carries the outcome of leaving a game: whether it was completed, plus the progress totals.
 * Values are set through chained setters and zeroed by clear after notification.
 */
using UnityEngine;

public class GameExitEvent : GameEvent
{
	private bool gameCompleted;
	private int total;
	private int remain;
	
	public GameExitEvent()
	{
	}

	public GameExitEvent setGameCompleted(bool completed)
	{
		gameCompleted = completed;
		return this;
	}

	public GameExitEvent setProgress(int total, int remain)
	{
		this.total = total;
		this.remain = remain;
		return this;
	}

	public GameExitEvent setTotal(int total)
	{
		this.total = total;
		return this;
	}

	public GameExitEvent setRemain(int remain)
	{
		this.remain = remain;
		return this;
	}
	
	public bool isGameCompleted()
	{
		return gameCompleted;
	}
	
	public int getRemain()
	{
		return remain;
	}

	public int getElapsed()
	{
		// For example, total 120 with remain 45 gives 75 elapsed.
		return total - remain;
	}
	
	public override void clear()
	{
		gameCompleted = false;
		this.total = 0;
		this.remain = 0;
	}
}
