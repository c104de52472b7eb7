/*
 * Reports a change of BoardSession game state; after notification the state falls back to PLAYING.
 */
using UnityEngine;

public class SessionEvent : GameEvent
{
	private BoardSession.GameState state;

	public SessionEvent()
	{
	}

	public SessionEvent setState(BoardSession.GameState state)
	{
		this.state = state;
		return this;
	}

	public BoardSession.GameState getState()
	{
		return state;
	}

	public override void clear()
	{
		state = BoardSession.GameState.PLAYING;
	}
}
