/*
 * Collects the words formed during one move and relates them. match looks up a tile run, counts
 * full-length rows and columns, and maps each tile to the matches covering it. From that tile map,
 * a graph links matches that share a tile; the graph sizes a tile's cluster and splits matches
 * into connected sets for scoring. begin or clear must reset the state before each move, since
 * every collection keeps growing until then.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class WordMatcher {
  public enum Direction { LEFT_RIGHT, TOP_BOTTOM };
  public enum FullLengthMatch {NONE, ROW, COL};

  private int mNumRows;
  private int mNumCols;
  private List<MatchInfo> mMatchedWords = new List<MatchInfo>();
  /// <summary>
  /// Tile lists of matches that touch the selected tile or a tile not matched before.
  /// </summary>
  private List<List<TileControl>> mNewlyMatchedTiles = new List<List<TileControl>>();
  /// <summary>
  /// Each tile to every match containing it; the source of the word graph.
  /// </summary>
  private Dictionary<TileControl, List<MatchInfo>> mMatchMap = 
    new Dictionary<TileControl, List<MatchInfo>>();
  /// <summary>
  /// Adjacency between matches sharing a tile, rebuilt from mMatchMap.
  /// </summary>
  private Dictionary<MatchInfo, HashSet<MatchInfo>> mWordGraph =
    new Dictionary<MatchInfo, HashSet<MatchInfo>>();
  private TileControl mSelectedTile;
  private int mFLHorCount;
  private int mFLVerCount;
  private int mFLIntersectionCount;
  public string specialWord;
  public FullLengthMatch isNewFullLengthWord;
  public bool isNewSpecialWord;

  private WordProvider provider;

  public WordMatcher(int rows, int cols) {
    mNumRows = rows;
    mNumCols = cols;
    this.provider = WordManager.instance.getWordProvider();
    if(DataManager.instance.policy.hasSpecialWord()) {
      specialWord = provider.getSpecialWord(DataManager.instance.localProvider.specialDailyWordIndex);
    } else {
      specialWord = string.Empty;
    }
    Debug.Log("Special word is " + specialWord);
  }

  public bool match(List<TileControl> tiles, Direction dir) {
    StringBuilder word = new StringBuilder();
    foreach(TileControl tile in tiles) {
      word.Append(tile.letterInfo.letter);
    }

    // Lookup is case-insensitive; full-length counters update for every match, new or not.
    WordProvider.WordInfo info = provider.getInfo(word.ToString());
    if(info != null) {
      updateFullLengthWord(info, dir);
      MatchInfo matchInfo = new MatchInfo(info, tiles);
      addMapping(matchInfo, tiles, dir);
      mMatchedWords.Add(matchInfo);
      return true;
    }
    return false;
  }

  private void addMapping(MatchInfo info, List<TileControl> tiles, Direction dir) {
    bool hasNew = false;

    foreach (TileControl t in tiles) {
      // after score has been composed, which resets all prior matches; 
      // so each time we check if this tile repeats because the user also 
      // selected it before
      if(t == mSelectedTile || !t.wasMatchedBefore) {
        hasNew |= true;
      }

      if(mMatchMap.ContainsKey(t)) {
        mMatchMap[t].Add(info);
      } else {
        List<MatchInfo> values = new List<MatchInfo>();
        values.Add(info);
        mMatchMap.Add(t, values);
      }
    }

    info.isNew = hasNew;

    if(hasNew) {
      mNewlyMatchedTiles.Add(new List<TileControl>(tiles));
      if(isFullLengthWord(info.wordInfo, dir)) {
        // Only new matches set this, and the last full-length one wins, ROW or COL.
        this.isNewFullLengthWord = (dir == Direction.LEFT_RIGHT) ? FullLengthMatch.ROW : FullLengthMatch.COL;
      }
      bool isSpecial = isSpecialWord(info);
      Debug.Log("Special word: " + info.wordInfo.word + ", " + specialWord + " - " + isSpecial);
      if(isSpecial) {
        isNewSpecialWord = true;
      }
    }
  }

  private void buildWordGraph() {
    mWordGraph.Clear();
    foreach(List<MatchInfo> tileWords in mMatchMap.Values) {
      // Tiles in exactly two matches link them both ways; a tile in one match just registers it
      // with no edges, and a tile in three or more adds nothing.
      if(tileWords.Count == 2) {
        addGraphEntry(tileWords[0], tileWords[1]);
        addGraphEntry(tileWords[1], tileWords[0]);
      } else if(tileWords.Count == 1) {
        addGraphEntry(tileWords[0], null);
      }
    }
  }

  private void addGraphEntry(MatchInfo from, MatchInfo to) {
    if(mWordGraph.ContainsKey(from)) {
      if(to != null)
        mWordGraph[from].Add(to);
    } else {
      HashSet<MatchInfo> values = new HashSet<MatchInfo>();
      if(to != null) {
        values.Add(to);
      }
      mWordGraph.Add(from, values);
    }
  }

  public List<MatchInfo> getMatchedWords() {
    return mMatchedWords;
  }

  public List<List<TileControl>> getNewMatchedTiles() {
    return mNewlyMatchedTiles;
  } 

  public bool hasNewMatches() {
    return mNewlyMatchedTiles.Count > 0;
  }

  public void fillMatches(HashSet<string> target) {
    foreach(MatchInfo info in mMatchedWords) {
      target.Add(info.wordInfo.word);
    }
  }

  public int getClusterSize(TileControl tile) {
    int size = 0;

    if(mMatchMap.ContainsKey(tile)) {
      // The graph is built only when empty, so it keeps its shape until clear or getMatchedSets
      // rebuilds it; matches added after that are not in it.
      if(mWordGraph.Count == 0)
        buildWordGraph();
      LinkedList<MatchInfo> queue = new LinkedList<MatchInfo>(mMatchMap[tile]);
      if(queue.Count > 0) {
        HashSet<MatchInfo> visited = new HashSet<MatchInfo>();
        LinkedList<MatchInfo> unvisited = new LinkedList<MatchInfo>();
        // Breadth-first walk from the tile's first match; with exactly two matches on the tile,
        // the other is reached through their edge. Nodes may be queued twice, but the visited set
        // counts each once.
        unvisited.AddLast(queue.First.Value);
        queue.RemoveFirst();

        while(unvisited.Count > 0) {
          MatchInfo info = unvisited.First.Value;
          unvisited.RemoveFirst();
          visited.Add(info);
          if(mWordGraph.ContainsKey(info)) {
            foreach(MatchInfo m in mWordGraph[info]) {
              if(! visited.Contains(m)) {
                unvisited.AddLast(m);
              }
            }
          }
        }

        size = visited.Count;
      }
    }

    return size;
  }

  public List<HashSet<MatchInfo>> getMatchedSets() {
    buildWordGraph();
    List<HashSet<MatchInfo>> sets = new List<HashSet<MatchInfo>>();
    // Every graph node starts unassigned; each walk removes the nodes it reaches, so A and B
    // sharing a tile plus an isolated C yield {A,B} and {C}.
    LinkedList<MatchInfo> queue = new LinkedList<MatchInfo>(mWordGraph.Keys);

    while(queue.Count > 0) {
      HashSet<MatchInfo> current = new HashSet<MatchInfo>();
      // bfs queue
      LinkedList<MatchInfo> unvisited = new LinkedList<MatchInfo>();
      // start from first element
      unvisited.AddLast(queue.First.Value);
      queue.RemoveFirst();

      while(unvisited.Count > 0) {
        MatchInfo info = unvisited.First.Value;
        unvisited.RemoveFirst();
        current.Add(info);
        queue.Remove(info);

        if(mWordGraph.ContainsKey(info)) {
          foreach(MatchInfo m in mWordGraph[info]) {
            if(! current.Contains(m)) {
              unvisited.AddLast(m);
            }
          }
        }
      }

      if(current.Count > 0) {
        sets.Add(current);
      }
    }
    return sets;
  }

  public void clear() {
    mMatchedWords.Clear();
    mNewlyMatchedTiles.Clear();
    mMatchMap.Clear();
    mWordGraph.Clear();
    mSelectedTile = null;
    isNewSpecialWord = false;
    mFLHorCount = mFLVerCount = mFLIntersectionCount = 0;
    isNewFullLengthWord = FullLengthMatch.NONE;
  }

  public void begin(TileControl selectedTile) {
    // Reset first so the selected tile applies to a fresh move.
    clear();
    mSelectedTile = selectedTile;
  }

  public bool hasFullLengthCol { get { return mFLVerCount > 0; } }
  public bool hasFullLengthRow { get { return mFLHorCount > 0; } }

  public int getFullLengthCount() {
    return mFLHorCount + mFLVerCount;
  }

  public int getFullLengthIntersectionCount() {
    // Each full row crosses each full column, so 2 rows and 1 column give 2 intersections.
    return mFLHorCount * mFLVerCount;
  }

  public bool isSpecialWord(MatchInfo info) {
    // Whole-word, case-insensitive ordinal comparison.
    return info.wordInfo.word.Equals(specialWord, System.StringComparison.OrdinalIgnoreCase);
  }

  private void updateFullLengthWord(WordProvider.WordInfo info, Direction dir) {
    switch(dir) {
      case Direction.LEFT_RIGHT: 
        // A row word is full-length when it spans every column: on a 5-row, 6-column board, 6
        // letters.
        if(info.word.Length == mNumCols)
          mFLHorCount ++;
      break;
      case Direction.TOP_BOTTOM:
        if(info.word.Length == mNumRows)
          mFLVerCount ++;
      break;
    }
  }

  private bool isFullLengthWord(WordProvider.WordInfo info, Direction dir) {
    switch(dir) {
      case Direction.LEFT_RIGHT: 
        return info.word.Length == mNumCols;
      case Direction.TOP_BOTTOM:
        return info.word.Length == mNumRows;
    }
    return false;
  }
}
