/*
 * Loads a word list and a special-word list from text assets into a lookup keyed by lower-cased
 * word, and answers case-insensitive lookups. load reads both lists and is called by WordManager
 * in Awake. prepare and getPoints are virtual hooks, and the base getPoints gives 0 for any input.
 * WordInfo is the per-word record, with tags and with points computed on demand through the
 * provider.
 */
using System.Collections.Generic;
using UnityEngine;

public class WordProvider : MonoBehaviour {
  private const string TAG_DEFAULT = "tag_default";
  public const string TAG_SPECIAL = "tag_special";
  public const int MIN_WORD_LENGTH = 3;

  public class WordInfo {
    public string word;
    public string meaning;
    public int points;
    public HashSet<string> tags;
  
    private WordProvider provider;

    public WordInfo(string word, string meaning, string tag, WordProvider provider) {
      this.word = word;
      this.meaning = meaning;
      this.provider = provider;
      this.tags = new HashSet<string>();
      addTag(tag);
    }

    public void addTag(string tag) {
      tags.Add(tag);
    }

    public bool hasTag(string tag) {
      return tags.Contains(tag);
    }

    public int updatePoints() {
      // Zero means not yet computed, so a word that scores 0 is looked up again on each call.
      if(points == 0) {
        points = provider.getPoints(word);
      }

      return points;
    }

    public WordInfo copy() {
      // The constructor adds the default tag, but the initializer replaces tags with a copy of the
      // source's, so the copy holds exactly the source's tags.
      return new WordInfo(word, meaning, TAG_DEFAULT, provider) {
        points = this.points,
        tags = new HashSet<string>(this.tags)
      };
    }
  }

  public TextAsset defaultWordList;
  public TextAsset specialWords;
  public string[] words;
  public string[] specials;
  public Dictionary<string, WordInfo> dictionary;

  public virtual void load() {
    loadDefault();
    loadSpecials();
  }

  public virtual void prepare() {
  }
  
  private void loadDefault() {
    // Lines are split on newline and trimmed, which also drops a trailing carriage return.
    words = defaultWordList.text.Split('\n');
    dictionary = new Dictionary<string, WordInfo>();
    string[] parts;
    for(int i = 0; i < words.Length; i++) {
      string line = words[i].Trim();
      if(line.Length > 0) {
        if(line != null && (parts = line.Trim().Split('|')).Length >= 2) {
          // A line like "Cat|a small animal" gives key "cat" with that meaning; parts after the
          // second are dropped, and Add throws on a repeated word.
          string word = parts[0].Trim().ToLower();
          WordInfo info = new WordInfo(word, parts[1],
           TAG_DEFAULT, this);
          dictionary.Add(word, info);

          // Only this form writes the normalized word back into words; plain lines keep their raw
          // text there.
          words[i] = word;
        } else {
          string key = line.Trim().ToLower();
          dictionary.Add(key, new WordInfo(key, string.Empty, 
            TAG_DEFAULT, this));
        }
      }
    }
    // words.Length counts every line, blank ones included.
    print("Loaded "+ words.Length + " words, unique " + dictionary.Count);
  }

  private void loadDefaultWithAliases() {
    words = defaultWordList.text.Split('\n');
    dictionary = new Dictionary<string, WordInfo>();
    string[] parts;
    List<WordInfo> aliases = new List<WordInfo>();
    for(int i = 0; i < words.Length; i++) {
      string line = words[i].Trim();
      if(line.Length > 0) {
        if(line != null && (parts = line.Trim().Split('|')).Length >= 2) {
          string word = parts[0].Trim().ToLower();
          WordInfo info = new WordInfo(word, parts[1].ToLower(), TAG_DEFAULT, this);
          dictionary.Add(word, info);
          words[i] = word;
          if(info.meaning.StartsWith("@")) {
            aliases.Add(info);
          }
        } else {
          string key = line.Trim().ToLower();
          dictionary.Add(key, new WordInfo(key, string.Empty, TAG_DEFAULT, this));
        }
      }
    }

    int orphan = 0;
    foreach(WordInfo info in aliases) {
      // One pass in list order: "@feline" takes feline's meaning, or keeps "feline" and counts as
      // an orphan when that word is missing.
      info.meaning = info.meaning.Substring(1).ToLower();
      WordInfo wordInfo = getInfo(info.meaning);
      if(wordInfo != null) {
        info.meaning = wordInfo.meaning;
      } else {
        orphan ++;
      }
    }
    print("Aliases " + aliases.Count + " [" + orphan + " orphaned]");
    print("Loaded "+ words.Length + " words, unique " + dictionary.Count);
  }

  private void loadSpecials() {
    // Lines aren't trimmed here; getSpecialWord trims on read.
    specials = specialWords.text.Split('\n');
    print("Loaded " + specials.Length + " special words");
  }

  public string getSpecialWord(int index) {
    // An index past the list gives an empty string; a negative one throws.
    if(index < specials.Length) {
      return specials[index].Trim();
    }
    return string.Empty;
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

  public virtual int getPoints(string letters) {
    return 0;
  }
}
