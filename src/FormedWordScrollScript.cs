/*
 * Pages the formed-word strip. A swipe moves the 1-based focus within the panel count, shifts the
 * strip by scrollLength through PanelMover, then sets the arrow buttons for the new focus.
 */
using UnityEngine;
using UnityEngine.UI;

public class FormedWordScrollScript : MonoBehaviour {	
	public int currentFocusFormedWord;
	public CreateFormedWordsPanels createFormedWordsPanels;
	public float scrollLength;
	public PanelMover panelMover;

	// Use this for initialization
	void Start () {
	}

	public void panelSetter (SwipeHandler.Direction dir) {	// L   R
		bool canScroll = false;
		// LEFT advances toward later panels and RIGHT goes back. At either end the focus is
		// unchanged and nothing moves: with 3 panels and focus 3, a LEFT swipe is ignored.
		if (dir == SwipeHandler.Direction.LEFT && currentFocusFormedWord < createFormedWordsPanels.formedWordObjects.Count) {
			currentFocusFormedWord++;
			canScroll = true;
		} else if
			(dir == SwipeHandler.Direction.RIGHT && currentFocusFormedWord > 1) {
			currentFocusFormedWord--;
			canScroll = true;
		} else {
			canScroll = false;
		}
		if (canScroll) {
			panelComponentModifier(panelMover,dir);
		}
		navigationButtonEnabler();
	}

	void panelComponentModifier (PanelMover panelMover, SwipeHandler.Direction dir) {   // L   R
		if (dir == SwipeHandler.Direction.LEFT && scrollLength > 0) {
			// The sign is stored back into the field, negative for LEFT and positive for RIGHT,
			// whatever sign it held before.
			scrollLength = -1 * scrollLength;
		}
		if (dir == SwipeHandler.Direction.RIGHT && scrollLength < 0) {
			scrollLength = -1 * scrollLength;
		}
		panelMover.move(dir, scrollLength);
	}

	public void navigationButtonEnabler () {
        // At focus 1 only the left button shows, at the last focus only the right button shows,
        // and in between both show. With fewer than two panels the buttons are left as they are.
        if (createFormedWordsPanels.formedWordObjects.Count > 1) {
            if (createFormedWordsPanels.scroll.currentFocusFormedWord > 1 && createFormedWordsPanels.scroll.currentFocusFormedWord < createFormedWordsPanels.formedWordObjects.Count) {
                createFormedWordsPanels.rightButton.SetActive(true);
                createFormedWordsPanels.leftButton.SetActive(true);
            } else {
                if (createFormedWordsPanels.scroll.currentFocusFormedWord == 1) {
                    createFormedWordsPanels.rightButton.SetActive(false);
                    createFormedWordsPanels.leftButton.SetActive(true);
                }

                if (createFormedWordsPanels.scroll.currentFocusFormedWord == createFormedWordsPanels.formedWordObjects.Count) {
                    createFormedWordsPanels.rightButton.SetActive(true);
                    createFormedWordsPanels.leftButton.SetActive(false);
                }
            }
        }
	}
}
