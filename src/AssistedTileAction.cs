/*
 * A NormalTileAction with autolock on whose board operation is an AssistedBoardOperation bound to
 * this action.
 */
using UnityEngine;

public class AssistedTileAction : NormalTileAction {


	public AssistedTileAction(BoardCore core) : base(core) {
		autolock = true;
	}

	protected override BoardOperation getNormalBoardOperation ()
	{
		return new AssistedBoardOperation(core, this);
	}

}
