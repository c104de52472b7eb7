/*
 * Score record for one matched word, holding its letters and board slots in parallel, tile by
 * tile. basePoints sums letter points; fullPoints applies slot multipliers and records the largest
 * word multiplier seen.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchInfo {
  public WordProvider.WordInfo wordInfo;
  public List<LetterInfo> letters;
  public List<SlotControl> slots;
  private int rawPoints;
  public bool hasWildCard;
  public bool isNew;
  private int maxWordMult = 1;

  public MatchInfo(WordProvider.WordInfo word, List<TileControl> tiles) {
    this.wordInfo = word;
    this.slots = new List<SlotControl>();
    this.letters = new List<LetterInfo>();
    foreach(TileControl tile in tiles) {
      letters.Add(tile.letterInfo);
      slots.Add(tile.slot);
      if(tile.letterInfo.wildCardSet) {
        this.hasWildCard = true;
      }
    }
  }

  public int basePoints() {
    // Zero marks the sum as not yet computed.
    if(rawPoints == 0) {
      foreach(LetterInfo letter in letters) {
        rawPoints += letter.points;
      }
    }
    return rawPoints;
  }

  public int fullPoints() {
    int total = 0;
    int wordMult = 1;
    for(int i = 0; i < letters.Count; i++) {
      int letterScore = letters[i].points;
      int letterMult = 1;
      if(slots[i].multType == SlotControl.MultiplierType.WORD) {
        // Word slots replace each other rather than multiply, so the last one wins. Letters 2,3,1
        // on a x2 letter slot, a x3 word slot and a slot with multiplier 1 give (4+3+1)*3 = 24.
        wordMult = slots[i].multValue;
        if(maxWordMult < wordMult) {
          maxWordMult = wordMult;
        }
      } else {
        letterMult = slots[i].multValue;
      }
      total += letterScore * letterMult;
    }
    return total * wordMult;
  }

  public int getMaxWordMult() {
    return maxWordMult;
  }
}
