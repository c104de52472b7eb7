using UnityEngine;

/// <summary>
/// Chains board operations: execute runs this operation, then each successor's onExecute in order
/// with the same event, and returns only the head's TileAction.
/// </summary>
public abstract class BoardOperation {

    private BoardOperation next;
    protected BoardCore core;

    public BoardOperation(BoardCore core) {
        this.core = core;
    }

    public void addSuccessor(BoardOperation next) {
        BoardOperation current = this;
        while (current.next != null){
            current = current.next;
        }
        // Only the tail is compared, so an operation already earlier in the chain can still be
        // appended.
        if (current != next) {
            current.next = next;
        }
    }

    public TileAction execute(GameEvent optEvent = null) {
        TileAction tileAction = onExecute(optEvent);
        for (BoardOperation op = next; op != null; op = op.next) {
            op.onExecute(optEvent);
        }
        return tileAction;
    }

    public abstract TileAction onExecute(GameEvent optEvent = null);
}
