/*
 * Tracks scoring on a word board. init sets the board size and builds the letter source, and
 * scoreMatches turns a WordMatcher's results into points while keeping running totals. The query
 * members report those totals along with the longest and highest-scoring found words. Subclasses
 * decide how letters are chosen and served. The matcher is created once per init and cleared both
 * when handed out and after scoring.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;

public abstract class WordEngine
{
	public const int 			INFINITY				    = 1000;
	public const int 			FULL_LENGTH_BONUS		    = 100;
	public const int 			FULL_LENGTH_INTERSECTION_BONUS = 200;
	
	public const int 			FLAG_FIRST_TIME			    = 1;

	/// <summary>
	/// mScore sums the set and full-length points; mBaseScore sums each matched word's fullPoints.
	/// bonusPoints is their difference.
	/// </summary>
	private int	 						mScore;
	private int							mBaseScore;
	private int							mMaxMint;

	/// <summary>
	/// Adding an equal WordInfo again leaves totalWords unchanged.
	/// </summary>
	private HashSet<WordProvider.WordInfo> mFoundWords = new HashSet<WordProvider.WordInfo>();
	
	protected int						mRows;
	protected int						mCols;
	
	private WordMatcher					mMatcher;


	public void init(int r, int c, int flags, string predefined)
	{
		// Only mScore is reset here; the base score, best mint and found words keep their values
		// across repeated init calls.
		mScore = 0;
		mRows  = r;
		mCols  = c;
		mMatcher = new WordMatcher(r, c);

		Debug.Log("Predefined: " + predefined);
		// A non-empty predefined string selects the preload overload of build; null or empty
		// builds without it.
		if (predefined != null && predefined.Length > 0) {
			build(flags, predefined);
		}
		else {
			build(flags);
		}
	}

	public WordMatcher getMatcher()
	{
		// Handed out empty, so the caller starts each move from a cleared matcher.
		mMatcher.clear();
		return mMatcher;
	}
	
	public int scoreMatches(WordMatcher matcher)
	{
		int score = 0;
		foreach (MatchInfo info in matcher.getMatchedWords()) {
			mFoundWords.Add(info.wordInfo);
			// The base score counts each matched word once, apart from the set multiplier applied
			// below.
			mBaseScore += info.fullPoints();
		}

		foreach (HashSet<MatchInfo> set in matcher.getMatchedSets()) {
			// For example, a set of three words worth 4, 5 and 6 adds 15 × 3 = 45.
			int setTotal = 0;
			foreach (MatchInfo word in set) {
				setTotal += word.fullPoints();
			}
			// multiply the score with the number of words in the connected set
			score += setTotal * set.Count;
			SocialControl.addConnectedWordCount(set.Count);
		}
		
		// For example, one full-length word and one full-length intersection add 100 + 200 = 300.
		score += matcher.getFullLengthCount() * FULL_LENGTH_BONUS;
		score += matcher.getFullLengthIntersectionCount() * FULL_LENGTH_INTERSECTION_BONUS;

		matcher.clear();
		
		// mMaxMint is the largest score earned in a single call.
		if (mMaxMint < score) {
			mMaxMint = score;
		}
		
		mScore += score;

		return score;
	}

	public int totalScore {
		get { return mScore; }	
	}

	public int bonusPoints {
		get { return mScore - mBaseScore; }
	}

	public int baseScore {
		get { return mBaseScore; }
	}

	public int totalWords { 
		get { return mFoundWords.Count; }
	}

	public int maxMintScore {
		get { return mMaxMint; }
	}

	public int rowCount {
		get { return mRows; }
	}

	public int colCount {
		get { return mCols; }
	}
	
	public HashSet<WordProvider.WordInfo> getFoundWords()
	{
		return mFoundWords;
	}
	
	public WordProvider.WordInfo getLongestWord()
	{
		WordProvider.WordInfo best = null;
		int length = 0;
		foreach (WordProvider.WordInfo info in mFoundWords) {
			// Returns null when no words were found; on equal lengths the word seen first in set
			// order is kept.
			if (best == null || length < info.word.Length) {
				length = info.word.Length;
				best = info;
			}
		}
		
		return best;
	}
	
	public WordProvider.WordInfo getHighestScoringWord()
	{
		WordProvider.WordInfo best = null;
		int score = 0;
		foreach (WordProvider.WordInfo info in mFoundWords) {
			// The value returned by updatePoints is the ranking score; ties keep the word seen
			// first.
			int newScore = info.updatePoints();
			if (best == null || score < newScore) {
				score = newScore;
				best = info;
			}
		}
		
		return best;
	}

	/// <summary>
	/// Letters of nextTiles come before those of tiles in the result.
	/// </summary>
	public static List<String>	getLetters(List<TileControl> tiles, 
											   List<TileControl> nextTiles)
	{
		List<String> letters = new List<string>();
		foreach (TileControl tile in nextTiles) {
			letters.Add(tile.letterInfo.letter);
		}
		foreach (TileControl tile in tiles) {
			letters.Add(tile.letterInfo.letter);
		}
		return letters;
	}

	public virtual void dumpStats()
	{
	}

	public abstract String getNextLetter(List<TileControl> activeTiles, List<TileControl> nextTiles);
	public abstract String getInitialLetters();
	public abstract String getServedLetters();
	protected abstract void build(int flags);
	protected abstract void build(int flags, string preload);
}
