/*
 * Seeds a new board with the policy's start tiles, placing each at a random slot with factor 1.0,
 * then publishes the letter source's preview letters through TilePreviewEvent.
 */
using UnityEngine;

public class InitializeBoardOperation : BoardOperation {
  LetterSource letterSource;
  BoardPolicy policy;

  public InitializeBoardOperation(BoardCore core) : base(core) {
    this.letterSource = core.getLetterSource();
    policy = DataManager.instance.policy;
  }

  public override TileAction onExecute(GameEvent optEvent) {
    Debug.Log("InitializeBoardOperation.execute()");
    BoardBuilder builder = core.getBuilder();

    for (int i = 0; i < policy.getNumStartTiles(); i++) {
      LetterInfo info = letterSource.getNextLetter();
      TileControl tile = builder.makeTile(info);
      core.placeTileRandom(tile, 1.0f);
    }

    core.getDispatcher().getEvent<TilePreviewEvent>().setLetters(core.getLetterSource().getPreviewLetters()).notify();
    return null;
  }
}
