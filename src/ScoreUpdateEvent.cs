/*
 * Collects the breakdown of one scoring step: totals, named bonuses, per-word lists and a wildcard
 * flag. Listeners read these before notify's reset clears them. Each named bonus setter also adds
 * one to bonusCount when its points are positive.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreUpdateEvent : GameEvent
{
	private int total;
	private int score;
	private int bonus;
	private int wordCount;
	/// <summary>
	/// Counts positive named bonuses set since the last clear. It ranges from 0 to 4 when each
	/// setter is called once, but a setter called twice with positive points counts twice.
	/// </summary>
	private int bonusCount;
	private int connectionBonus;
	private int fullLengthBonus;
	private int boosterTileBonus;
	private int specialWordBonus;

	/// <summary>
	/// The lists are stored as given, so later changes by the caller show through to listeners.
	/// </summary>
	private List<int> baseScores;
	private List<int> multipliers;
	private List<int> additionals;
	
	private bool usedWildcard;

	public ScoreUpdateEvent()
	{
	}

	public ScoreUpdateEvent setTotal(int total)
	{
		this.total = total;
		return this;
	}

	public ScoreUpdateEvent setScore(int score)
	{
		this.score = score;
		return this;
	}

	public ScoreUpdateEvent setBonus(int bonus)
	{
		this.bonus = bonus;
		return this;
	}

	public ScoreUpdateEvent setWordCount(int count)
	{
		wordCount = count;
		return this;
	}

	public ScoreUpdateEvent setConnectionBonus(int points)
	{
		connectionBonus = points;
		// For example, setConnectionBonus(50) followed by setFullLengthBonus(0) leaves bonusCount
		// at 1.
		if (points > 0) {
			bonusCount++;
		}
		return this;
	}

	public ScoreUpdateEvent setFullLengthBonus(int points)
	{
		fullLengthBonus = points;
		if (points > 0) {
			bonusCount++;
		}
		return this;
	}

	public ScoreUpdateEvent setBoosterTileBonus(int points)
	{
		boosterTileBonus = points;
		if (points > 0) {
			bonusCount++;
		}
		return this;
	}

	public ScoreUpdateEvent setSpecialWordBonus(int points)
	{
		specialWordBonus = points;
		if (points > 0) {
			bonusCount++;
		}
		return this;
	}

	public ScoreUpdateEvent setBaseScores(List<int> scores)
	{
		baseScores = scores;
		return this;
	}

	public ScoreUpdateEvent setMultipliers(List<int> multipliers)
	{
		this.multipliers = multipliers;
		return this;
	}
	
	public ScoreUpdateEvent setAdditionalBonuses(List<int> additionals)
	{
		this.additionals = additionals;
		return this;
	}
	
	public ScoreUpdateEvent setUsedWildCard(bool used)
	{
		usedWildcard = used;
		return this;
	}

	public int getTotal()
	{
		return total;
	}

	public int getScore()
	{
		return score;
	}
	
	public int getBonus()
	{
		return bonus;
	}

	public int getWordCount()
	{
		return wordCount;
	}

	public int getBonusCount()
	{
		return bonusCount;
	}

	/// <summary>
	/// Throws if setBaseScores has not been called since the last clear, because the list is then
	/// null.
	/// </summary>
	public int getTotalBaseScore()
	{
		int total = 0;
		foreach (int val in getBaseScores()) {
			total += val;
		}
		return total;
	}

	public int getConnectionBonus()
	{
		return connectionBonus;
	}

	public int getFullLengthBonus()
	{
		return fullLengthBonus;
	}

	public int getBoosterTileBonus()
	{
		return boosterTileBonus;
	}

	public int getSpecialWordBonus()
	{
		return specialWordBonus;
	}

	public List<int> getBaseScores()
	{
		return baseScores;
	}
	
	public List<int> getMultipliers()
	{
		return multipliers;
	}
	
	public List<int> getAdditionals()
	{
		return additionals;
	}

	public bool didUseWildCard() 
	{
		return usedWildcard;
	}
	
	public override void clear()
	{
		score = 0;
		bonus = 0;
		wordCount = 0;
		bonusCount = 0;
		usedWildcard = false;
		
		connectionBonus = fullLengthBonus = boosterTileBonus = specialWordBonus = 0;
		
		// total is not cleared, so it carries over between notifications unlike the other fields.
		baseScores = multipliers = null;
		additionals = null;
	}
}
