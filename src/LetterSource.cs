/*
 * Feeds letters to the board through a fixed-length preview queue backed by a LetterGen.
 * initialize must run first; then prepareLetters builds the pool, fills the queue, schedules
 * wildcards and inserts the daily surprise word. Each getNextLetter call appends one letter,
 * wildcard or generated, to the tail and serves the head. The served letter is logged in
 * servedLetters, whose count drives the wildcard schedule.
 */
using UnityEngine;
using System.Collections.Generic;

public class LetterSource : MonoBehaviour {
  private LetterGen currentGen;
  private BoardCore core;
  private BoardPolicy policy;
  private BoardConfig config;
  private WordProvider wordProvider;
  private List<LetterInfo> previewQueue;
  private List<LetterInfo> servedLetters;
  public bool overrideLetters;
  public string manualLetters;
  public string initialLetters;
  public bool insertWildCard;
  public bool noWildCard;
  public bool noSurpriseWord;
  public bool shuffleSurpriseWord;
  public int surpriseWordInsertAt = 5;
  private int wildcardIndex = 0;
  public int[] wildcardPos;
  
  public void initialize(BoardCore core) {
    this.currentGen = new DynamicLetterGen();
    this.previewQueue = new List<LetterInfo>();
    this.servedLetters = new List<LetterInfo>();
    this.core = core;
    this.policy = DataManager.instance.policy;
    this.config = DataManager.instance.config;
    this.wordProvider = WordManager.instance.getWordProvider();
  }
	
	public void prepareLetters() {
		string prefix = null;
		if(overrideLetters) {
			prefix = manualLetters;
		} else if(policy.shouldPresetLetters()) {
			prefix = initialLetters;
		}
		prepareLetters(prefix);
	}
	
  public void prepareLetters(string prefix) {
    // The generator pool is twice the board size: a 4x5 board gives 40.
    int poolCount = config.rows * config.cols * 2;
    this.currentGen.build(poolCount, prefix);
    int preview = policy.getPreviewCount();
    for (int i=0; i<preview; i++) {
      previewQueue.Add(create(currentGen.getNextLetter(null, previewQueue)));
    }
    initWildcards();
    // insert the surprise word
    if(!overrideLetters && policy.hasSpecialWord() && !noSurpriseWord) {
      insertSurpriseWord();
    }
  }

  public LetterInfo getNextLetter() {
    // shouldInsertWildCard runs whenever the flag is off, even with noWildCard set, so a scheduled
    // slot is used up then; the flag clears only when a wildcard is actually queued.
    if((this.insertWildCard || shouldInsertWildCard()) && !noWildCard) {
      previewQueue.Add(LetterInfo.makeWildCard(0));
      this.insertWildCard = false;
    } else {
      string letter = currentGen.getNextLetter(core.getBoardTiles(), previewQueue);
      previewQueue.Add(create(letter));
    }

    // Appending before removing keeps the queue at its prepared length.
    LetterInfo ret = previewQueue[0];
    previewQueue.RemoveAt(0);
    servedLetters.Add(ret);
    return ret;
  }

  public List<LetterInfo> getPreviewLetters() {
    return previewQueue;
  }

  public List<LetterInfo> getServedLetters() {
    return servedLetters;
  }

  private bool shouldInsertWildCard() {
    bool shouldInsert = false;
    if(wildcardPos != null && wildcardIndex < wildcardPos.Length) {
      int pos = servedLetters.Count;
      // Positions count letters served before this call; since the wildcard joins the tail, with 3
      // preview letters a slot at 4 gets served as letter index 7.
      shouldInsert = (pos == wildcardPos[wildcardIndex]);
      if(shouldInsert) {
        wildcardIndex++;
      }
    }
    return shouldInsert;
  }

  private void initWildcards() {
    if(policy.allowWildCard()) {
      int wildcardCount = policy.getNumWildcards();
      wildcardPos = new int[wildcardCount];
      int moves = policy.getAllowedMoves();
      // With 30 moves and 3 wildcards the window is 10, giving one position in each of [0,10),
      // [10,20) and [20,30).
      int window = moves / wildcardCount;
      int start = 0;
      // generate values (0, window-1). We are guaranteed a 
      // WC at each window at a random place
      for(int i=0; i<wildcardCount; i++) {
        wildcardPos[i] = Random.Range(start, start + window);
        start += window;
      }
    }
  }

  private void insertSurpriseWord() {
    string word = wordProvider.getSpecialWord(DataManager.instance.localProvider.specialDailyWordIndex);
    int pos = surpriseWordInsertAt;
    print("Adding " + word + " at position " + (pos));
    currentGen.insert(word, pos, shuffleSurpriseWord);
  }

  private LetterInfo create(string letter) {
    return new LetterInfo(letter, wordProvider.getPoints(letter));
  }
}
