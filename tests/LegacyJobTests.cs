/*
 * Plays the older board through the host by typing text commands, such as wait, drag (from row and
 * column to row and column) and press, and checks the screen text each command returns along with
 * the saved prefs and files. Each test starts a scene first. Some tests also work on the board
 * object directly: they place tiles, force game over, or swap its private random source through
 * reflection, so as to set up cases that normal dealing would not reach.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The legacy board: the older board (BoardControl) with its three lessons, played through the host.
/// </summary>
public class LegacyJobTests : GameTest {
    [Fact]
    public void LessonsPlaceTheirTilesAcceptTheExpectedMovesAndMarkTheTutorialComplete() {
        start("scene_legacy_lessons");
        Assert.Contains("Move 'A' to form a word", type("wait 1"));
        Assert.Contains("1   P*  L*  A*  Y*", type("drag 0 2 1 2"));
        Assert.Contains("Move 'R' to form two connected words", type("press mint"));
        Assert.Contains("0   .   .   R*  A*  Y*", type("drag 1 0 0 2"));
        Assert.Contains("0   .   .   R*  A*  Y*", type("drag 0 2 4 0")); // the moved R stays until minted
        Assert.Contains("Move 'D' elsewhere", type("press mint"));
        Assert.Contains("1   E*  A*  S*  Y*", type("drag 1 4 3 4"));
        type("press mint");
        Assert.Contains("== scene_main ==", type("wait 2"));
        Assert.Contains("int tutorial-completed=1", file("PlayerPrefs.txt"));
    }

    [Fact]
    public void AMintedWordScoresAndGameOverSpellsItsLinesAndKeepsTheHighScore() {
        start("scene_legacy");
        type("wait 1");
        // A first game deals T, O, P first: line them up on the bottom row.
        for (int i = 0; i < 3; i++) {
            string letter = "TOP".Substring(i, 1);
            // The row and column come from the tile's own slot, so the drag works wherever the
            // deal put the letter; First throws if no slotted tile carries that letter.
            TileControl tile = Engine.allObjects.Select(go => go.GetComponent<TileControl>())
                .First(t => t != null && t.slot != null && t.letterInfo.letter == letter);
            // Each letter goes to row 4, column i: T to 4 0, O to 4 1, P to 4 2.
            type("drag " + tile.slot.row + " " + tile.slot.col + " 4 " + i);
        }
        Assert.Contains("4   T*  O*  P* ", Host.screen());
        type("press mint");
        // Takes the first line starting with "  score: " (nine characters) and parses the rest, so
        // "  score: 10" gives 10.
        int score = int.Parse(type("wait 2").Split('\n').First(l => l.StartsWith("  score: ")).Substring(9));
        Assert.Equal(10, score);

        // The wait below then shows the game-over board, which spells GAME on row 1 and OVER on
        // row 2.
        find<BoardControl>().forceGameOver = true;
        string over = type("wait 2");
        Assert.Contains("1   G   A   M   E", over);
        Assert.Contains("2   .   O   V   E   R", over);

        // A fresh start reloads saved data: the high score equals the minted score, and the word
        // is kept in lower case.
        start("scene_legacy");
        Assert.Equal(score, DataManager.instance.localProvider.getHighScore());
        Assert.Contains("top", file("MyWords.txt"));
    }

    // A random source whose every pick is the last row or column.
    class LastPick : System.Random {
        /// <summary>
        /// With five rows or columns every pick is 4.
        /// </summary>
        public override int Next(int maxValue) { return maxValue - 1; }
    }

    [Fact]
    public void WhenEveryRandomPickMissesTheScanPlacesTheNewTileInOneCellOnly() {
        start("scene_legacy");
        type("wait 1");
        BoardControl board = find<BoardControl>();
        board.removeAllTiles();
        for (int r = 0; r < 5; r++)
            for (int c = 0; c < 5; c++)
                if (!(r == 1 && c == 1) && !(r == 3 && c == 2)) board.placeTile("X", r, c);
        // With every other cell filled, the only empty cells are (1,1) and (3,2), and every pick
        // now lands on the taken (4,4). The asserts expect the freed (0,0) to get the new tile and
        // (3,2) to stay empty.
        typeof(BoardControl).GetField("mRand", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(board, new LastPick());
        type("drag 0 0 1 1");
        Assert.NotNull(board.getTile(0, 0));
        Assert.Null(board.getTile(3, 2));
    }

    [Fact]
    public void AFullRowWordIsCheeredWhileTheClockWaitsAndThenMints() {
        Host.start("scene_legacy");
        // The mode is set after the scene loads but before the first frame, so the board starts
        // timed.
        DataManager.instance.config.playMode = BoardConfig.PlayMode.TIMED;
        Host.run(Host.FRAME);
        type("wait 1");
        BoardControl board = find<BoardControl>();
        for (int c = 0; c < 4; c++) board.placeTile("PEND".Substring(c, 1), 4, c);
        board.placeTile("S", 3, 4);
        // PEND on row 4 plus S dragged to (4,4) spells PENDS across all five columns.
        string s = type("drag 3 4 4 4");
        Assert.Contains("encouragementTitle: GOOD GOING!", s);
        Assert.Contains("encouragementText: Your word covered a full row!", s);
        // The clock waits while the pop-up shows, then runs on.
        Assert.Contains("moves: 119 SECONDS", type("wait 1"));
        s = type("wait 2");
        Assert.DoesNotContain("GOOD GOING!", s);
        Assert.Contains("moves: 117 SECONDS", s);
        type("press mint");
        Assert.Contains("score: 118", type("wait 2"));
    }
}
