/*
 * Lists interface elements to reveal. Entries accumulate with each add, and the list is emptied
 * after notification.
 */
using System.Collections.Generic;

public class ShowObjectEvent : GameEvent
{
	public enum ObjectToShow
	{
		PREVIEW,
		SCORE,
		PROGRESS,
		WORDSMINTED_BUTTON,
		SETTINGS_BUTTON,
		SCREENSHOT_BUTTON
	}

	List<ObjectToShow> objects = new List<ObjectToShow>();

	public ShowObjectEvent()
	{
	}

	public ShowObjectEvent addObjectToShow(ObjectToShow obj)
	{
		objects.Add(obj);
		return this;
	}

	public List<ObjectToShow> getObjectsToShow()
	{
		// Returns the held list itself, so it is emptied by the reset after notify.
		return objects;
	}

	public override void clear()
	{
		objects.Clear();
	}
}
