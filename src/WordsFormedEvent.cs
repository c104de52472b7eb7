/*
 * Summarises a matcher after a move: whether new words appeared, how many matched words exist, and
 * the largest cluster among the new matches. All three are computed by computeStats.
 */
using System.Collections.Generic;
using UnityEngine;

public class WordsFormedEvent : GameEvent
{
	private int maxClusterSize;
	private int wordCount;
	private bool newWordsFormed;
	
	public WordsFormedEvent()
	{
	}

	public WordsFormedEvent computeStats(WordMatcher matcher)
	{
		maxClusterSize = 0;
		foreach (List<TileControl> cluster in matcher.getNewMatchedTiles()) {
			// Each cluster's size is looked up through its first tile, so an empty cluster would
			// throw.
			int clusterSize = matcher.getClusterSize(cluster[0]);
			if (maxClusterSize < clusterSize) {
				maxClusterSize = clusterSize;
			}
		}
		newWordsFormed = matcher.hasNewMatches();
		wordCount = matcher.getMatchedWords().Count;
		return this;
	}

	public bool hasNewWords()
	{
		return newWordsFormed;
	}

	public int getWordCount()
	{
		return wordCount;
	}

	public int getMaxClusterSize()
	{
		return maxClusterSize;
	}

	public override void clear()
	{
		maxClusterSize = 0;
		newWordsFormed = false;
		wordCount = 0;
	}
}
