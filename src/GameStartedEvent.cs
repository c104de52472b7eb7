/*
 * A signal with no payload that a game has started.
 */
using UnityEngine;

public class GameStartedEvent : GameEvent
{
	public GameStartedEvent()
	{
	}

	public override void clear()
	{

	}
}
