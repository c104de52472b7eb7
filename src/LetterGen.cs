/*
 * Letter generator contract: build a pool, insert or preset letters, then draw one per call.
 */
using System.Collections.Generic;

public interface LetterGen {
  void build(int count, string initialLetters);
  void insert(string letters, int position, bool shuffle);
  void preset(string letters);
  string getNextLetter(List<TileControl> boardTiles, List<LetterInfo> previewLetters);
}
