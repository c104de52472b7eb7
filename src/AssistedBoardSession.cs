/*
 * Sets up a tutorial session in which the tile action and initialize operation come from a
 * scripted step list. prepare creates the assisted tile action, gives the steps to its board
 * operation, and seeds the letter source with the letters of placing steps in step order. The base
 * initialize then uses the assisted operation for both initialize and mint. Once the script
 * finishes, completeAssistance swaps in standard initialize and mint operations and adds power-up
 * successors again.
 */
using UnityEngine;
using System.Text;

public class AssistedBoardSession : BasicBoardSession {
	public AssistedStep[] steps;
	public int firstStep;

	public string undesiredMintMessage;
	public string undesiredMoveMessage;
	public string mintNotMoveMessage;
	private AssistedTileAction assistedTileAction;
	private AssistedBoardOperation assistedBoardOperation;

	public AssistedBoardSession () {
	}


	protected override void prepare ()
	{

		assistedTileAction = new AssistedTileAction(core);
		assistedBoardOperation = assistedTileAction.getBoardOperation() as AssistedBoardOperation;
		assistedBoardOperation.setSteps(steps, firstStep);

		// MINT steps contribute no letter. For example, INITIAL "C", TILE_MOVE "A", MINT "X",
		// TILE_MOVE "T" seed "CAT".
		StringBuilder lettersOnly = new StringBuilder(steps.Length);
		for(int i=0; i<steps.Length; i++){
			if(steps[i].expectedAction == AssistedStep.ExpectedAction.TILE_MOVE || steps[i].expectedAction == AssistedStep.ExpectedAction.INITIAL){
				lettersOnly.Append(steps[i].letter);
			}
		}
		Debug.Log("Letters: "+lettersOnly.ToString());
		core.getLetterSource().prepareLetters(lettersOnly.ToString());
	}

	protected override TileAction getNormalTileAction ()
	{
		return assistedTileAction;
	}

	protected override BoardOperation getInitializeBoardOperation (TileAction normalTileAction)
	{
		return this.assistedBoardOperation;
	}

	/// <summary>
	/// The base initialize passes the initialize operation here, which is the assisted operation,
	/// so MintEvents reach AssistedBoardOperation.handleMintAction.
	/// </summary>
	protected override BoardOperation getMintBoardOperation (BoardOperation emptyBoardOperation)
	{
		//config to not allow mints on the first mint
		return emptyBoardOperation;
	}

	/// <summary>
	/// configurePowerups adds a new multiplier successor to each of the new operations and also to
	/// the assisted normal operation.
	/// </summary>
	public void completeAssistance(){
		InitializeBoardOperation initBoardOp = new InitializeBoardOperation(core);
		MintBoardOperation mintBoardOp = new MintBoardOperation(core, initBoardOp);

		updateInitializeBoardOperation(initBoardOp);
		updateMintBoardOperation(mintBoardOp);

		configurePowerups();
	}



}
