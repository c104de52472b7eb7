/*
 * Base for reusable event objects. Handlers sit in five ordered slots, and notify calls them in
 * slot order and then resets the event. The reset clears the subclass payload and re-arms the
 * trigger bits. notifyConditional fires only after every trigger bit has been cleared.
 */
using System;
using UnityEngine;

public abstract class GameEvent
{
	public const int MAX_SLOTS = 5;

	private EventHandler[] listeners = new EventHandler[MAX_SLOTS];

	private int triggerMask;
	private int triggerBits;

	private float nextDelay;

	private bool reserved;

	protected GameEvent()
	{
	}

	public void register(int slot, EventHandler handler)
	{
		// Several handlers can share a slot; combined delegates run in registration order.
		listeners[slot] += handler;
	}

	public void register(EventHandler handler)
	{
		register(0, handler);
	}

	public void notify()
	{ 
		for (int i = 0; i < MAX_SLOTS; ++i) {
			if (listeners[i] != null) {
				listeners[i].Invoke(this);
			}
		}

		reset();
	}

	public void notifyConditional(int bitPosition)
	{
		// Only the low five bits of bitPosition are used, so 33 clears bit 1. With no trigger
		// count set, triggerBits is already 0 and every call fires at once.
		triggerBits &= ~(1 << (bitPosition & 0x1F));
		if (triggerBits == 0) {
			notify();
		}
	}

	private void reset()
	{
		clear();
		
		triggerBits = triggerMask;

		reserved = false;

		nextDelay = 0.0f;
	}

	public abstract void clear();

	protected void setTriggerCount(int count)
	{
		for (int index = 0; index < count; ++index) {
			triggerMask = (triggerMask << 1) | 1;
		}
		triggerBits = triggerMask;
	}

	public void reserve()
	{	
		reserved = true;
	}
	
	public bool isReserved()
	{
		return reserved;
	}

	public void setNextDelay(float delay)
	{
		nextDelay = delay;
	}
	
	public float getNextDelay()
	{
		return nextDelay;
	}

	public delegate void EventHandler(GameEvent evt);
}
