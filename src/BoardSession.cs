/*
 * Declares the contract for a play session: initialize binds it to a BoardCore,
 * begin/pause/resume/exit drive its lifecycle, and the remaining members report or extend its
 * progress.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class BoardSession : MonoBehaviour {

  public abstract void initialize(BoardCore core);
  public abstract void begin();
  public abstract void pause();
  public abstract void resume();
  public abstract void exit();
  public abstract GameState getSessionState();
  public abstract HashSet<String> getUniqueWordsFormed();
  public abstract bool isSessionComplete();
  public abstract int getProgress();
  public abstract void extendSession(int amount);

  public enum GameState {
    PLAYING, PAUSED, GAME_OVER
  }
}
