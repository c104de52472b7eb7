/*
 * Runs one game from setup to game over. initialize builds the tile action and board operations
 * through overridable factory methods, and begin runs the initialize operation and starts play.
 * Dispatcher events then drive move counting, delayed board updates and mints, while Update counts
 * down time in timed mode. Game over comes from running out of moves, time up, a full board
 * without matches, or forceGameOver. It disables input and, 0.6 s later, runs the finish operation
 * and announces the reason.
 */
using UnityEngine;
using System.Collections.Generic;

public class BasicBoardSession : BoardSession {

	/// <summary>
	/// Checked in Update only while playing; it is cleared and then triggers game over.
	/// </summary>
	public bool forceGameOver;

	protected BoardCore core;
	protected BoardConfig config;
	protected BoardPolicy policy;
	protected Dispatcher dispatcher;

	/// <summary>
	/// The tile action currently receiving input; updateBoard swaps it when an operation returns a
	/// different one.
	/// </summary>
	private TileAction currentTileAction;
	private BoardOperation currentBoardOperation;

	private TileAction normalTileAction;
	private BoardOperation initializeBoardOperation;
	private BoardOperation normalBoardOperation;
	private BoardOperation mintBoardOperation;
	private BoardOperation letterUpdateOperation;

	private HashSet<string> wordMatches;
	/// <summary>
	/// movesLeft is also decremented in timed mode, so moves made stay countable for the game-over
	/// event.
	/// </summary>
	private int totalMoves, movesLeft;
	private int totalTime, lastTime;
	private float timeLeft;

	/// <summary>
	/// Cleared on pause and set by any tile, mint or letter event; the timer runs only while it is
	/// set.
	/// </summary>
	private bool userEngaged;

	public GameState gameState;

	private GameOverEvent.GameOverReason gameOverReason;

	public override void initialize(BoardCore core){
		this.core = core;
		this.dispatcher = core.getDispatcher();

		// prepare runs before the factory getters so subclasses can create the objects those
		// getters return.
		prepare();

		normalTileAction = getNormalTileAction();
		normalBoardOperation = normalTileAction.getBoardOperation();
		initializeBoardOperation = getInitializeBoardOperation(normalTileAction);
		// The mint operation receives the initialize operation as its argument.
		mintBoardOperation = getMintBoardOperation(initializeBoardOperation);
		letterUpdateOperation = new LetterUpdateOperation(core);


		dispatcher.register<TileActionEvent>(onTileActionEvent);
		dispatcher.register<MintEvent>(onMintEvent);
		dispatcher.register<LetterUpdateEvent>(onLetterUpdateEvent);
		
		wordMatches = new HashSet<string>();

		config = DataManager.instance.config;
		policy = DataManager.instance.policy;
		
		core.getBuilder().buildSlots();
		// Needs all three operations to exist, so it must follow their creation.
		configurePowerups();

	}

	public override void begin(){
		print("Begin game "+policy.getCurrentGame());
		totalMoves = movesLeft = policy.getAllowedMoves();
		timeLeft = totalTime = policy.getAllowedTime();


		//perform initialization
		currentBoardOperation = initializeBoardOperation;
		currentBoardOperation.execute(null);
		currentTileAction = normalTileAction;
		currentTileAction.activate(true);
		// Progress starts full: total and remaining are both the allowance for the play mode.
		int totalProgress = config.playMode == BoardConfig.PlayMode.TIMED? totalTime: totalMoves;
		dispatcher.getEvent<ProgressUpdateEvent>().setProgress(totalProgress, totalProgress).notify();

		gameState = GameState.PLAYING;
		dispatcher.notify<GameStartedEvent>();

		Analytics.logScreen("Play Screen");
	}

	/// <summary>
	/// pause and resume only switch between PLAYING and PAUSED and enable or disable input to
	/// match.
	/// </summary>
	public override void pause(){
		if(gameState == GameState.PLAYING){
			gameState = GameState.PAUSED;
			userEngaged = false;
			dispatcher.getEvent<SessionEvent>()
				.setState(gameState)
					.notify();
			currentTileAction.activate(false);
		}
	}

	public override void resume(){
		if(gameState == GameState.PAUSED){
			gameState = GameState.PLAYING;
			dispatcher.getEvent<SessionEvent>()
				.setState(gameState)
					.notify();
			currentTileAction.activate(true);
		}
	}

	public override void exit(){
		dispatcher.getEvent<GameExitEvent>()
			.setGameCompleted(this.core.getSession().isSessionComplete())
				.setTotal(config.playMode == BoardConfig.PlayMode.MOVES ? totalMoves: totalTime)
					.setRemain(config.playMode == BoardConfig.PlayMode.MOVES ? movesLeft: (int)timeLeft)
						.notify();
	}

	void OnApplicationPause(bool paused) {
		if (paused) {
			pause();
		} else {
			resume();
		}
	}

	public override GameState getSessionState ()
	{
		return gameState;
	}

	public override HashSet<string> getUniqueWordsFormed ()
	{
		return wordMatches;
	}

	public override bool isSessionComplete ()
	{
		return gameState == GameState.GAME_OVER;
	}

	public int getRemain(){
		return config.playMode == BoardConfig.PlayMode.TIMED? (int)timeLeft: movesLeft;
	}

	/// <summary>
	/// In timed mode, totalTime 60 and timeLeft 42.7 give progress (int)17.3 = 17.
	/// </summary>
	public override int getProgress(){
		return config.playMode == BoardConfig.PlayMode.TIMED? (int)(totalTime-timeLeft): totalMoves-movesLeft;
	}

	/// <summary>
	/// Raises both the total and the remaining amount, so the progress ratio shifts toward more
	/// remaining; other play modes are ignored.
	/// </summary>
	public override void extendSession (int amount)
	{
		switch(this.config.playMode){
		case BoardConfig.PlayMode.MOVES:
			totalMoves += amount;
			movesLeft += amount;
			dispatcher.getEvent<ProgressUpdateEvent>().setProgress(totalMoves, movesLeft).notify();
			break;
		case BoardConfig.PlayMode.TIMED:
			totalTime += amount;
			timeLeft += amount;
			dispatcher.getEvent<ProgressUpdateEvent>().setProgress(totalTime, (int)timeLeft).notify();
			break;
		default:
			break;
		}
	}

	protected virtual void updateInitializeBoardOperation(BoardOperation operation){
		this.initializeBoardOperation = operation;
	}

	protected virtual void updateMintBoardOperation(BoardOperation operation){
		this.mintBoardOperation = operation;
	}

	protected virtual void prepare(){
		core.getLetterSource().prepareLetters();
	}

	protected virtual TileAction getNormalTileAction(){
		return new NormalTileAction(core);
	}

	protected virtual BoardOperation getInitializeBoardOperation(TileAction normalTileAction){
		return new InitializeBoardOperation(core);
	}

	protected virtual BoardOperation getMintBoardOperation(BoardOperation emptyBoardOperation){
		return new MintBoardOperation(core, emptyBoardOperation);
	}

	/// <summary>
	/// Each call attaches a fresh MultiplierBlockOperation to each operation, so calling it again
	/// adds another successor.
	/// </summary>
	protected void configurePowerups(){
		MultiplierBlockOperation multOp = new MultiplierBlockOperation(core);
		initializeBoardOperation.addSuccessor(multOp);
		normalBoardOperation.addSuccessor(multOp);
		mintBoardOperation.addSuccessor(multOp);
	}

	/// <summary>
	/// A PROGRESS result spends a move and an UPDATE_ONLY result does not; either schedules
	/// updateBoard after 0.6 s. Any other result of a completed action, or spending the last move,
	/// ends the game with NO_MOVES_LEFT.
	/// </summary>
	private void onTileActionEvent(GameEvent evt){
		userEngaged = true;
		TileActionEvent tileActionEvt = evt as TileActionEvent;
		if(tileActionEvt.getAction() == TileActionEvent.Action.COMPLETE){
			

			bool updateBoard = false;
			if(tileActionEvt.getResult() == TileActionEvent.Result.PROGRESS){
				currentBoardOperation = currentTileAction.getBoardOperation();
				updateBoard = updateMoves();
			}else if(tileActionEvt.getResult() == TileActionEvent.Result.UPDATE_ONLY){
				updateBoard = true;
			}
		
			if(updateBoard){
				// The method is invoked by name, so renaming updateBoard breaks this call
				// silently.
				Invoke("updateBoard", .6f);
			}else{
				gameOverReason = GameOverEvent.GameOverReason.NO_MOVES_LEFT;
				gameOver();
			}
		}
	}

	/// <summary>
	/// Resets the tile action only when it is idle, then always runs the mint operation.
	/// </summary>
	private void onMintEvent(GameEvent evt){
		userEngaged = true;
		if(!currentTileAction.isBusy()){
			currentTileAction.reset();
		}
		mintBoardOperation.execute(evt);
	}

	private void onLetterUpdateEvent(GameEvent evt){
		userEngaged = true;
		letterUpdateOperation.execute(evt);
	}

	private void Update(){
		if(gameState == GameState.PLAYING && config.playMode == BoardConfig.PlayMode.TIMED && userEngaged){
			if(!updateTime()){
				//time is up!
				gameOverReason = GameOverEvent.GameOverReason.TIME_UP;
				gameOver();
			}
		}

		if(gameState == GameState.PLAYING && forceGameOver){
			forceGameOver = false;
			gameOver();
		}

	}

	private void updateBoard(){
		if(currentBoardOperation != null){

			// Runs the operation with the dispatcher's shared TileActionEvent instance rather than
			// the event that triggered the update.
			TileAction action = currentBoardOperation.execute(dispatcher.getEvent<TileActionEvent>());
			currentTileAction.boardOperationComplete();


			if(core.isBoardFull() && !core.hasMatches()){

				//board is full
				gameOverReason = GameOverEvent.GameOverReason.BOARD_FILLED;
				gameOver();
			}else if(action != null && action != currentTileAction){
				print("TileAction changed to: "+action);
				currentTileAction.activate(false);
				action.activate(true);
				currentTileAction = action;
			}
		}
	}

	/// <summary>
	/// In MOVES mode, movesLeft 1 becomes 0 and returns false, so the move that uses the last
	/// allowance ends the game. In timed mode it always returns true.
	/// </summary>
	private bool updateMoves(){
		bool boardChanged = false;
		if(config.playMode == BoardConfig.PlayMode.MOVES){
			if(movesLeft > 0){
				movesLeft--;
				dispatcher.getEvent<ProgressUpdateEvent>()
					.setProgress(totalMoves, movesLeft)
						.notify();
			}
			boardChanged = (movesLeft != 0);
		}else{
			if(movesLeft > 0){
				movesLeft--;
			}
			boardChanged = true;
		}
		return boardChanged;
	}

	/// <summary>
	/// Progress is notified only when the whole-second value changes, for example 10.02 to 9.99
	/// gives 9. It returns false on the first frame that starts with no time left.
	/// </summary>
	private bool updateTime(){
		bool continuePlaying = false;
		if(timeLeft > 0){
			timeLeft -= Time.deltaTime;
			int curTimeLeft = (int)timeLeft;
			if(curTimeLeft != lastTime){
				dispatcher.getEvent<ProgressUpdateEvent>()
					.setProgress(totalTime, curTimeLeft)
						.notify();
			}
			lastTime = curTimeLeft;
			continuePlaying = true;
		}
		return continuePlaying;
	}

	/// <summary>
	/// Guarded so that several end conditions in the same frame produce only one wrap-up.
	/// </summary>
	private void gameOver(){
		if(gameState != GameState.GAME_OVER){
			gameState = GameState.GAME_OVER;
			//disable touches
			currentTileAction.activate(false);
			Invoke("wrapUp", .6f);
		}
	}

	private void wrapUp(){
		new FinishBoardOperation(core, currentTileAction).execute(null);
		dispatcher.getEvent<GameOverEvent>()
			.setReason(gameOverReason)
				.setMovesMade(totalMoves-movesLeft)
					.setTimeTaken((int)Time.timeSinceLevelLoad)
						.notify();
	}
}
