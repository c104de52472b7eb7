/*
 * Places letter and word multipliers on empty slots during a game, but only when the policy allows
 * multiplier blocks. The constructor subscribes to progress updates and plans an ascending
 * schedule for each multiplier kind: the elapsed values (moves, or seconds in timed mode) at which
 * a multiplier appears. A null event places the multipliers already due at the start. A
 * TileActionEvent records which placed slots are covered by tiles. A MintEvent clears multipliers
 * from covered slots that became empty, then places any newly due ones.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MultiplierBlockOperation : BoardOperation {
  BoardPolicy policy;
  BoardConfig config;

  /// <summary>
  /// Latest progress value from ProgressUpdateEvent, compared with the schedules to decide which
  /// multipliers are due.
  /// </summary>
  int elapsed = 0;
  int[] l2xHits;
  int[] l3xHits;
  int[] wXHits;

  /// <summary>
  /// Index of the next unplaced entry in each schedule.
  /// </summary>
  int l2xPos = 0;
  int l3xPos = 0;
  int wXPos = 0;
  int multTotal = 0;

  bool shouldMultiply = false;

  List<SlotControl> placedList;
  List<SlotControl> occupiedList;

  public MultiplierBlockOperation(BoardCore core) : base(core) {
    policy = DataManager.instance.policy;
    config = DataManager.instance.config;
    // Registered in slot 0 so that elapsed is current before other handlers react to the same progress
    // update.
    core.getDispatcher().register<ProgressUpdateEvent>(0, onProgressUpdateEvent);
    prepare();
  }

  public override TileAction onExecute(GameEvent optEvent) {    
    if (optEvent == null) {
      handleBegin();
    } else if (optEvent.GetType() == typeof(TileActionEvent)) {
      handleTileMoved(); 
    } else if (optEvent.GetType() == typeof(MintEvent)) {
      handleMint();
    }
    return null;
  }

  void onProgressUpdateEvent(GameEvent evt) {
    ProgressUpdateEvent progEvt = evt as ProgressUpdateEvent;
    elapsed = progEvt.getElapsed();
  }

  void prepare() {
    shouldMultiply = policy.allowMultiplierBlocks();
    Debug.Log("Should use Multiplier: " + shouldMultiply);
    if (shouldMultiply) {
      placedList = new List<SlotControl>();
      occupiedList = new List<SlotControl>();
      multTotal =  policy.getMultiplierCount();
      int count2x = policy.getLetterMultiplierMax(2);	  
      int count3x = policy.getLetterMultiplierMax(3);
      int countWx = policy.getWordMultiplierMax(2);

      if (multTotal > 0) {
        // Randomly trims the three counts until their sum fits multTotal; for example, multTotal 2
        // with counts 0, 0 and 3 removes one word multiplier. A pick that lands on a count already
        // at zero just loops again.
        while (multTotal < count2x + count3x + countWx) {
          int rand = UnityEngine.Random.Range(1, 4);
          switch (rand) {
            case 1 : 
		      if (count2x > 0) {
                count2x--;
			  }
              break;
            case 2 :
              if (count3x > 0) {
                count3x--;
			  }
              break;
            case 3 :
              if (countWx > 0) {
                countWx--;
			  }
              break;
          }
        }
      }

      // Schedules span the allowed moves, or the allowed time in timed mode.
      int max = policy.getAllowedMoves();	  
      if (config.playMode == BoardConfig.PlayMode.TIMED) {
	    max = policy.getAllowedTime(); 
	  }

      if (count2x > 0) {
        l2xHits = makeRandMonotonic(count2x, max);
      }
      if (count3x > 0) {
        l3xHits = makeRandMonotonic(count3x, max);
      }
      if (countWx > 0) {
        wXHits = makeRandMonotonic(countWx, max);
      }
      wXPos = l3xPos = l2xPos = 0;
      if (count2x > 0) {
        // Forces the first 2x letter multiplier to be due at the start.
        l2xHits[0] = 0;
      }
      Debug.Log("Total Mults: " + multTotal + ", l2xMax: " + count2x  
        + ", l3xMax: " + count3x + ", w2xMax: " + countWx);  
      elapsed = 0;
    }
  }

  /// <summary>
  /// Splits 0..max into count equal intervals and picks one value from each, so the values never
  /// decrease; count 3 and max 30 give one value in each of 0-9, 10-19 and 20-29. If count exceeds
  /// max the interval is 0 and every value is 0, and callers only pass a count above zero.
  /// </summary>
  int[] makeRandMonotonic(int count, int max) {
    int[] arr = new int[count];
    int interval = max / count;
    int start = 0;
    for (int i = 0; i < count; i++) {
      arr[i] = UnityEngine.Random.Range(start, start+interval);
      Debug.Log("makeRandMonotonic: " + i + ", " + arr[i]);
      start += interval;
    }
    return arr;
  }

  void handleBegin() {
    Debug.Log("MultiplierBlockOperation.handleBegin()");
    if (shouldMultiply) {	  
      l2xPos = placeLetterMultiplers(l2xHits, l2xPos, 2);
      l3xPos = placeLetterMultiplers(l3xHits, l3xPos, 3);
      wXPos =  placeWordMultiplers(wXHits, wXPos, policy.getBoosterWordMultiplier());
    }
  }

  void handleTileMoved() {
    if (shouldMultiply) {
      // Rebuilds the list of placed slots now covered by a tile, so handleMint can tell which ones
      // the mint emptied.
      occupiedList.Clear();
      foreach (SlotControl slot in placedList) {
        if (!(core.isSlotVacant(slot))) {
          occupiedList.Add(slot);
        }
      }
    }
  }

  void handleMint() {
    if (shouldMultiply) {
      List<SlotControl> removeList = new List<SlotControl>();
      foreach (SlotControl slot in occupiedList) {
        // A slot that was covered and is now vacant lost its tile in the mint, so its multiplier
        // is reset and the slot leaves both lists.
        if (core.isSlotVacant(slot)) {
          removeList.Add(slot);
        }
      }
      foreach (SlotControl slot in removeList) {
        slot.resetMultiplier();
        occupiedList.Remove(slot);
        placedList.Remove(slot);
      }
      l2xPos = placeLetterMultiplers(l2xHits, l2xPos, 2);
      l3xPos = placeLetterMultiplers(l3xHits, l3xPos, 3);
      wXPos =  placeWordMultiplers(wXHits, wXPos, policy.getBoosterWordMultiplier());
    }
  }

  int placeLetterMultiplers(int[] hits, int pos, int value) {
    if (hits != null) {
      // Places one multiplier for each schedule entry at or below elapsed, so several can land in
      // one call if progress jumped, and returns the new position.
      while ((pos < hits.Length) && hits[pos] <= elapsed) {
        placeLetterMultiplers(value);
        pos++;
      }
    }
    return pos;
  }

  void placeLetterMultiplers(int value) {
    // Tries up to rows * cols * 2 random slots and takes the first vacant one without a
    // multiplier; if none is found, nothing is placed, but the caller still advances the schedule
    // position.
    for ( int i = 0; i < config.rows * config.cols * 2; i++ ) {
      int row = UnityEngine.Random.Range(0, config.rows);
      int col = UnityEngine.Random.Range(0, config.cols);
      SlotControl slot = core.getSlot(row, col);
      if ((core.isSlotVacant(slot)) && (slot.multType == SlotControl.MultiplierType.NONE)) {
        Debug.Log("placeLetterMultiplers [" + row + ", " + col + "]");
        slot.setMultiplier(SlotControl.MultiplierType.LETTER, value);
        placedList.Add(slot);        
        break;
      }
    }
  }

  int placeWordMultiplers(int[] hits, int pos, int value) {
    if (hits != null) {
      while ((pos < hits.Length) && hits[pos] <= elapsed) {
        placeWordMultiplers(value);
        pos++;
      }
    }
    return pos;
  }

  void placeWordMultiplers(int value) {
    for ( int i = 0; i < config.rows * config.cols * 2; i++ ) {
      int row = UnityEngine.Random.Range(0, config.rows);
      int col = UnityEngine.Random.Range(0, config.cols);
      SlotControl slot = core.getSlot(row, col);
      if ((core.isSlotVacant(slot)) && 
      (slot.multType == SlotControl.MultiplierType.NONE) && noIntersection(row, col, SlotControl.MultiplierType.WORD)) {
        Debug.Log("placeWordMultiplers [" + row + ", " + col + "]");
        slot.setMultiplier(SlotControl.MultiplierType.WORD, value);
        placedList.Add(slot);
        break;
      }
    }
  }

  bool noIntersection(int r, int c, SlotControl.MultiplierType type) {
    bool result = true;
    foreach (SlotControl slot in placedList) {
      if (slot.multType == type) {
        if ((r == slot.row) || (c == slot.col)) {
          result = false;
          break;
        }
      }
    }
    return result;
  }
}
