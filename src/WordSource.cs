/*
 * Scene-persistent singleton that loads a word list into a case-insensitive dictionary in Awake
 * and scores letters with the Bigrams.POINTS table. Later duplicate instances destroy themselves.
 * Its WordInfo computes and caches its own points from that table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WordSource : MonoBehaviour {
  public class WordInfo {
    public string word;
    public int points;
    public List<string> tags;

    public WordInfo(string word, string tag) {
      this.word = word;
      this.tags = new List<string>();
      addTag(tag);
    }

    public void addTag(string tag) {
      tags.Add(tag);
    }

    public int updatePoints() {
      // Zero means not computed, so a word with no scoring letters is recounted each call.
      if(points == 0) {
        char[] letters = word.ToLower().ToCharArray();
        foreach(char c in letters) {
          // Letters map by offset from 'a' (97): "cab" reads entries 2, 0 and 1; upper case was
          // lowered, and characters outside the table add nothing.
          int index = c - 97;
          if(index >= 0 && index < Bigrams.POINTS.Length) {
            points += Bigrams.POINTS[index];
          } 
        }
      }

      return points;
    }

    public WordInfo copy() {
      // Tags are replaced by a copy of the source's list, dropping the tag the constructor added.
      return new WordInfo(word, TAG_DEFAULT) {
        points = this.points,
        tags = new List<string>(this.tags)
      };
    }
  }

  public TextAsset defaultWordList;
  public static WordSource instance = null;
  public string[] words;
  public Dictionary<string, WordInfo> dictionary;
  private const string TAG_DEFAULT = "tag_default";
  public const int MIN_WORD_LENGTH = 3;

  void Awake() {
    if (instance == null) {
      DontDestroyOnLoad (this.gameObject);
      instance = this;
      loadDefault();
    } else if (instance != this) {
      Destroy (this.gameObject);
    }
  }

  private void loadDefault() {
    words = defaultWordList.text.Split('\n');
    dictionary = new Dictionary<string, WordInfo>();
    foreach(string s in words) {
      // Keys are trimmed and lower-cased, but the stored word keeps its case. Blank lines are
      // skipped; a repeated word makes Add throw.
      if (s.Trim().Length == 0) continue;
      dictionary.Add(s.Trim().ToLower(), new WordInfo(s.Trim(),TAG_DEFAULT));
    }
    // The first count includes blank lines.
    print("Loaded " + words.Length + " words, unique " + dictionary.Count);
  }

  public bool hasWord(string word) {
    return dictionary.ContainsKey(word.ToLower());
  }

  public WordInfo getInfo(string word) {
    if(hasWord(word)) {
      return dictionary[word.ToLower()];
    }
    return null;
  }

  public static int getPoints(string letters) {
    // Null or empty input scores 0 before any lowering.
    if(letters == null || letters.Length == 0)
      return 0;

    int points = 0;
    char[] chars = letters.ToLower().ToCharArray();
    foreach(char c in chars) {
      int index = c - 97;
      if(index >= 0 && index < Bigrams.POINTS.Length) {
        points += Bigrams.POINTS[index];
      }
    }
    return points;
  }
}
