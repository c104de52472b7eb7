/*
 * Fires only after two conditions each report through notifyConditional, using bits 0 and 1.
 */
using UnityEngine;

public class PostGameEvent : GameEvent
{
	public PostGameEvent()
	{
		setTriggerCount(2);
	}

	public override void clear()
	{

	}
}
