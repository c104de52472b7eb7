/*
 * Serializable data for one tutorial step: the action expected, the letter to place, origin and
 * destination cells (x column, y row), and the texts, response kind and UI object to reveal.
 */
using UnityEngine;

[System.Serializable]
public class AssistedStep {
	public enum ExpectedAction{INITIAL, TILE_MOVE, MINT}
	public enum Response{NONE, PROMPT, ACKNOWLEDGE, COMPLETE, TRANSITION, GOAL}
	public enum ShowObject{NONE, SCORE, PROGRESS, PREVIEW, REMAINING, ALL}

	public ExpectedAction expectedAction;
	/// <summary>
	/// Used only by INITIAL and TILE_MOVE steps when the session builds the letter sequence.
	/// </summary>
	public string letter;
	public Vector2 origin;
	public Vector2 destination;
	public Response response;
	public string responseText;
	public ShowObject showObject;
	public string headerText;
	public string mintText;
	public float headerDelay;
}
