/*
 * Turns board input into tile pick-and-move gestures through a two-state machine. A START on a
 * slot holding an unlocked tile picks it, a MOVE or END arms the PICKED state, and the next END
 * tries to move the tile to the released slot. Steps are announced through dispatcher events, and
 * the tile last released is what the board operation reads back through getSelectedTiles.
 */
using System.Collections.Generic;
using UnityEngine;

public class NormalTileAction : TileAction, BoardInput.InputListener {
  BoardOperation boardOperation;
  PickState pickState = PickState.IDLE;
  bool isActive = false;
  bool isMoving = false;
  TileControl selectedTile;
  TileControl lastSelectedTile;
  Dispatcher dispatcher;
  /// <summary>
  /// Set after a successful move when autolock is on, and blocks input until boardOperationComplete
  /// clears it.
  /// </summary>
  bool locked = false;
  protected bool autolock = false;

  public NormalTileAction(BoardCore core) : base (core) {
    boardOperation = getNormalBoardOperation();
    dispatcher = core.getDispatcher();
  }

  public override void activate(bool on) {
    // Only a change of state registers the input listener, but reset runs on every call, including
    // repeated ones.
    if (isActive != on) {
      Debug.Log("NormalTileAction activate: " + on);
      isActive = on;
      if (on) {
        core.getInput().setInputListener(this);
      }
    }
    reset();
  }

  public override bool isBusy() {
    return isMoving;
  }

  public override BoardOperation getBoardOperation() {
    return boardOperation;
  }

  public override void boardOperationComplete() {
    isMoving = false;
    locked = false;
  }

  public override List<TileControl> getSelectedTiles() {
    // Always a one-element list, which holds null before any release or after reset drops a pick.
    return new List<TileControl> { lastSelectedTile };
  }

  public bool onSlotSelection(SlotControl slot, BoardInput.SelectionType type) {
    if (isActive && !locked) {
      switch(pickState) {
        case PickState.IDLE:
          handleIdleSelection(slot, type);
          break; 
        case PickState.PICKED:
          handlePickedSelection(slot, type);
          break;
      }
    }
    // Reports whether the input was accepted, so an inactive or locked action returns false.
    return (isActive && !locked);
  }

  protected virtual BoardOperation getNormalBoardOperation() {
    return new NormalBoardOperation(core, this);
  }

  void handleIdleSelection(SlotControl slot, BoardInput.SelectionType type) {
    Debug.Log("handleIdleSelection : " + slot);
    switch (type) {
      case BoardInput.SelectionType.START :
        // A START on an empty slot or on a locked tile clears the selection, so the following END
        // leaves the state IDLE.
        selectedTile = core.getAttachedTile(slot);
        if (selectedTile != null && !(selectedTile.isLocked)) {
          selectedTile.pick();
          isMoving = false;
          dispatcher.getEvent<TileActionEvent>().setTile(selectedTile).setAction(TileActionEvent.Action.PICK).notify();
        } else {
          selectedTile = null;
        }
        break;
      case BoardInput.SelectionType.END : 
        if (selectedTile != null) {
          pickState = PickState.PICKED;
        }
        break;
      case BoardInput.SelectionType.MOVE :
        if (selectedTile != null) {
          pickState = PickState.PICKED;
          dispatcher.getEvent<SelectionChangeEvent>().setSlot(slot).notify();
        }
        break;
    }
  }

  void handlePickedSelection(SlotControl slot, BoardInput.SelectionType type) {
    Debug.Log("handlePickedSelection : " + slot + "," + selectedTile);
    if (selectedTile != null) {
      switch (type) {
        case BoardInput.SelectionType.START :
          dispatcher.getEvent<SelectionChangeEvent>().setSlot(slot).notify();
          break;
        case BoardInput.SelectionType.MOVE :
          dispatcher.getEvent<SelectionChangeEvent>().setSlot(slot).notify();
          break;
        case BoardInput.SelectionType.END : 
          dispatcher.getEvent<SelectionChangeEvent>().setSlot(null).notify();
          // On success the tile stays moving until boardOperationComplete, and MOVE is announced
          // before COMPLETE with a PROGRESS result.
          if (core.moveTile(selectedTile, slot)) {
            isMoving = true;
            if (autolock) {
              locked = true;
            }
            dispatcher.getEvent<TileActionEvent>().setAction(TileActionEvent.Action.MOVE).notify();
            dispatcher.getEvent<TileActionEvent>().setTile(selectedTile).setAction(TileActionEvent.Action.COMPLETE).setResult(TileActionEvent.Result.PROGRESS).notify();
          } else {
            // A rejected move drops the tile back.
            selectedTile.drop();
            dispatcher.getEvent<TileActionEvent>().setAction(TileActionEvent.Action.DROP).notify();
          }
          // Recorded for getSelectedTiles whether the move succeeded or not.
          lastSelectedTile = selectedTile;
          pickState = PickState.IDLE;
          selectedTile = null;
          break;
        case BoardInput.SelectionType.OUTSIDE:
          dispatcher.getEvent<SelectionChangeEvent>().setSlot(null).notify();
          break;
      }
    }
  }

  public override void reset() {
    Debug.Log("NormalTileAction reset: " + selectedTile);
    if (selectedTile != null) {
      // A pick that has not moved is dropped and forgotten, while a moving tile keeps
      // lastSelectedTile for the board operation.
      if (!(isMoving)) {
        lastSelectedTile = null;
        selectedTile.drop();
        dispatcher.getEvent<TileActionEvent>().setAction(TileActionEvent.Action.DROP).notify();
      }
      selectedTile = null;
    }
    isMoving = false;
    pickState = PickState.IDLE;
  }

  enum PickState {
    IDLE, PICKED
  }
}
