/*
 * Describes a user interface interaction: the gesture, the animated response and an identifier,
 * set through chained setters and reset after notification.
 */
using System;
using UnityEngine;

public class UIEvent : GameEvent
{
	public enum Action
	{
		NONE,
		TAP,
		SWIPE
	}
	
	public enum Response
	{
		NONE,
		SLIDE_IN,
		POP_IN
	}
	
	private Action action = Action.NONE;
	private Response response = Response.NONE;
	private string identifier;
	
	public UIEvent()
	{
	}
	
	public UIEvent setAction(Action action)
	{
		this.action = action;
		return this;
	}

	public UIEvent setResponse(Response response)
	{
		this.response = response;
		return this;
	}
	
	public UIEvent setIdentifier(string identifier)
	{
		this.identifier = identifier;
		return this;
	}
	
	public Action getAction()
	{
		return action;
	}
	
	public Response getResponse()
	{
		return response;
	}
	
	public string getIdentifier()
	{
		return identifier;
	}

	public override void clear()
	{
		action = Action.NONE;
		response = Response.NONE;
		// After a clear the identifier is empty, whereas a fresh instance starts with null, so
		// listeners should handle both.
		identifier = string.Empty;
	}
}
