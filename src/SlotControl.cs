/*
 * Holds a board slot's grid position and multiplier state, and shows the matching icon only when
 * all three icon transitions are assigned.
 */
using UnityEngine;

public class SlotControl : MonoBehaviour {

  public int row;
  public int col;
  public MultiplierType multType = MultiplierType.NONE;
  public int multValue;
  public Transition letter2x;
  public Transition letter3x;
  public Transition wordX;

  public enum MultiplierType {
    NONE, LETTER, WORD
  }

  void Start () {
  }

  public void setPosition(int row, int col) {
    this.row = row;
    this.col = col;
  }

  public void initialize(Transform parent, int row, int col) {    
    setPosition(row, col);
    transform.parent = parent;
    name = "slot[" + row + "," + col + "]";
    resetMultiplier();
  }

  public void resetMultiplier() {
    multType = MultiplierType.NONE;
    // Cleared slots keep a neutral value of 1.
    multValue = 1;
    handleIcons();
  }

  public void setMultiplier(MultiplierType type, int times) {
    multType = type;
    multValue = times;
    // The fields change at once but the icon updates two seconds later; a reset within that delay
    // does not cancel the pending call, which then reads the reset state and shows no icon.
    Invoke("handleIcons", 2.0f);
  }

  void handleIcons() {
    if ((letter2x != null) && (letter3x != null) && (wordX != null)) {
      letter2x.exit();
      letter3x.exit();
      wordX.exit();
      if (multType == MultiplierType.LETTER) {
        if (multValue == 2) {
          letter2x.enter();
        } else if (multValue == 3) {
          letter3x.enter();
        }
      } else if (multType == MultiplierType.WORD) {
        wordX.enter();
      }
    }
  }
}
