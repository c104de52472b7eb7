/*
 * Announces which slot is now selected; clear resets the selection to null after each
 * notification.
 */
using UnityEngine;

public class SelectionChangeEvent : GameEvent
{
	private SlotControl selectedSlot;

	public SelectionChangeEvent()
	{
	}

	public SelectionChangeEvent setSlot(SlotControl slot)
	{
		selectedSlot = slot;
		return this;
	}

	public SlotControl getSelectedSlot()
	{
		return selectedSlot;
	}

	public override void clear()
	{
		selectedSlot = null;
	}
}
