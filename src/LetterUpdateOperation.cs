/// <summary>
/// Applies a LetterUpdateEvent by changing its tile's letter and rehighlighting the word matches
/// around that tile; the event passed in must be a LetterUpdateEvent.
/// </summary>
public class LetterUpdateOperation : BoardOperation {
  TileAction tileAction;

  public LetterUpdateOperation(BoardCore core) : base(core) {
  }

  public override TileAction onExecute(GameEvent optEvent) {
    LetterUpdateEvent evt = optEvent as LetterUpdateEvent;
    TileControl updatedTile = evt.getUpdateTile();
    updatedTile.updateLetter(evt.getNewLetter());
    core.highlightWordMatches(updatedTile);

    return null;
  }
}
