/*
 * Carries total and remaining progress. Elapsed is total minus remain, so 60 and 20 give 40.
 */
using UnityEngine;

public class ProgressUpdateEvent : GameEvent
{
	private int total;
	private int remain;

	public ProgressUpdateEvent()
	{
	}

	public ProgressUpdateEvent setProgress(int total, int remain)
	{
		this.total = total;
		this.remain = remain;
		return this;
	}

	public int getRemain()
	{
		return remain;
	}

	public int getElapsed()
	{
		return total - remain;
	}

	public override void clear()
	{
		total = 0;
		remain = 0;
	}
}
