/*
 * Keeps running score totals across moves. After a WordMatcher has collected a move's words,
 * scoreMatches sums base and multiplied points, scales each connected set of words by its size and
 * adds full-length bonuses. It then updates the running totals and records, publishes a
 * ScoreUpdateEvent and clears the matcher. initialize must run first to set the board and policy.
 */
using System.Collections.Generic;

public class WordTracker {
  public const int INFINITY = 1000;
  public const int FULL_LENGTH_BONUS = 100;
  public const int FULL_LENGTH_INTERSECTION_BONUS = 200;

  private int mScore;
  private int mBaseScore;
  private int mMaxMint;
  private int mMaxIntersections;
  private int mMultScore;
  private int mBonusFullLength;
  /// <summary>
  /// MatchInfo has no equality override, so each match object counts once: the same word found in
  /// two moves counts twice.
  /// </summary>
  private HashSet<MatchInfo> mFoundWords = new HashSet<MatchInfo>();
  private BoardCore core;
  private BoardPolicy policy;

  public void initialize(BoardCore core) {
    this.core = core;
    policy = DataManager.instance.policy;
  }

  public int scoreMatches(WordMatcher matcher) {
    int baseTotal = 0;
    int specialWordBonus = 0;
    bool hasWildCards = false;
    List<int> baseScores = new List<int>();
    List<int> mults = new List<int>();
    List<int> bonus = new List<int>();

    foreach(MatchInfo info in matcher.getMatchedWords()) {
      mFoundWords.Add(info);
      int basePoints = info.basePoints();
      // maxWordMult is only set inside fullPoints, so it runs here before the multiplier is read.
      info.fullPoints();
      int wordMul = info.getMaxWordMult();
      if(wordMul > 1) {
        mults.Add(wordMul);
      }
      baseTotal += basePoints;
      baseScores.Add(basePoints);
      if(info.hasWildCard) {
        hasWildCards = true;
      }
      SocialControl.addWordScoreCount(info.wordInfo);
    }

    int endTotal = 0;
    int fullyMultipliedScore = 0;
    
    foreach(HashSet<MatchInfo> set in matcher.getMatchedSets()) {
      int setTotal = 0;
      foreach(MatchInfo match in set) {
        int fullPoints = match.fullPoints();
        if(policy.hasSpecialWord() && matcher.isSpecialWord(match)) {
          // Holds the extra over plain points: 12 points at multiplier 3 gives a bonus of 24. Each
          // special word in the move adds its own.
          specialWordBonus += fullPoints * (policy.getSpecialWordMultiplier() - 1);
          fullPoints *= policy.getSpecialWordMultiplier();
          mults.Add(policy.getSpecialWordMultiplier());
        }
        setTotal += fullPoints;
        // Without the special-word or set multiplier, this feeds the booster-tile bonus.
        fullyMultipliedScore += match.fullPoints();
      }
      // Connected words multiply by the set size: words worth 10 and 6 sharing a tile give
      // (10+6)*2 = 32, while a lone word counts once.
      endTotal += setTotal * set.Count;
      if(set.Count > 1)
        mults.Add(set.Count);
      if(mMaxIntersections < set.Count) {
        mMaxIntersections = set.Count;
      }
      SocialControl.addConnectedWordCount(set.Count);
    }

    int fullLengthBonus = matcher.getFullLengthCount() * FULL_LENGTH_BONUS;
    // One full row and one full column give 2*100 + 1*200 = 400.
    int intersectionBonus = matcher.getFullLengthIntersectionCount() 
      * FULL_LENGTH_INTERSECTION_BONUS;

    if(fullLengthBonus > 0) {
      bonus.Add(fullLengthBonus);
    }

    if(intersectionBonus > 0) {
      bonus.Add(intersectionBonus);
    }

    mBonusFullLength += fullLengthBonus + intersectionBonus;

    endTotal += fullLengthBonus + intersectionBonus;

    // Best single-move total so far.
    if(mMaxMint < endTotal) {
      mMaxMint = endTotal;
    }

    mScore += endTotal;
    mBaseScore += baseTotal;
    mMultScore += fullyMultipliedScore;


    // Connection bonus is endTotal minus plain multiplied points and the full-length bonus, so it
    // includes the special-word extra; for 10 and 6 connected on slots with multiplier 1 it is 32
    // - 16 = 16.
    core.getDispatcher().getEvent<ScoreUpdateEvent>()
      .setTotal(mScore)
      .setScore(endTotal)
      .setBonus(endTotal - baseTotal)
      .setConnectionBonus(endTotal - fullyMultipliedScore - (fullLengthBonus + intersectionBonus))
      .setFullLengthBonus(fullLengthBonus + intersectionBonus)
      .setBoosterTileBonus(fullyMultipliedScore - baseTotal)
      .setSpecialWordBonus(specialWordBonus)
      .setWordCount(matcher.getMatchedWords().Count)
      .setBaseScores(baseScores)
      .setMultipliers(mults)
      .setAdditionalBonuses(bonus)
      .setUsedWildCard(hasWildCards)
      .notify();

    // Clearing here means the matcher holds nothing of this move once scoring returns.
    matcher.clear();
    return endTotal;
  }

  public int totalScore{ get { return mScore; } }
  public int bonusPoints { get { return mScore - mBaseScore; } }
  public int bonusFullLength { get { return mBonusFullLength; } }
  public int bonusMultiplier { get { return mMultScore - mBaseScore; } }
  /// <summary>
  /// Equals the per-move connection bonus summed over all moves.
  /// </summary>
  public int bonusIntersections { get { return mScore - mMultScore - mBonusFullLength; } }
  public int baseScore { get { return mBaseScore; } }
  public int totalWords { get { return mFoundWords.Count; } }
  public int maxMintScore { get { return mMaxMint; } }
  public int maxIntersections { get { return mMaxIntersections; } }
  public HashSet<MatchInfo> getFoundWords() { return mFoundWords; }
}
