/*
 * Produces the board's response to a tile action: it adds a new tile from the letter source at a
 * random slot, highlights word matches around the last released tile, and publishes the next
 * preview letters.
 */
using System.Collections.Generic;
using UnityEngine;

public class NormalBoardOperation : BoardOperation {
  TileAction tileAction;
  LetterSource letterSource;
  BoardBuilder builder;

  public NormalBoardOperation(BoardCore core, TileAction tileAction) : base(core) {
    this.letterSource = core.getLetterSource();
    this.builder = core.getBuilder();
    this.tileAction = tileAction;
  }

  public void setTileAction(TileAction tileAction) {
    this.tileAction = tileAction;
  }

  public override TileAction onExecute(GameEvent optEvent) {
    TileControl currTile = null;
    List<TileControl> selectedTiles = tileAction.getSelectedTiles();
    if (selectedTiles.Count > 0) {
      currTile = selectedTiles[0];
    } 

    TileControl tile = builder.makeTile(letterSource.getNextLetter());
    core.placeTileRandom(tile, 0.6f);
    core.highlightWordMatches(currTile);
    core.getDispatcher().getEvent<TilePreviewEvent>().setLetters(core.getLetterSource().getPreviewLetters()).notify();
    currTile = null;

    // Returns its tile action rather than null, unlike the other operations shown.
    return tileAction;
  }
}
