/*
 * Polls input every frame and turns pointer activity over 2D colliders into slot selection events
 * for one listener. Escape goes to the key listener, and taps on "Preview" colliders go to the aux
 * listener. A drag starts on a press over a "Slot" collider only when the listener accepts the
 * START. It then sends MOVE on entering a different slot, OUTSIDE while off the slots, and END
 * with the last slot on release. Pausing the app clears the drag, so no END is sent after
 * resuming.
 */
using UnityEngine;

public class BoardInput : MonoBehaviour {

    public enum SelectionType {
        START,
        MOVE,
        END,
        OUTSIDE
    }

    public interface InputListener {
        bool onSlotSelection(SlotControl slot, SelectionType type);
    }

    public interface KeyListener {
        void onBackPressed();
    }

    public interface AuxInputListener {
        void onPreviewTileTapped(GameObject previewTile);
    }

    const string TAG_SLOT = "Slot";
    const string TAG_PREVIEW = "Preview";

    private InputListener inputListener;
    private KeyListener keyListener;
    private AuxInputListener auxListener;

    private SlotControl startSlot, lastSlot;

    public void setKeyListener(KeyListener listener) {
        keyListener = listener;
    }

    public void setInputListener(InputListener listener) {
        inputListener = listener;
    }

    public void setAuxInputListener(AuxInputListener listener) {
        auxListener = listener;
    }

	// Use this for initialization
	void Start () {
	}

    void OnApplicationPause(bool paused) {
        if (paused) {
            // Clears the drag state so a release after resuming is not reported as END.
            startSlot = lastSlot = null;
        }
    }
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.Escape)) {
            print("ESC");
            if (keyListener != null) {
                keyListener.onBackPressed();
            }
        }

        if (inputListener != null) {
            handleInput();
        }
	}

    void handleInput() {
        if (Input.GetButton("Fire1")) {
            bool overUI = false;
            // Only the first touch is checked against UI; mouse clicks are not tested for UI here.
            if (Input.touchCount > 0) {
                Touch touch = Input.GetTouch(0);
                overUI = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId);
            }

            // A zero-direction raycast tests only the collider under the pointer's world point.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit && hit.collider.tag.Equals(TAG_SLOT)) {
                if (!overUI && Input.GetButtonDown("Fire1")) {
                    SlotControl slot = hit.collider.GetComponent<SlotControl>();

                    // The listener's return value decides whether a drag begins; if it returns
                    // false, later MOVE and END events are not sent.
                    if (inputListener.onSlotSelection(slot, SelectionType.START)) {
                        startSlot = lastSlot = slot;
                    }
                    print("Slot Tap: " + slot);
                }
                else if (startSlot != null && startSlot != null){
                    // Send new element when entering a new tile
                    // also omit our first tile, handled above by 'start'
                    SlotControl slot = hit.collider.GetComponent<SlotControl>();

                    if (lastSlot != slot) {
                        inputListener.onSlotSelection(slot, SelectionType.MOVE);
                        print("Slot Move: " + slot);
                        lastSlot = slot;
                    }
                }

            }
            else {
                if (startSlot != null) {
                    inputListener.onSlotSelection(null, SelectionType.OUTSIDE);
                    // Clearing lastSlot makes re-entering even the starting slot send a MOVE.
                    // OUTSIDE is sent on every frame the held pointer stays off the slots.
                    lastSlot = null;
                }
                // Not on a slot, check if aux input is given
                if (hit && hit.collider.tag.Equals(TAG_PREVIEW) && auxListener != null) {
                    if (Input.GetButtonDown("Fire1")) {
                        auxListener.onPreviewTileTapped(hit.collider.gameObject);
                    }
                }
            }
        }

        else if (Input.GetButtonUp("Fire1")) {
            if (startSlot != null) {
                // lastSlot is null here if the pointer was released outside the slots.
                inputListener.onSlotSelection(lastSlot, SelectionType.END);
                print("Slot Leave: " + lastSlot);
                startSlot = lastSlot = null;
            }
        }
    }
}
