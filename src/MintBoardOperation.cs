/*
 * Scores the matches for the session's formed words and removes the matched tiles. When nothing
 * was removed it runs the supplied empty-board operation, and in either case it then recomputes
 * highlights with no selected tile.
 */
using UnityEngine;

public class MintBoardOperation : BoardOperation {
  WordTracker tracker;
  WordMatcher matcher;
  BoardOperation emptyBoardOperation;

  public MintBoardOperation(BoardCore core, BoardOperation emptyBoardOperation) : base(core) {
    this.tracker = core.getTracker();
    this.matcher = core.getMatcher();
	this.emptyBoardOperation = emptyBoardOperation;
  }

  public override TileAction onExecute(GameEvent optEvent) {
    matcher.fillMatches(core.getSession().getUniqueWordsFormed());
    tracker.scoreMatches(matcher);
    int numRemoved = core.removeWordMatches();
    if (numRemoved == 0) {
      emptyBoardOperation.onExecute(null);
    }
    core.highlightWordMatches(null);

    return null;
  }
}
