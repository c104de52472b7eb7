/*
 * Base for tile input handlers sharing a BoardCore; subclasses report their busy state and
 * selected tiles and supply their paired BoardOperation.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TileAction {
  protected BoardCore core;

  public TileAction(BoardCore core) {
    this.core = core;
  }

  public abstract void activate(bool on);
  public abstract void reset();
  public abstract bool isBusy();
  public abstract List<TileControl> getSelectedTiles();
  public abstract BoardOperation getBoardOperation();
  public abstract void boardOperationComplete();
}
