/*
 * Runs a scripted tutorial as a sequence of AssistedStep entries, where each step expects an
 * initial placement, one exact tile move, or a mint. onExecute routes by event: a null event goes
 * to the initial setup, a TileActionEvent to move checking, and a MintEvent to mint checking. All
 * three handlers read and advance the shared cursor curStep, so setSteps must run before the first
 * onExecute. A correct action shows the step's messages, places the next scripted tile at its
 * origin and guides the player to its destination. A wrong action is undone with a warning, and a
 * COMPLETE step hands play back to the normal tile action and operations.
 */
using UnityEngine;
using System;

public class AssistedBoardOperation : BoardOperation {
	/// <summary>
	/// onExecute returns this action, and it is replaced with a NormalTileAction when a COMPLETE
	/// step is reached, which is how the caller learns to switch input handling.
	/// </summary>
	private TileAction tileAction;

	private LetterSource letterSource;
	private BoardBuilder builder;
	private WordTracker tracker;
	private WordMatcher matcher;
	private BoardPolicy policy;
	private AssistedBoardSession session;

	/// <summary>
	/// The step script and its cursor; curStep never goes past steps.Length-1 because nextStep
	/// clamps it.
	/// </summary>
	private AssistedStep[] steps;
	private int curStep;

	public AssistedBoardOperation(BoardCore core, TileAction tileAction) : base(core) {
		this.letterSource = core.getLetterSource();
		this.builder = core.getBuilder();
		this.tracker = core.getTracker();
		this.matcher = core.getMatcher();
		this.tileAction = tileAction;
		this.session = (AssistedBoardSession)core.getSession();
		this.policy = DataManager.instance.policy;
		// Hides the guide arrow as soon as any tile action completes, before the step handlers
		// run.
		core.getDispatcher().register<TileActionEvent>(onTileActionEvent);
	}

	public void setSteps(AssistedStep[] steps, int firstStep){
		this.steps = steps;
		this.curStep = firstStep;
	}

	/// <summary>
	/// Exact type comparison is used, so a subclass of TileActionEvent or MintEvent matches no
	/// branch and only returns the current action.
	/// </summary>
	public override TileAction onExecute (GameEvent optEvent)
	{
		if(optEvent == null){
			handleInitialAction();
		}else if(optEvent.GetType() == typeof(TileActionEvent)){
			handleTileMovedAction(optEvent as TileActionEvent); 
		}else if(optEvent.GetType() == typeof(MintEvent)){
			handleMintAction(optEvent);
		}
		return tileAction;
	}

	private void onTileActionEvent(GameEvent evt){
		TileActionEvent tileEvt = evt as TileActionEvent;
		if(tileEvt.getAction() == TileActionEvent.Action.COMPLETE){
			core.getHighlighter().hideGuide();
		}
	}

	/// <summary>
	/// Does nothing unless the cursor sits on an INITIAL step. Example: steps [INITIAL, INITIAL,
	/// TILE_MOVE, MINT] starting at 0 places tiles for steps 0 and 1, stops at 2, places step 2's
	/// tile at its origin and guides from step 2's origin to its destination.
	/// </summary>
	private void handleInitialAction(){

		if(steps[curStep].expectedAction == AssistedStep.ExpectedAction.INITIAL){
			showHeaderMessage(steps[curStep].headerText, steps[curStep].headerDelay);
			showObject(steps[curStep].showObject);
			// nextStep clamps at the last index, so the loop stops itself after placing the last
			// step's tile when every remaining step is INITIAL.
			while(curStep < steps.Length && steps[curStep].expectedAction == AssistedStep.ExpectedAction.INITIAL){
				placeNextTile(curStep);
				if(curStep == steps.Length-1) break;
				nextStep();
			}
			// The cursor now rests on the first non-INITIAL step; a TILE_MOVE step needs its tile
			// on the board before the player can move it.
			if(steps[curStep].expectedAction == AssistedStep.ExpectedAction.TILE_MOVE){
				placeNextTile(curStep);
			}
			// Letters were just consumed from the letter source, so the preview is refreshed to
			// show what comes next.
			core.getDispatcher().getEvent<TilePreviewEvent>()
				.setLetters(core.getLetterSource().getPreviewLetters())
				.notify();
			core.getHighlighter().showGuide(getOriginSlot(steps[curStep]), getDestinationSlot(steps[curStep]), 0);
		}
	}

	/// <summary>
	/// The moved tile is taken as the first selected tile, or null when nothing is selected.
	/// </summary>
	private void handleTileMovedAction(TileActionEvent evt){

		TileControl movedTile = null;
		var selectedTiles = tileAction.getSelectedTiles();
		if(selectedTiles.Count > 0){
			movedTile = selectedTiles[0];
		}


		// A COMPLETE step is checked before move validity, so any move made at that step ends the
		// assistance: normal input, no guide, and real init and mint operations installed by the
		// session.
		if(steps[curStep].response == AssistedStep.Response.COMPLETE){
			tileAction = new NormalTileAction(core);
			core.getHighlighter().hideGuide();
			session.completeAssistance();
			if(steps[curStep].response != AssistedStep.Response.NONE){
				showResponseText(steps[curStep].responseText, steps[curStep].response);
			}

			//if the next step has a pre-place tile, then do so
			if(curStep+1 < steps.Length && steps[curStep+1].expectedAction == AssistedStep.ExpectedAction.TILE_MOVE ){
				placeNextTile(curStep+1);
				core.getDispatcher().getEvent<TilePreviewEvent>()
					.setLetters(core.getLetterSource().getPreviewLetters())
						.notify();
			}

			showHeaderMessage(steps[curStep].headerText, steps[curStep].headerDelay);
			showGoalMessage();

		}else if(steps[curStep].expectedAction == AssistedStep.ExpectedAction.TILE_MOVE && isValidMove(movedTile)){

			movedTile.setLayerOffset(0);

			if(steps[curStep].response != AssistedStep.Response.NONE){
				showResponseText(steps[curStep].responseText, steps[curStep].response);
			}
			showMintButtonMessage(steps[curStep].mintText);
			showHeaderMessage(steps[curStep].headerText, steps[curStep].headerDelay);
			core.getHighlighter().hideGuide();

			//seek a pre-place step
			for(int i=curStep+1; i<steps.Length; i++){
				if(steps[i].expectedAction == AssistedStep.ExpectedAction.TILE_MOVE){
					placeNextTile(i);
					core.getDispatcher().getEvent<TilePreviewEvent>()
						.setLetters(core.getLetterSource().getPreviewLetters())
							.notify();
					if(steps[i-1].expectedAction == AssistedStep.ExpectedAction.TILE_MOVE){
						core.getHighlighter().showGuide(getOriginSlot(steps[i]), getDestinationSlot(steps[i]), 0);
					}
					if(steps[i-1].response == AssistedStep.Response.COMPLETE){
						tileAction = new NormalTileAction(core);
					}
					// Clearing movedTile makes the word-match highlight below run with null
					// instead of the moved tile.
					movedTile = null;
					break;
				}
			}

			showObject(steps[curStep].showObject);
			// Advances exactly one step, even when the search above placed a tile for a later
			// step.
			nextStep();




		}else{
			handleUndesiredMove(movedTile, steps[curStep].expectedAction);
		}

		// Highlights word matches around the moved tile, or with null when movedTile was cleared
		// above or nothing was selected.
		core.highlightWordMatches(movedTile);
	}

	/// <summary>
	/// On the expected MINT step, this scores the session's unique words, removes and re-highlights
	/// the matches, then shows the step's object and messages. Without a response text it shows a
	/// guide for this step's own origin and destination. A COMPLETE step ends assistance without
	/// advancing; any other step moves the cursor on.
	/// </summary>
	private void handleMintAction(GameEvent evt){
		if(steps[curStep].expectedAction == AssistedStep.ExpectedAction.MINT){
			matcher.fillMatches(core.getSession().getUniqueWordsFormed());
			tracker.scoreMatches(matcher);
			core.removeWordMatches();
			core.highlightWordMatches(null);

			showObject(steps[curStep].showObject);
			showHeaderMessage(steps[curStep].headerText, steps[curStep].headerDelay);
			if(steps[curStep].response != AssistedStep.Response.NONE){
				showResponseText(steps[curStep].responseText, steps[curStep].response);
			}else{
				core.getHighlighter().showGuide(getOriginSlot(steps[curStep]),getDestinationSlot(steps[curStep]), 2f);
			}
			if(steps[curStep].response == AssistedStep.Response.COMPLETE){
				session.completeAssistance();
			}else{
				nextStep();
			}


		}else{
			handleUndesiredMint(evt);
		}
	}

	/// <summary>
	/// Puts the tile back in its previous slot. At a MINT step the mint button is highlighted;
	/// otherwise the guide is shown again with a warning dialog. It always adds one unit to the
	/// session budget through extendSession.
	/// </summary>
	private void handleUndesiredMove(TileControl tile, AssistedStep.ExpectedAction expected){
		Debug.Log("handleUndesiredMove: "+tile);
		undoMove(tile);
		if(expected == AssistedStep.ExpectedAction.MINT){
			core.getDispatcher().getEvent<UIMessageEvent>()
				.setLocation(UIMessageEvent.MessageLocation.MINT_BUTTON)
					.setHighlighted(true)
						.notify();
		}else{
			string message = session.undesiredMoveMessage;
			core.getHighlighter().showGuide(getOriginSlot(steps[curStep]), getDestinationSlot(steps[curStep]), 0);
			core.getUIControl().showMessage("HOLD ON!", message, "OK", null);
		}


		

		core.getSession().extendSession(1);
	}

	private void handleUndesiredMint(GameEvent evt){
		core.getUIControl().showMessage("HOLD ON!", session.undesiredMintMessage, "OK", null);
	}

	/// <summary>
	/// An empty text shows no dialog, so onResponseClicked never fires for it.
	/// </summary>
	private void showResponseText(string text, AssistedStep.Response responseType){
		if(text.Length != 0){
			core.getUIControl().showMessage(text, "OK", onResponseClicked, 1);
		}
	}

	/// <summary>
	/// Reads curStep when the dialog is dismissed, which after a valid move or mint already points
	/// to the following step, so the guide is shown for that next step.
	/// </summary>
	private void onResponseClicked(){
		if(steps[curStep].expectedAction == AssistedStep.ExpectedAction.TILE_MOVE 
		   && steps[curStep].response != AssistedStep.Response.COMPLETE){
			core.getHighlighter().showGuide(getOriginSlot(steps[curStep]), getDestinationSlot(steps[curStep]), 0.1f);
		}
	}

	private void showObject(){


	}

	private void undoMove(TileControl tile){
		core.moveTile(tile, tile.lastSlot, true);
	}


	/// <summary>
	/// Origin x is the column and y is the row, so origin (2,1) places at row 1, column 2. Letters
	/// come from the letter source in the order the session prepared them, so tiles must be placed
	/// in step order.
	/// </summary>
	private void placeNextTile(int stepIndex){
		int row = (int)steps[stepIndex].origin.y, col = (int)steps[stepIndex].origin.x;
		core.placeTile(letterSource.getNextLetter(), row, col, (int)TileControl.Direction.DOWN);
	}

	/// <summary>
	/// At the last index the cursor stays put and the last step is returned again.
	/// </summary>
	private AssistedStep nextStep(){
		curStep++;
		if(curStep >= steps.Length){
			curStep = steps.Length-1;
		}
		return steps[curStep];
	}

	/// <summary>
	/// REMAINING adds the three buttons and ALL adds all six objects. NONE adds nothing, but the
	/// event is still notified.
	/// </summary>
	private void showObject(AssistedStep.ShowObject obj){
		ShowObjectEvent showEvt = core.getDispatcher().getEvent<ShowObjectEvent>();
		switch(obj){
		case AssistedStep.ShowObject.SCORE:
			showEvt.addObjectToShow(ShowObjectEvent.ObjectToShow.SCORE); break;
		case AssistedStep.ShowObject.PROGRESS:
			showEvt.addObjectToShow(ShowObjectEvent.ObjectToShow.PROGRESS); break;
		case AssistedStep.ShowObject.PREVIEW:
			showEvt.addObjectToShow(ShowObjectEvent.ObjectToShow.PREVIEW); break;
		case AssistedStep.ShowObject.REMAINING:
			showEvt.addObjectToShow(ShowObjectEvent.ObjectToShow.SETTINGS_BUTTON).addObjectToShow(ShowObjectEvent.ObjectToShow.WORDSMINTED_BUTTON).addObjectToShow(ShowObjectEvent.ObjectToShow.SCREENSHOT_BUTTON); break;
		case AssistedStep.ShowObject.ALL:
			showEvt.addObjectToShow(ShowObjectEvent.ObjectToShow.SCORE).addObjectToShow(ShowObjectEvent.ObjectToShow.PROGRESS).addObjectToShow(ShowObjectEvent.ObjectToShow.PREVIEW).addObjectToShow(ShowObjectEvent.ObjectToShow.SETTINGS_BUTTON).addObjectToShow(ShowObjectEvent.ObjectToShow.WORDSMINTED_BUTTON).addObjectToShow(ShowObjectEvent.ObjectToShow.SCREENSHOT_BUTTON); break;
		}
		showEvt.notify();
	}

	/// <summary>
	/// A move is valid only if the tile left the step's origin (x as column, y as row) and landed
	/// on its destination.
	/// </summary>
	private bool isValidMove(TileControl tile){

		AssistedStep step = steps[curStep];
		return tile.lastSlot.row == (int)step.origin.y && 
			tile.lastSlot.col == (int)step.origin.x &&
				tile.slot.row == (int)step.destination.y &&
				tile.slot.col == (int)step.destination.x;
	}

	private SlotControl getOriginSlot(AssistedStep step){
		int row = (int)step.origin.y, col = (int)step.origin.x;
		return core.getSlot(row, col);
	}

	private SlotControl getDestinationSlot(AssistedStep step){
		int row = (int)step.destination.y, col = (int)step.destination.x;
		return core.getSlot(row, col);
	}

	private void showHeaderMessage(String msg, float delay=0){
		core.getDispatcher().getEvent<UIMessageEvent>()
			.setLocation(UIMessageEvent.MessageLocation.HEADER)
				.setMessage(msg)
					.setDelay(delay)
						.notify();
	}

	private void showMintButtonMessage(String msg){
		if(msg.Length > 0){
			core.getDispatcher().getEvent<UIMessageEvent>()
				.setLocation(UIMessageEvent.MessageLocation.MINT_BUTTON)
					.setMessage(msg)
						.notify();
		}
	}

	/// <summary>
	/// Only the location is set, so the ramp-up display supplies its own goal content.
	/// </summary>
	private void showGoalMessage(){
		core.getDispatcher().getEvent<UIMessageEvent>()
			.setLocation(UIMessageEvent.MessageLocation.RAMP_UP)
				.notify();
	}



}
