/*
 * Holds one tile's letter, its points and a slot multiplier that starts at 1. Points are given by
 * the caller or scored by the word provider, and a wildcard is the "?" letter with wildCardSet
 * true.
 */
using UnityEngine;
using System;

public class LetterInfo {
    public const string WILDCARD_LETTER = "?";

    public string letter;
    public int points;
    public int slotMultiplier;
    public bool wildCardSet = false;

    public LetterInfo (string letter) {
        this.letter = letter;
        this.points = WordManager.instance.getWordProvider ().getPoints (letter);
        this.slotMultiplier = 1;
    }

    public LetterInfo (string letter, int points) {
        this.letter = letter;
        this.points = points;
        this.slotMultiplier = 1;
    }

    public static LetterInfo makeWildCard (int points) {
        return new LetterInfo (WILDCARD_LETTER, points) { wildCardSet = true };
    }

    public bool isWildCard () {
        return letter.Equals(WILDCARD_LETTER);
    }
}
