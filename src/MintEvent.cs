/*
 * An event with no payload; clear has nothing to reset.
 */
using UnityEngine;

public class MintEvent : GameEvent
{
	public MintEvent()
	{
	}

	public override void clear()
	{

	}
}
