using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

/// <summary>
/// Dynamic letter gen.
/// This letter generator takes a sample text in the form of some random
/// english words. These words are progressively selected (using probability)
/// and then converted to randomized set of letters and placed forming pool of letters
/// for difficulty level.
/// </summary>
public class DynamicLetterGen : LetterGen {
    const int EXTRA_LETTERS = 10;

    const float VOWEL_PROBABILITY = 0.5f;
    /// <summary>
    /// Use these values to adjust the level of vowel to consonant ratio
    /// </summary>
    const float IMBALANCE_THRESH_LOWER = 0.35f;
    /// <summary>
    /// A vowel share below 0.35 is HYPOVOWEL and above 0.51 is HYPERVOWEL.
    /// </summary>
    const float IMBALANCE_THRESH_UPPER = 0.51f;

    /// <summary>
    /// Value indicating the current vowel to consonant distribution
    /// </summary>
    const int HYPOVOWEL = -1;
    const int HYPERVOWEL = 1;
    const int NORMALVOWEL = 0;

    /// <summary>
    /// Vowels used to select a letter when the pool lacks vowels.
    /// </summary>
    readonly string[] VOWELS = new string[]{"A","E","I","O","U"};

    /// <summary>
    /// Consonants used to select a letter, this should be capital letters
    /// as we accept only caplital letters on the board
    /// </summary>
    readonly string[] CONSONANTS = new string[]{"B","C","D","F","G","H","J","K","L","M","N","P","R","S","T","W","Y"};

    List<string> remainLetters;
    HashSet<string> vowels;
    System.Random rand;
    int count;
    int removedCount;
    string initialLetters;

    public DynamicLetterGen () {
        remainLetters = new List<string>();
        vowels = new HashSet<string>();
        // The seed comes from Unity's random, so the letter sequence differs each run.
        rand = new System.Random(UnityEngine.Random.Range(100, 10000));
        // Vowels are stored lower case, so callers lower-case letters before lookup.
        vowels.Add ("a");
        vowels.Add ("e");
        vowels.Add ("i");
        vowels.Add ("o");
        vowels.Add ("u");
    }

    public void reset () {
        remainLetters.Clear ();
        removedCount = 0;
    }

    public void build (int count, string initialLetters) {
        this.count = count;
        this.initialLetters = initialLetters;

        string[] words = WordManager.instance.getWordProvider().words;
        List<string> letters = new List<string>();

        // Whole words are added until the pool exceeds count. The word list must not be empty, or
        // indexing fails.
        while (letters.Count <= count) {
            int index = rand.Next(words.Length);
            string word = words[index].Trim();

            // Up to 7 redraws look for a word that keeps the vowel share balanced. After that, the
            // last word drawn is used anyway.
            for (int iTry = 0; iTry < 7 && !isBalanced(word, letters); iTry++) {
                index = rand.Next(words.Length);
                word = words[index].Trim();
            }

            for (int iChar = 0; iChar < word.Length; iChar++) {
                letters.Add (word.Substring(iChar, 1));
            }

        }

        // The excess letters come from the last word, leaving exactly count letters.
        while (letters.Count > count) {
            letters.RemoveAt (letters.Count - 1);
        }

        // Initial letters are queued before the shuffled pool, so they are dealt first and in
        // order.
        if (initialLetters != null) {
            for (int i = 0; i < initialLetters.Length; i++) {
                remainLetters.Add (initialLetters.Substring (i, 1));
            }
        }

        string prev = null;
        while (letters.Count > 0) {
            int index = rand.Next (letters.Count);
            string letter = letters [index];
			// making sure one letter is not selected twice in succession
            if (prev != null && prev.Equals (letter)) {
				// Up to 5 redraws are tried, so a repeated letter can still follow itself.
				for (int j = 0; j < 5 && prev.Equals (letter); j++) {
					index = rand.Next (letters.Count);
					letter = letters [index];
				}
            }
            // add at the end of the collection
            remainLetters.Add (letter);
            letters.RemoveAt (index);
            prev = letter;
        }
    }

    public void preset (string letters) {
        reset ();
    }

    public void insert (string letters, int position, bool shuffle) {
        List<string> temp = getLetters (letters, shuffle);
        // A position of Count or later appends to the end instead of inserting.
        if (position < remainLetters.Count) {
            remainLetters.InsertRange (position, temp);
            dumpRemaining ();
        }
        else
            remainLetters.AddRange (temp);
    }

    public string getNextLetter (List<TileControl> boardTiles, List<LetterInfo> previewLetters) {
        List<string> fullSet = getLetters (boardTiles, previewLetters);
        int vowelCheck;
        string letter = null;
        int letterIndex = -1;

        // Rebuilding reuses the count from the last build and adds no initial letters.
        if (remainLetters.Count == 0)
            build(count, null);

        // While initial letters are still being dealt, no balance check runs. Because of <=, this
        // covers one draw more than their length.
        if (initialLetters != null && removedCount <= initialLetters.Length) {
            vowelCheck = NORMALVOWEL;
        }
        else {
            // This tests whether the next queued letter would push the vowel share of board and
            // preview letters outside the range.
            vowelCheck = checkImbalance (remainLetters[0], fullSet);
        }

        if (remainLetters.Count != 0) {
            if (vowelCheck != NORMALVOWEL) {
                UnityEngine.Debug.Log ("Imbalance " + vowelCheck);
                bool found = false;
                // Find the first queued letter of the kind that is lacking.
                for (letterIndex = 0;  letterIndex < remainLetters.Count; letterIndex++) {
                    bool isVowel = vowels.Contains (remainLetters[letterIndex].ToLower ());
                
                    if (vowelCheck == HYPOVOWEL && isVowel) {
                        found = true;
                        break;
                    }
                    else if (vowelCheck == HYPERVOWEL && !isVowel) {
                        found = true;
                        break;
                    }
                }
                if (found) {
                    letter = remainLetters[letterIndex].ToUpper ();
                    remainLetters.RemoveAt (letterIndex);
                }
                else {
                    // If the queue has none, a random letter from the fixed lists is returned and
                    // the queue is left unchanged.
                    int index = 0;
                    if (vowelCheck < 0) {
                        index = rand.Next (VOWELS.Length);
                        letter = VOWELS[index];
                    }
                    else {
                        index = rand.Next (CONSONANTS.Length);
                        letter = CONSONANTS[index];
                    }
                }
            }
            else {
                letter = remainLetters[0].ToUpper ();
                remainLetters.RemoveAt (0);
            }
        }
        // This counts every draw, including letters generated from the fallback lists.
        removedCount++;
        return letter;
    }

    /// <summary>
    /// Determines if word is balanced the specified word and current.
    /// </summary>
    /// <returns><c>true</c> if this word is balanced with the current letters; otherwise, <c>false</c>.</returns>
    /// <param name="word">Word</param>
    /// <param name="current">Current letters</param>
    bool isBalanced (string word, List<string> current) {
        return checkImbalance (word, current) == NORMALVOWEL;
    }

    /// <summary>
    /// An empty current set is always normal. For example, 4 current letters with 1 vowel plus "A"
    /// gives 2/5 = 0.4 (normal), while plus "B" gives 1/5 = 0.2 (HYPOVOWEL).
    /// </summary>
    int checkImbalance (string word, List<string> current) {
        if (current.Count == 0) {
            return NORMALVOWEL;
        }
        float vowelRatio = vowelCount(current);
        for (int i = 0; i < word.Length; i++) {
            if (vowels.Contains (word.Substring (i, 1).ToLower ())) {
                vowelRatio++;
            }
        }
        vowelRatio /= (word.Length + current.Count);

        if (vowelRatio < IMBALANCE_THRESH_LOWER)
            return HYPOVOWEL;
        if (vowelRatio > IMBALANCE_THRESH_UPPER)
            return HYPERVOWEL;
        return NORMALVOWEL;
    }

    int vowelCount (List<string> activeLetters) {
        int vowelCount = 0;
        foreach(string letter in activeLetters) {
            if (vowels.Contains (letter.ToLower())) {
                vowelCount++;
            }
        }
        return vowelCount;
    }

    List<string> getLetters (List<TileControl> tiles, List<LetterInfo> previewLetters) {
        List<string> currentSet = new List<string> ();

        if (tiles != null) {
            foreach (TileControl tile in tiles) {
                currentSet.Add (tile.letterInfo.letter);
            }
        }
        if (previewLetters != null) {
            foreach (LetterInfo preview in previewLetters) {
                currentSet.Add (preview.letter);
            }
        }
        return currentSet;
    }

    List<string> getLetters (string letters, bool shuffle) {
        List<string> letterList = new List<string> (letters.Length);
        for (int i = 0; i < letters.Length; i++) {
            letterList.Add (letters.Substring (i, 1));
        }
        if (shuffle) {
            // This is a Fisher–Yates shuffle. Range(i, count) excludes count, so each slot swaps
            // with itself or a later one.
            for (int count = letterList.Count, i = 0; i < count; i++) {
                int select = UnityEngine.Random.Range (i, count);
                string temp = letterList [select];
                letterList [select] = letterList [i];
                letterList [i] = temp;
            }
        }
        return letterList; 
    }

    void dumpRemaining () {
        StringBuilder b = new StringBuilder ();
        foreach (string letter in remainLetters) {
            b.Append (letter);
        }
        UnityEngine.Debug.Log ("Remain letters: " + b.ToString());
    }
}
