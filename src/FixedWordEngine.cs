/*
 * Deals letters one at a time from a queue built in advance, while steering the share of vowels on
 * the board into the 35–51% range. build fills the queue either from a preload string or from
 * random dictionary words, trimmed to 2·mRows·mCols+10 letters and shuffled, with the fixed
 * first-time letters optionally placed in front. getNextLetter tests whether the front letter
 * would leave the active and next tiles too short of vowels or too full of them. If so, it takes
 * the first letter of the needed kind from anywhere in the queue, or makes one up when none is
 * left. An empty queue is rebuilt with no flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class FixedWordEngine : WordEngine {

	private const int EXTRA_LETTERS = 10;
	private const float VOWEL_PROBABILITY 		= 0.5f; 
	private const float IMBALANCE_THRESH_LOWER 	= 0.35f;
	private const float IMBALANCE_THRESH_UPPER 	= 0.51f;

	private const int HYPOVOWEL 				= -1;
	private const int HYPERVOWEL				= 1;
	private const int NORMALVOWEL				= 0;

	private readonly string[] VOWELS = {"A", "E", "I", "O", "U"};
	private readonly string[] CONSONANTS = {"B", "C", "D", "F", "G", "H", "J", "K", "L", "M", "N", "P", "R", "S", "T", "W", "Y"};
	private readonly string[] FIRSTTIME_LETTERS = {"t", "o", "p", "s", "n"};

	List<string> mRemainLetters;
	HashSet<string> mVowels;

	private int mCount;
	private int mRemoved;
	private System.Random mRand;
	private StringBuilder mInitialLetters;
	private StringBuilder mServedLetters;

	private int mFlags;

	private int mVowelsStarved;
	private int mConsonantsStarved;

	public FixedWordEngine() {
		mRemainLetters = new List<string>();
		mVowels = new HashSet<string>();
		mRand = new System.Random(Random.Range(100, 10000));

		mVowels.Add("a");
		mVowels.Add("e");
		mVowels.Add("i");
		mVowels.Add("o");
		mVowels.Add("u");
	}

	private void reset() {
		mRemainLetters.Clear();
		mVowelsStarved = mConsonantsStarved = 0;
	}

	protected override void build(int flags, string preload) {
		reset();
		mFlags = flags;
		mCount = preload.Length;

		mInitialLetters = new StringBuilder(mCount);
		mServedLetters = new StringBuilder(mCount);

		for (int i = 0; i < preload.Length; i++) {
			string letter = preload.Substring(i, 1).ToLower();
			mRemainLetters.Add(letter);
			mInitialLetters.Append(letter);
		}
	}
	protected override void build(int flags) {
		reset();
		mFlags = flags;
		// For example, mRows 4 and mCols 5 give 2·4·5+10 = 50 letters.
		mCount = 2 * mRows * mCols + EXTRA_LETTERS;

		string[] words = WordManager.instance.getWordProvider().words;
		List<string> letterList = new List<string>();

		mInitialLetters = new StringBuilder(mCount);
		mServedLetters = new StringBuilder(mCount);

		// Whole words are added, so the list overshoots to mCount+1 or more letters; the loop
		// below trims it back to exactly mCount.
		while (letterList.Count <= mCount) {
			int index = mRand.Next(words.Length);
			string word = words[index].Trim();

			// Up to seven redraws look for a word that keeps the pool's vowel ratio in range. The
			// last word drawn is used even if it is still unbalanced.
			for (int i = 0; i < 7 && !isBalanced(word, letterList); i++) {
				index = mRand.Next(words.Length);
				word = words[index].Trim();
			}
			for (int j = 0; j < word.Length; j++) {
				letterList.Add(word.Substring(j, 1));
			}
		}

		while (letterList.Count > mCount) {
			letterList.RemoveAt(letterList.Count - 1);
		}

		// FLAG_FIRST_TIME puts the fixed first-time letters ahead of the shuffled pool.
		if ((flags & FLAG_FIRST_TIME) != 0) {
			for (int i = 0; i < FIRSTTIME_LETTERS.Length; i++) {
				mRemainLetters.Add(FIRSTTIME_LETTERS[i]);
				mInitialLetters.Append(FIRSTTIME_LETTERS[i]);
			}
		}

		string lastLetter = null;
		while (letterList.Count > 0) {
			int index = mRand.Next(letterList.Count);
			string letter = letterList[index];
			// Up to five redraws try to avoid placing the same letter twice in a row; if every
			// redraw matches, the repeat is kept.
			if (lastLetter != null && lastLetter.Equals(letter)) {
				for (int i = 0; i < 5 && lastLetter.Equals(letter); i++) {
					index = mRand.Next(letterList.Count);
					letter = letterList[index];
				}
			}
			mRemainLetters.Add(letter);
			mInitialLetters.Append(letter);
			letterList.RemoveAt(index);
			lastLetter = letter;
		}
	}

	public override string getNextLetter(List<TileControl> activeTiles, List<TileControl> nextTiles) {
		List<string> activeLetters = getLetters(activeTiles, nextTiles);
		int i;
		string ret = null;

		int status = HYPOVOWEL;

		if (mRemainLetters.Count == 0) {
			build(0);
		}

		// While the first five letters are served in first-time mode, balancing is skipped, so
		// they come out in their fixed order.
		if ((mFlags & FLAG_FIRST_TIME) == FLAG_FIRST_TIME 
			&& mRemoved < FIRSTTIME_LETTERS.Length) {
			status = NORMALVOWEL;
		} else {
			// Only the front letter is tested, as a one-letter word against the active letters.
			// For example, 8 active letters with 2 vowels plus 't' give 2/9 ≈ 0.22, which is below
			// 0.35 and so HYPOVOWEL.
			status = checkImbalance(mRemainLetters[0], activeLetters);
		}

		if (status == HYPOVOWEL) {
			mVowelsStarved++;
		} else if (status == HYPERVOWEL) {
			mConsonantsStarved++;
		}

		if (mRemainLetters.Count > 0) {
			if (status != NORMALVOWEL) {
				bool found = false;
				for (i = 0; i < mRemainLetters.Count; i++) {
					bool isVowel = mVowels.Contains(mRemainLetters[i].ToLower());
					if ((status == HYPOVOWEL && isVowel)
						|| (status == HYPERVOWEL && !isVowel)) {
						found = true;
						break;
					}
				}
				if (found) {
					ret = mRemainLetters[i].ToUpper();
					mRemainLetters.RemoveAt(i);
				} else {
					// No letter of the needed kind is left in the queue, so a random one is made
					// up and the queue is left unchanged.
					int j = 0;
					if (status < 0) {
						j = mRand.Next(VOWELS.Length);
						ret = VOWELS[j];
					} else {
						j = mRand.Next(CONSONANTS.Length);
						ret = CONSONANTS[j];
					}
				}
			} else {
				ret = mRemainLetters[0].ToUpper();
				mRemainLetters.RemoveAt(0);
			}
		}

		mRemoved++;
		mServedLetters.Append(ret.ToLower());

		return ret;
	}

	public override string getInitialLetters() {
		return mInitialLetters.ToString();
	}

	public override string getServedLetters() {
		return mServedLetters.ToString();
	}

	private int vowelCount(List<string> activeLetters) {
		int vowelCount = 0;
		foreach(string letter in activeLetters) {
			if (mVowels.Contains(letter.ToLower())) {
				vowelCount++;
			}
		}
		return vowelCount;
	}

	private bool isBalanced(string word, List<string> current) {
		return checkImbalance(word, current) == NORMALVOWEL;
	}
	private int checkImbalance(string word, List<string> current) {
		if (current.Count == 0) {
			return NORMALVOWEL;
		}
		float vowels = vowelCount(current);
		for (int i = 0; i < word.Length; i++) {
			if (mVowels.Contains(word.Substring(i, 1).ToLower())) {
				vowels++;
			}
		}
		// This is the share of vowels across current plus word; below 0.35 calls for a vowel and
		// above 0.51 for a consonant. An empty current list always counts as balanced, which also
		// lets the first word of build through.
		float vowelRatio = vowels / (word.Length + current.Count);
		return (vowelRatio < IMBALANCE_THRESH_LOWER) ? HYPOVOWEL
				: ((vowelRatio > IMBALANCE_THRESH_UPPER) ? HYPERVOWEL
				: NORMALVOWEL);
	}

	private void dumpRemaining() {
		StringBuilder sb = new StringBuilder();
		foreach(string letter in mRemainLetters) {
			sb.Append(letter);			
		}
		Debug.Log(sb.ToString());
	}

	public override void dumpStats() {
		Debug.Log("Vowels Starved: " + mVowelsStarved);
		Debug.Log("Consonants Starved: " + mConsonantsStarved);
	}
}
