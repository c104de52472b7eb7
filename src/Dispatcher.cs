/*
 * Keeps one shared instance of each event type, keyed by its runtime type, and routes registration
 * and notification calls to it. Callers fetch an instance with getEvent, fill it through its
 * chained setters, then call notify or notifyConditional. Because the same object is reused, its
 * data holds only until notify runs its reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Dispatcher 
{
	/// <summary>
	/// One instance per type; Dictionary.Add throws if a type is added twice.
	/// </summary>
	private Dictionary<Type, GameEvent> eventMap = new Dictionary<Type, GameEvent>();

	public Dispatcher()
	{
		addEvents();
	}

	private void addEvents()
	{
		eventMap.Add(typeof(TileSpawnEvent), new TileSpawnEvent());
		eventMap.Add(typeof(TileActionEvent), new TileActionEvent());
		eventMap.Add(typeof(TilePreviewEvent), new TilePreviewEvent());
		eventMap.Add(typeof(SelectionChangeEvent), new SelectionChangeEvent());
		eventMap.Add(typeof(WordsFormedEvent), new WordsFormedEvent());
		eventMap.Add(typeof(MintEvent), new MintEvent());
		eventMap.Add(typeof(SessionEvent), new SessionEvent());
		eventMap.Add(typeof(ProgressUpdateEvent), new ProgressUpdateEvent());
		eventMap.Add(typeof(ScoreUpdateEvent), new ScoreUpdateEvent());
		eventMap.Add(typeof(GameStartedEvent), new GameStartedEvent());
		eventMap.Add(typeof(GameOverEvent), new GameOverEvent());
		eventMap.Add(typeof(PostGameEvent), new PostGameEvent());
		eventMap.Add(typeof(GameExitEvent), new GameExitEvent());
		eventMap.Add(typeof(UIEvent), new UIEvent());
		eventMap.Add(typeof(UIMessageEvent), new UIMessageEvent());
		eventMap.Add(typeof(LetterUpdateEvent), new LetterUpdateEvent());
		eventMap.Add(typeof(ShowObjectEvent), new ShowObjectEvent());
	}

	public T getEvent<T>() where T: GameEvent
	{
		// Returns null for a type not added in addEvents, so register and notify below would throw
		// a NullReferenceException for it.
		if (eventMap.ContainsKey(typeof(T))) {
			return eventMap[typeof(T)] as T;
		}
		return null;
	}

	public void register<T>(int slot, GameEvent.EventHandler handler) where T: GameEvent
	{
		getEvent<T>().register(slot, handler);
	}

	public void register<T>(GameEvent.EventHandler handler) where T: GameEvent
	{
		getEvent<T>().register(handler);
	}

	public void notify<T>() where T: GameEvent
	{
		getEvent<T>().notify();
	}

	/// <summary>
	/// bitPosition marks one of the event's trigger conditions as met; the event fires once all of
	/// them are cleared.
	/// </summary>
	public void notifyConditional<T>(int bitPosition) where T: GameEvent
	{
		getEvent<T>().notifyConditional(bitPosition);
	}
}
