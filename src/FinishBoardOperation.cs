/*
 * Ends a board by highlighting matches around the released tile, scoring the matches against the
 * session's formed words and clearing all tiles. It then saves the results and word list locally;
 * outside debug builds it also uploads the data and posts the score and achievements.
 */
using System.Collections.Generic;

public class FinishBoardOperation : BoardOperation {
  TileAction tileAction;
  WordTracker tracker;
  WordMatcher matcher;

  public FinishBoardOperation(BoardCore core, TileAction tileAction) : base(core) {
    this.tileAction = tileAction;
    this.tracker = core.getTracker();
    this.matcher = core.getMatcher();
  }

  public override TileAction onExecute(GameEvent optEvent) {
    TileControl selectedTile = null;
    List<TileControl> selectedTiles = tileAction.getSelectedTiles();
    // An empty selection passes null to highlightWordMatches.
    if (selectedTiles.Count > 0) {
      selectedTile = selectedTiles[0];
    }

    core.highlightWordMatches(selectedTile);  
    matcher.fillMatches(core.getSession().getUniqueWordsFormed());
    tracker.scoreMatches(matcher);
    core.removeAllTiles();

    DataManager.instance.localProvider.updateResult(tracker);
    DataManager.instance.localProvider.updateMyWords(core.getSession().getUniqueWordsFormed());
    DataManager.instance.localProvider.save();

    if (!(DataManager.instance.isDebugBuild)) {
      DataManager.instance.cloudProvider.uploadData(core);
      SocialControl.updateScore(tracker.totalScore);
      SocialControl.updateAchievements();
    }

    return null;
  }
}
