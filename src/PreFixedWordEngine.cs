/*
 * Deals letters in an order fixed in advance, with vowels and consonants spread evenly through the
 * queue rather than corrected at deal time. build takes the same preload or random-dictionary pool
 * as the balancing engine. It then sorts the shuffled pool into vowels and consonants and
 * interleaves them, so each stretch of the queue stays close to the pool's overall ratio of
 * consonants to vowels. getNextLetter serves and records the front letter, and rebuilds with no
 * flags when the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class PreFixedWordEngine : WordEngine {

    private const int EXTRA_LETTERS = 10;
    private const float VOWEL_PROBABILITY = 0.5f;
    private const float IMBALANCE_THRESH_LOWER = 0.35f;
    private const float IMBALANCE_THRESH_UPPER = 0.51f;

    private const int HYPOVOWEL = -1;
    private const int HYPERVOWEL = 1;
    private const int NORMALVOWEL = 0;

    private readonly string[] VOWELS = { "A", "E", "I", "O", "U" };
    private readonly string[] CONSONANTS = { "B", "C", "D", "F", "G", "H", "J", "K", "L", "M", "N", "P", "R", "S", "T", "W", "Y" };
    private readonly string[] FIRSTTIME_LETTERS = { "t", "o", "p", "s", "n" };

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

    public PreFixedWordEngine()
    {
        mRemainLetters = new List<string>();
        mVowels = new HashSet<string>();
        mRand = new System.Random(Random.Range(100, 10000));

        mVowels.Add("a");
        mVowels.Add("e");
        mVowels.Add("i");
        mVowels.Add("o");
        mVowels.Add("u");
    }

    private void reset()
    {
        mRemainLetters.Clear();
        mVowelsStarved = mConsonantsStarved = 0;
    }

    protected override void build(int flags, string preload)
    {
        reset();
        mFlags = flags;
        mCount = preload.Length;

        mInitialLetters = new StringBuilder(mCount);
        mServedLetters = new StringBuilder(mCount);

        for (int i = 0; i < preload.Length; i++)
        {
            string letter = preload.Substring(i, 1).ToLower();
            mRemainLetters.Add(letter);
            mInitialLetters.Append(letter);
        }
    }
    
    protected override void build(int flags)
    {
        reset();
        mFlags = flags;
        // For example, mRows 4 and mCols 5 give 2·4·5+10 = 50 letters.
        mCount = 2 * mRows * mCols + EXTRA_LETTERS;

        string[] words = WordSource.instance.words;
        List<string> letterList = new List<string>();

        mInitialLetters = new StringBuilder(mCount);
        mServedLetters = new StringBuilder(mCount);

        // Whole words are added, so the list overshoots mCount; the loop below trims it back to
        // exactly mCount letters.
        while (letterList.Count <= mCount)
        {
            int index = mRand.Next(words.Length);
            string word = words[index].Trim();

            // Up to seven redraws look for a word that keeps the pool balanced; the last word
            // drawn is used regardless.
            for (int i = 0; i < 7 && !isBalanced(word, letterList); i++)
            {
                index = mRand.Next(words.Length);
                word = words[index].Trim();
            }
            for (int j = 0; j < word.Length; j++)
            {
                letterList.Add(word.Substring(j, 1));
            }
        }

        while (letterList.Count > mCount)
        {
            letterList.RemoveAt(letterList.Count - 1);
        }

        // First-time letters go in ahead of the interleaved pool, so they are served first and in
        // this order.
        if ((flags & FLAG_FIRST_TIME) != 0)
        {
            for (int i = 0; i < FIRSTTIME_LETTERS.Length; i++)
            {
                mRemainLetters.Add(FIRSTTIME_LETTERS[i]);
                mInitialLetters.Append(FIRSTTIME_LETTERS[i]);
            }
        }

        List<string> vowelList = new List<string>();
        List<string> consonantList = new List<string>();
        // Taking letters at random indexes shuffles the pool while sorting it, so each of the two
        // lists is in random order.
        while (letterList.Count > 0)
        {
            int index = mRand.Next(letterList.Count);
            string letter = letterList[index];
            if (mVowels.Contains(letter.ToLower()))
            {
                vowelList.Add(letter);
            }
            else
            {
                consonantList.Add(letter);
            }
            letterList.RemoveAt(index);
        }
        // This is the target number of consonants per vowel for the whole pool; for example, 30
        // consonants and 20 vowels give 1.5.
        float ratio = (float)consonantList.Count / vowelList.Count;
        float curConsonant = 1;
        float curVowel = 1;

        Debug.Log("CV Ratio is " + ratio);

        // Both counters start at 1, and each pick takes the kind that moves the running ratio
        // toward the target. With a target of 1.5 the trace runs: 1/1 gives a consonant, 2/1 a
        // vowel, 2/2 a consonant, 3/2 a vowel, 3/3 a consonant, 4/3 a consonant and 5/3 a vowel,
        // so the queue begins C V C V C C V.
        while (vowelList.Count > 0 && consonantList.Count > 0)
        {
            float curRatio = curConsonant / curVowel;
            if (curRatio < ratio)
            {
                mRemainLetters.Add(consonantList[0]);
                mInitialLetters.Append(consonantList[0]);
                consonantList.RemoveAt(0);
                curConsonant++;
            }
            else
            {
                mRemainLetters.Add(vowelList[0]);
                mInitialLetters.Append(vowelList[0]);
                vowelList.RemoveAt(0);
                curVowel++;
            }
        }
        // Once one list runs out, whatever is left in the other list is appended in its current
        // order.
        while (vowelList.Count > 0)
        {
            mRemainLetters.Add(vowelList[0]);
            mInitialLetters.Append(vowelList[0]);
            vowelList.RemoveAt(0);
            curVowel++;
        }
        while (consonantList.Count > 0)
        {
            mRemainLetters.Add(consonantList[0]);
            mInitialLetters.Append(consonantList[0]);
            consonantList.RemoveAt(0);
            curVowel++;
        }
    }

    public override string getNextLetter(List<TileControl> activeTiles, List<TileControl> nextTiles)
    {
        List<string> activeLetters = getLetters(activeTiles, nextTiles);
                
        // The refill passes flag 0, so the first-time letters are not added again.
        if (mRemainLetters.Count == 0)
        {
            build(0);
        }

        // The queue is read only from its front, so letters are served in the order build fixed.
        // Each served letter is also logged in lowercase for getServedLetters.
        string ret = mRemainLetters[0].ToUpper();
        mRemainLetters.RemoveAt(0);

        mRemoved++;
        mServedLetters.Append(ret.ToLower());

        return ret;
    }

    public override string getInitialLetters()
    {
        return mInitialLetters.ToString();
    }

    public override string getServedLetters()
    {
        return mServedLetters.ToString();
    }

    private int vowelCount(List<string> activeLetters)
    {
        int vowelCount = 0;
        foreach (string letter in activeLetters)
        {
            if (mVowels.Contains(letter.ToLower()))
            {
                vowelCount++;
            }
        }
        return vowelCount;
    }

    private bool isBalanced(string word, List<string> current)
    {
        return checkImbalance(word, current) == NORMALVOWEL;
    }
    private int checkImbalance(string word, List<string> current)
    {
        if (current.Count == 0)
        {
            return NORMALVOWEL;
        }
        float vowels = vowelCount(current);
        for (int i = 0; i < word.Length; i++)
        {
            if (mVowels.Contains(word.Substring(i, 1).ToLower()))
            {
                vowels++;
            }
        }
        // This is the share of vowels in current plus word. For example, 3 vowels in 10 letters
        // plus 'ant' give 4/13 ≈ 0.31, which is below 0.35 and so HYPOVOWEL. Only build uses this
        // result, through isBalanced.
        float vowelRatio = vowels / (word.Length + current.Count);
        return (vowelRatio < IMBALANCE_THRESH_LOWER) ? HYPOVOWEL
                : ((vowelRatio > IMBALANCE_THRESH_UPPER) ? HYPERVOWEL
                : NORMALVOWEL);
    }

    private void dumpRemaining()
    {
        StringBuilder sb = new StringBuilder();
        foreach (string letter in mRemainLetters)
        {
            sb.Append(letter);
        }
        Debug.Log(sb.ToString());
    }

    public override void dumpStats()
    {
        Debug.Log("Vowels Starved: " + mVowelsStarved);
        Debug.Log("Consonants Starved: " + mConsonantsStarved);
    }
}
