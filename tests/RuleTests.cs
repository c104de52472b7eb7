/*
 * Checks the game's rules by loading its real scenes through the host, then driving the resulting
 * objects directly or by typed player commands. The covered rules are word matching, scoring, move
 * and time limits, tile placement, letter dealing, ramp-up and surprise words, save-file checks,
 * event dispatch, theme colours, language loading and the legacy engine. RuleTest supplies the
 * shared steps: start a scene, keep its BoardCore in core, and place, find or drag tiles by row
 * and column on the 5×5 board. board() or begin() must set core before any helper that reads it is
 * used. Tests on saved data mutate the shared LocalDataProvider, save it, edit the files and start
 * a scene again to see what loading kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Rules the jobs rest on, checked on the game's own objects as the host joins them.

/// <summary>Starts the game's scenes with the data a given game would find.</summary>
public abstract class RuleTest : GameTest {
    /// <summary>
    /// Null until board(), begin() or beginTimed() assigns it; put, at, vacantSlot, drag and
    /// session all read it.
    /// </summary>
    protected BoardCore core;

    /// <summary>
    /// These getters go through DataManager.instance on every read instead of caching, so they
    /// follow whichever instance the most recently started scene left current.
    /// </summary>
    protected static LocalDataProvider local { get { return DataManager.instance.localProvider; } }
    protected static BoardPolicy policy { get { return DataManager.instance.policy; } }
    /// <summary>
    /// The cast throws InvalidCastException if the running session is some other BoardSession type.
    /// </summary>
    protected BasicBoardSession session { get { return (BasicBoardSession)core.getSession(); } }

    /// <summary>scene_main once its session has begun and the start tiles have landed; clear takes them off.</summary>
    protected BoardCore board(bool clear = true) {
        start("scene_main");
        // Letting the host run before find gives the session time to begin and the start tiles
        // time to land, so the board that is found is the one a player would see.
        Host.run(0.5f);
        core = find<BoardCore>();
        // Clearing is the default because the tests place exact words at exact cells, and stray
        // start tiles could join their runs.
        if (clear) core.removeAllTiles();
        return core;
    }

    /// <summary>Saves the data of a player about to play the given game, as a finished run leaves it.</summary>
    protected void savedAsGame(int game) {
        start("scene_title");
        // Stores game - 1 because the count holds finished games; savedAsGame(4) stores 3, so the
        // next run is game four.
        local.totalGamesPlayed = game - 1;
        local.save();
    }

    /// <summary>Places a word's tiles from (row, col) rightwards or downwards; cells already holding a tile are shared.</summary>
    protected List<TileControl> put(string word, int row, int col, bool down = false) {
        List<TileControl> tiles = new List<TileControl>();
        for (int i = 0; i < word.Length; i++) {
            // Across, the column advances; down, the row does. For example, put("TEA", 2, 4, down:
            // true) fills (2,4), (3,4) and (4,4).
            int r = down ? row + i : row, c = down ? col : col + i;
            SlotControl slot = core.getSlot(r, c);
            // A filled cell yields its existing tile unchanged, whatever its letter, so crossing
            // words must agree on the shared letter; First throws if no board tile sits in that
            // slot.
            TileControl tile = core.isSlotVacant(slot) ? core.placeTile(new LetterInfo(word.Substring(i, 1)), r, c)
                : core.getBoardTiles().First(t => t.slot == slot);
            tiles.Add(tile);
        }
        return tiles;
    }

    /// <summary>
    /// Returns null for an empty cell, since FirstOrDefault finds no tile in that slot.
    /// </summary>
    protected TileControl at(int row, int col) { return core.getBoardTiles().FirstOrDefault(t => t.slot == core.getSlot(row, col)); }

    /// <summary>
    /// Scans row by row, from (0,0) to (4,4), and returns the first empty cell, or null when all 25
    /// are filled.
    /// </summary>
    protected SlotControl vacantSlot() {
        for (int r = 0; r < 5; r++)
            for (int c = 0; c < 5; c++)
                if (core.isSlotVacant(core.getSlot(r, c))) return core.getSlot(r, c);
        return null;
    }

    /// <summary>Drags a tile to a slot as the player does, then lets a second pass.</summary>
    protected string drag(TileControl tile, SlotControl to) {
        // Sends the move as host text "drag fromRow fromCol toRow toCol" and returns what the host
        // printed, which the session tests search for the moves-left text.
        return type("drag " + tile.slot.row + " " + tile.slot.col + " " + to.row + " " + to.col);
    }

    /// <summary>
    /// Needs at least one tile already on the board and one empty cell; otherwise the index or
    /// vacantSlot's null throws.
    /// </summary>
    protected string dragToVacant() { return drag(core.getBoardTiles()[0], vacantSlot()); }

    protected static string words(WordMatcher matcher) {
        // Matched words are sorted before joining, so the result does not depend on the order the
        // matcher found them; two words give, for example, "cat,tea".
        return string.Join(",", matcher.getMatchedWords().Select(m => m.wordInfo.word).OrderBy(w => w));
    }

    protected static float vowelShare(string letters) {
        // Counts only ASCII vowels; "AEIOU" gives 1, "BCDFG" gives 0, and an empty string gives
        // NaN from 0/0.
        return letters.Count(c => "aeiouAEIOU".IndexOf(c) >= 0) / (float)letters.Length;
    }

    /// <summary>What one scoring step reported, read while the event is live (it resets after notify).</summary>
    protected class ScoreSeen {
        public int score, bonus, connection, fullLength, booster, wordCount;
        public List<int> baseScores, multipliers, additionals;

        /// <summary>
        /// Call this before highlightWordMatches and scoreMatches so the handler is in place when
        /// scoring notifies; each call registers one more handler on the dispatcher.
        /// </summary>
        public static ScoreSeen watch(BoardCore core) {
            ScoreSeen seen = new ScoreSeen();
            core.getDispatcher().register<ScoreUpdateEvent>(e => {
                ScoreUpdateEvent s = (ScoreUpdateEvent)e;
                seen.score = s.getScore(); seen.bonus = s.getBonus(); seen.connection = s.getConnectionBonus();
                seen.fullLength = s.getFullLengthBonus(); seen.booster = s.getBoosterTileBonus();
                seen.wordCount = s.getWordCount(); seen.baseScores = new List<int>(s.getBaseScores());
                seen.multipliers = new List<int>(s.getMultipliers()); seen.additionals = new List<int>(s.getAdditionals());
            });
            return seen;
        }
    }
}

/// <summary>
/// Matching tests on a cleared board: which runs are read as words, how words that share tiles
/// group into sets, full-length lines, and when a match counts as new.
/// </summary>
public class WordMatcherRuleTests : RuleTest {
    [Fact]
    public void WordsAreReadAlongRowsLeftToRightAndColumnsTopToBottom() {
        board();
        put("CAT", 0, 0);
        // TEA runs down column 4 and ends at (4,4); column 3 stays empty, so it does not touch the
        // row-3 run.
        put("TEA", 2, 4, down: true);
        // TAC is CAT written right to left, so a reader that only goes left to right finds no word
        // in it.
        List<TileControl> backwards = put("TAC", 3, 0);
        // highlightWordMatches returns true when at least one word was matched.
        Assert.True(core.highlightWordMatches(null));
        Assert.Equal("cat,tea", words(core.getMatcher()));
        Assert.True(at(4, 4).isMatched);
        Assert.All(backwards, t => Assert.False(t.isMatched));
    }

    [Fact]
    public void TheWholeRunIsLookedUpSoAWordInsideALongerRunIsNotFound() {
        board();
        // BCAT fills row 1 from column 1 to 4, and the whole four-letter run is looked up as one
        // string, not CAT inside it.
        List<TileControl> run = put("BCAT", 1, 1);
        Assert.False(core.highlightWordMatches(null));
        Assert.Empty(core.getMatcher().getMatchedWords());
        // Moving B to (4,0) leaves C, A and T alone on row 1 at columns 2–4, so the run is now
        // exactly "CAT".
        core.moveTile(run[0], core.getSlot(4, 0), true);
        Assert.True(core.highlightWordMatches(null));
        Assert.Equal("cat", words(core.getMatcher()));
    }

    [Fact]
    public void WordsLinkedThroughSharedTilesFormOneSetAndClusterWhateverTheLength() {
        board();
        List<TileControl> cat = put("CAT", 0, 0);
        // TEA reuses CAT's T at (0,2) and runs down to (2,2); ACE then reuses that A and runs
        // right to (2,4).
        put("TEA", 0, 2, down: true);
        put("ACE", 2, 2);
        List<TileControl> hat = put("HAT", 4, 0);
        // A lone Q forms no word, so its cluster size is expected to be 0, not 1.
        TileControl lone = put("Q", 4, 4)[0];
        int maxCluster = -1;
        // The handler records the largest cluster reported when highlighting notifies
        // WordsFormedEvent.
        core.getDispatcher().register<WordsFormedEvent>(e => maxCluster = ((WordsFormedEvent)e).getMaxClusterSize());
        core.highlightWordMatches(null);
        WordMatcher matcher = core.getMatcher();

        // One set of three (CAT, TEA, ACE) and one set of one (HAT), compared after sorting by
        // size.
        Assert.Equal(new[] { 1, 3 }, matcher.getMatchedSets().Select(s => s.Count).OrderBy(n => n));
        // C of CAT reaches ACE only through TEA.
        Assert.Equal(3, matcher.getClusterSize(cat[0]));
        Assert.Equal(1, matcher.getClusterSize(hat[1]));
        Assert.Equal(0, matcher.getClusterSize(lone));
        Assert.Equal(3, maxCluster);
    }

    [Fact]
    public void FullLengthWordsAreCountedPerLineAndIntersectionsAsRowsTimesColumns() {
        board();
        put("HEART", 0, 0);
        // HOUSE shares HEART's H at (0,0) and ends with E at (4,0), which EARTH then reuses as its
        // first letter.
        put("HOUSE", 0, 0, down: true);
        put("EARTH", 4, 0);
        core.highlightWordMatches(null);
        WordMatcher matcher = core.getMatcher();
        Assert.True(matcher.hasFullLengthRow && matcher.hasFullLengthCol);
        // Three full lines, rows 0 and 4 plus column 0; intersections are rows × columns = 2 × 1 =
        // 2.
        Assert.Equal(3, matcher.getFullLengthCount());
        Assert.Equal(2, matcher.getFullLengthIntersectionCount());
    }

    [Fact]
    public void AWordIsNewOnlyWithATileNotMatchedBeforeOrTheMovedTile() {
        board();
        List<TileControl> heart = put("HEART", 0, 0);
        bool newWords = false;
        core.getDispatcher().register<WordsFormedEvent>(e => newWords = ((WordsFormedEvent)e).hasNewWords());
        WordMatcher matcher = core.getMatcher();

        // First pass: HEART's tiles had never been matched, so the words are new and the full row
        // counts as new.
        core.highlightWordMatches(null);
        Assert.True(newWords);
        Assert.Equal(WordMatcher.FullLengthMatch.ROW, matcher.isNewFullLengthWord);

        // Same board again: every tile is already matched, so nothing is new, yet HEART still
        // counts as one full-length word.
        core.highlightWordMatches(null);
        Assert.False(newWords);
        Assert.False(matcher.hasNewMatches());
        Assert.Equal(WordMatcher.FullLengthMatch.NONE, matcher.isNewFullLengthWord);
        Assert.Equal(1, matcher.getFullLengthCount());
        Assert.All(heart, t => Assert.True(t.isMatched));

        // Passing HEART's R at (0,3) as the moved tile makes HEART new again, although its tiles
        // were already matched.
        core.highlightWordMatches(heart[3]);
        Assert.True(newWords);
        Assert.Equal(WordMatcher.FullLengthMatch.ROW, matcher.isNewFullLengthWord);
    }
}

/// <summary>
/// Scoring tests that compare each ScoreUpdateEvent field and WordTracker's running totals with
/// sums worked out from the letter points in the comments.
/// </summary>
public class ScoringRuleTests : RuleTest {
    [Fact]
    public void CrossingWordsScoreTheirSumTimesTheSetSizeAndALoneWordItsPoints() {
        board();
        put("CAT", 0, 0);              // 5+2+3 = 10
        // ACE reuses CAT's A at (0,1) and runs down to (2,1), so CAT and ACE form a set of two.
        put("ACE", 0, 1, down: true);  // 2+5+1 = 8
        put("HAT", 4, 0);              // 7+2+3 = 12
        ScoreSeen seen = ScoreSeen.watch(core);
        core.highlightWordMatches(null);
        // The set's sum is multiplied by its size, (10 + 8) × 2 = 36; HAT is alone and adds its
        // 12, for 48.
        Assert.Equal((10 + 8) * 2 + 12, core.getTracker().scoreMatches(core.getMatcher()));
        Assert.Equal(48, seen.score);
        Assert.Equal(new[] { 8, 10, 12 }, seen.baseScores.OrderBy(n => n));
        // The bonus is the 18 the set multiplier added on top of the base 30, and it is all
        // counted as connection bonus.
        Assert.Equal(18, seen.bonus);
        Assert.Equal(18, seen.connection);
        Assert.Equal(3, seen.wordCount);
        Assert.Contains(2, seen.multipliers);
    }

    [Fact]
    public void FullLengthBonusesAreAddedOutsideTheSetMultiplier() {
        board();
        put("HEART", 0, 0);              // 16
        put("HOUSE", 0, 0, down: true);  // 17
        ScoreSeen seen = ScoreSeen.watch(core);
        core.highlightWordMatches(null);
        // 33 × 2 = 66 for the set, plus 100 for each of the two full lines and 200 for their
        // crossing: 466 in all.
        Assert.Equal((16 + 17) * 2 + 100 + 100 + 200, core.getTracker().scoreMatches(core.getMatcher()));
        Assert.Equal(400, seen.fullLength);
        // The full-length total of 400 is reported per word as 200 each, separate from the
        // multiplied sum.
        Assert.Equal(new[] { 200, 200 }, seen.additionals);
        // The connection bonus is 66 − 33, the set multiplier's share alone.
        Assert.Equal(33, seen.connection);
    }

    [Fact]
    public void ALetterBoosterMultipliesItsLetter() {
        board();
        // The triple letter lands under C, whose 5 points become 15.
        core.getSlot(0, 0).setMultiplier(SlotControl.MultiplierType.LETTER, 3);
        put("CAT", 0, 0);  // 5*3+2+3 = 20
        ScoreSeen seen = ScoreSeen.watch(core);
        core.highlightWordMatches(null);
        Assert.Equal(20, core.getTracker().scoreMatches(core.getMatcher()));
        // The base score leaves the booster out: 5 + 2 + 3 = 10, and the extra 10 is reported as
        // booster bonus.
        Assert.Equal(new[] { 10 }, seen.baseScores);
        Assert.Equal(20 - 10, seen.booster);
        Assert.Equal(20 - 10, core.getTracker().bonusMultiplier);
    }

    [Fact]
    public void ABoosterIconTakenOffWhileGrowingGrowsToItsFullSizeWhenShownAgain() {
        board();
        SlotControl slot = core.getSlot(2, 2);
        // The icon's scale is read before any booster is set, and the test expects it again at the
        // end.
        float size = slot.letter2x.transform.localScale.x;
        slot.setMultiplier(SlotControl.MultiplierType.LETTER, 2);
        // Running 2.1 seconds, then removing the booster and setting it again, makes the icon
        // appear anew after a partly run grow.
        Host.run(2.1f);
        slot.resetMultiplier();
        slot.setMultiplier(SlotControl.MultiplierType.LETTER, 2);
        Host.run(3);
        Assert.Equal(size, slot.letter2x.transform.localScale.x);
    }

    [Fact]
    public void ScoresAddUpAcrossMintsAndTheMatcherStartsEmptyAfterEach() {
        board();
        put("CAT", 0, 0);
        put("ACE", 0, 1, down: true);
        core.highlightWordMatches(null);
        WordTracker tracker = core.getTracker();
        // Scoring a mint consumes the matcher: its words and full-length count are empty right
        // after.
        Assert.Equal(36, tracker.scoreMatches(core.getMatcher()));
        Assert.Empty(core.getMatcher().getMatchedWords());
        Assert.Equal(0, core.getMatcher().getFullLengthCount());

        // Removing the minted tiles clears the board before HAT is scored on its own as a second
        // mint.
        core.removeWordMatches();
        put("HAT", 4, 0);
        core.highlightWordMatches(null);
        Assert.Equal(12, tracker.scoreMatches(core.getMatcher()));
        // Totals add over both mints: 36 + 12 = 48, base 10 + 8 + 12 = 30, bonus 18, best single
        // mint 36 and three words.
        Assert.Equal(48, tracker.totalScore);
        Assert.Equal(30, tracker.baseScore);
        Assert.Equal(18, tracker.bonusPoints);
        Assert.Equal(36, tracker.maxMintScore);
        Assert.Equal(3, tracker.totalWords);
        Assert.Equal(2, tracker.maxIntersections);
    }
}

/// <summary>
/// Session tests that run real games through typed commands and check the moves left, the seconds
/// left and the game state.
/// </summary>
public class SessionRuleTests : RuleTest {
    // Reward offers near the end pause the game until dismissed; these tests keep them away.
    static void noRewardOffers() {
        policy.rewardVideoTriggerMoves = -1;
        policy.rewardVideoTriggerTime = -1;
    }

    /// <summary>
    /// The move override is set after the scene starts but before the host runs, so the session
    /// sees it when it begins.
    /// </summary>
    void begin(int moves) {
        start("scene_main");
        policy.overrideMoves = true;
        policy.manualMoves = moves;
        noRewardOffers();
        Host.run(0.5f);
        core = find<BoardCore>();
    }

    /// <summary>
    /// A timed game is entered from the title scene by pressing its button, as a player does.
    /// </summary>
    void beginTimed() {
        start("scene_title");
        noRewardOffers();
        type("press timed");
        core = find<BoardCore>();
    }

    [Fact]
    public void ExtraMovesLetPlayGoPastTheFormerLimit() {
        begin(2);
        // Two moves plus three extra make five.
        core.getSession().extendSession(3);
        Assert.Contains("5 MOVES LEFT", Host.screen());
        dragToVacant();
        // After two drags, two moves are spent; the original limit of 2 has passed, yet three
        // remain and play goes on.
        Assert.Contains("3 MOVES LEFT", dragToVacant());
        Assert.Equal(BoardSession.GameState.PLAYING, session.gameState);
        Assert.Equal(2, core.getSession().getProgress());
    }

    [Fact]
    public void AFullBoardWithAWordToMintPlaysOn() {
        board();
        put("HEART", 0, 0);
        // Rows 1–3 are filled with Q and row 4 gets four, leaving (4,4) the only empty cell.
        for (int r = 1; r < 5; r++) put(r < 4 ? "QQQQQ" : "QQQQ", r, 0);
        // The drag moves one tile over and the move brings a new letter, so the board ends with
        // all 25 cells filled while HEART is still unminted.
        drag(at(4, 3), core.getSlot(4, 4));
        Host.run(2);  // past the full-row encouragement's pause
        Assert.True(core.isBoardFull());
        Assert.Equal(BoardSession.GameState.PLAYING, session.gameState);
        Assert.Contains(Host.pressable(), p => p.Key == "mint");
    }

    [Fact]
    public void ExtraSecondsPushTimeUpBack() {
        beginTimed();
        // The timed game's 120 seconds plus 30 extra gives 150.
        core.getSession().extendSession(30);
        Assert.Contains("150 SECONDS", Host.screen());
        dragToVacant();
        // The first drag starts the clock; 125 seconds later there is still time, and 30 more (155
        // in all) pass the new 150 limit.
        type("wait 125");
        Assert.Equal(BoardSession.GameState.PLAYING, session.gameState);
        type("wait 30");
        Assert.Equal(BoardSession.GameState.GAME_OVER, session.gameState);
    }

    [Fact]
    public void APauseHoldsTheClockAndTheBoardUntilResumed() {
        beginTimed();
        dragToVacant();
        // Remaining seconds are read after the first drag, once the clock is running.
        int remain = session.getRemain();
        type("pause");
        Assert.Equal(BoardSession.GameState.PAUSED, session.gameState);
        type("wait 200");
        int tiles = core.getBoardTiles().Count;
        // While paused, a drag neither moves nor adds a tile, so the tile count stays the same.
        dragToVacant();
        Assert.Equal(tiles, core.getBoardTiles().Count);
        Assert.Equal(BoardSession.GameState.PAUSED, session.gameState);
        // The range allows one second of rounding, so 200 paused seconds must leave the clock
        // essentially where it was.
        Assert.InRange(session.getRemain(), remain - 1, remain);

        type("resume");
        Assert.Equal(BoardSession.GameState.PLAYING, session.gameState);
        type("wait 5");  // the clock waits for the next touch
        Assert.InRange(session.getRemain(), remain - 1, remain);
        // After resuming, the next drag is taken and adds the move's new tile.
        dragToVacant();
        Assert.Equal(tiles + 1, core.getBoardTiles().Count);
    }
}

/// <summary>
/// Placement tests for placeTileRandom on an empty board, on a board with one cell left and on a
/// full board.
/// </summary>
public class PlacementRuleTests : RuleTest {
    /// <summary>
    /// The new tile is made off the board and has no slot until it is placed.
    /// </summary>
    TileControl tile() { return core.getBuilder().makeTile(new LetterInfo("Q")); }

    /// <summary>
    /// Looks at the four orthogonal neighbours and skips any that fall outside rows and columns
    /// 0–4.
    /// </summary>
    static bool touches(BoardCore core, SlotControl slot) {
        int[,] steps = { { -1, 0 }, { 1, 0 }, { 0, -1 }, { 0, 1 } };
        for (int i = 0; i < 4; i++) {
            int r = slot.row + steps[i, 0], c = slot.col + steps[i, 1];
            if (r >= 0 && c >= 0 && r < 5 && c < 5 && !core.isSlotVacant(core.getSlot(r, c))) return true;
        }
        return false;
    }

    [Fact]
    public void RandomPlacementPicksCellsWithNoNeighbourWhileThereAreSome() {
        board();
        // Five tiles on an empty 5×5 board, and each one must land with no filled neighbour.
        for (int i = 0; i < 5; i++) {
            TileControl t = tile();
            Assert.True(core.placeTileRandom(t, 1));
            Assert.False(touches(core, t.slot), "tile " + i + " placed next to another");
        }
    }

    [Fact]
    public void RandomPlacementFindsTheOnlyEmptyCellWithoutDisplacingTiles() {
        board();
        // Row 2 gets Q at columns 0–2 and then (2,4), so (2,3) is the only cell left.
        for (int r = 0; r < 5; r++) put(r == 2 ? "QQQ" : "QQQQQ", r, 0);
        put("Q", 2, 4);
        List<TileControl> before = new List<TileControl>(core.getBoardTiles());
        List<SlotControl> slots = before.Select(t => t.slot).ToList();
        TileControl last = tile();
        Assert.True(core.placeTileRandom(last, 1));
        Assert.Same(core.getSlot(2, 3), last.slot);
        Assert.True(core.isBoardFull());
        // Every earlier tile must still be in its slot, compared in the same order, so placement
        // never shifted another tile to make room.
        Assert.Equal(slots, before.Select(t => t.slot));
    }

    [Fact]
    public void RandomPlacementOnAFullBoardLeavesTheTileOff() {
        board();
        for (int r = 0; r < 5; r++) put("QQQQQ", r, 0);
        TileControl extra = tile();
        // With all 25 cells filled, placement fails and the extra tile keeps a null slot.
        Assert.False(core.placeTileRandom(extra, 0.6f));
        Assert.Null(extra.slot);
        Assert.Equal(25, core.getBoardTiles().Count);
    }
}

/// <summary>
/// Letter tests for the preview and served lists of LetterSource and for DynamicLetterGen's dealing
/// order and vowel balance.
/// </summary>
public class LetterRuleTests : RuleTest {
    static List<LetterInfo> preview(string letters) {
        // Turns each character into a LetterInfo to stand as the board's letters when asking for
        // the next letter.
        return letters.Select(c => new LetterInfo(c.ToString(), 1)).ToList();
    }

    static string deal(DynamicLetterGen gen, int count, List<LetterInfo> shown = null) {
        string s = "";
        // Asks the generator for count letters in a row, passing the same board letters each time.
        for (int i = 0; i < count; i++) s += gen.getNextLetter(null, shown);
        return s;
    }

    [Fact]
    public void EachMoveBringsTheLetterShownInPreview() {
        // The start tiles are kept so dragToVacant has a tile to move.
        board(clear: false);
        LetterSource source = core.getLetterSource();
        for (int move = 0; move < 2; move++) {
            LetterInfo shown = source.getPreviewLetters().Single();
            Assert.Contains("preview: " + shown.letter, Host.screen());
            List<TileControl> before = new List<TileControl>(core.getBoardTiles());
            dragToVacant();
            TileControl added = core.getBoardTiles().Except(before).Single();
            // The tile the move adds carries the very LetterInfo object that was shown in the
            // preview, which is also the last one served.
            Assert.Same(shown, added.letterInfo);
            Assert.Same(shown, source.getServedLetters().Last());
            // The preview is refilled to one letter after each move.
            Assert.Single(source.getPreviewLetters());
        }
    }

    [Fact]
    public void WildcardsComeOnePerWindowOfMovesAndAfterThePreview() {
        // Saved as before game four, so this run is game four.
        savedAsGame(4);
        board(clear: false);
        LetterSource source = core.getLetterSource();
        int[] pos = source.wildcardPos;
        Assert.Equal(2, pos.Length);
        // With 25 moves and 2 wildcards the moves split into windows of 12, indices 0–11 and
        // 12–23, with one wildcard drawn in each.
        Assert.InRange(pos[0], 0, 11);   // 25 moves, 2 wildcards: windows of 12
        Assert.InRange(pos[1], 12, 23);
        while (source.getServedLetters().Count < 26) source.getNextLetter();
        List<LetterInfo> served = source.getServedLetters();
        int[] wild = Enumerable.Range(0, served.Count).Where(i => served[i].isWildCard()).ToArray();
        // Each wildcard sits one place after its drawn position because the preview letter is
        // served first.
        Assert.Equal(new[] { pos[0] + 1, pos[1] + 1 }, wild);
        Assert.All(wild, i => Assert.True(served[i].wildCardSet && served[i].points == 0));
    }

    [Fact]
    public void TheSurpriseWordIsDealtInOrderAtItsInsertPosition() {
        board();
        DynamicLetterGen gen = new DynamicLetterGen();
        gen.build(50, null);
        // APPLE is asked for at position 5, so letters 5 to 9 of the deal are expected to read A,
        // P, P, L, E in order.
        gen.insert("apple", 5, false);
        Assert.Equal("APPLE", deal(gen, 10).Substring(5));
    }

    [Fact]
    public void InitialLettersAreDealtFirstWithoutBalancing() {
        board();
        DynamicLetterGen gen = new DynamicLetterGen();
        gen.build(50, "CAT");
        // Initial letters come out first and unchanged, although an all-consonant board would
        // otherwise pull vowels.
        Assert.Equal("CAT", deal(gen, 3, preview("BCDF")));
    }

    [Fact]
    public void ABoardShortOfVowelsGetsVowelsAndOneFullOfThemConsonants() {
        board();
        DynamicLetterGen gen = new DynamicLetterGen();
        gen.build(50, null);
        // With only consonants on the board all five letters are vowels; with only vowels all five
        // are consonants.
        Assert.Equal(1f, vowelShare(deal(gen, 5, preview("BCDFG"))));
        Assert.Equal(0f, vowelShare(deal(gen, 5, preview("AEIOU"))));
    }
}

/// <summary>
/// Policy tests for ramp-up levels, the daily surprise word, booster slot counts and the update
/// from an older saved version.
/// </summary>
public class PolicyRuleTests : RuleTest {
    [Fact]
    public void RampUpRisesOneLevelPerCallAndStopsAtTheLast() {
        start("scene_title");
        // A high score of 1000 on the 5×5 moves board clears every threshold, so each call can
        // promote.
        local.updateScores(5, 5, BoardConfig.PlayMode.MOVES, 1000);
        int[] moves = new int[4], thresholds = new int[4];
        bool[] ups = new bool[4];
        for (int i = 0; i < 4; i++) {
            ups[i] = policy.updateRampUpLevel();
            moves[i] = policy.getAllowedMoves();
            thresholds[i] = policy.getNextScoreThresh();
        }
        Assert.Equal(new[] { true, true, true, false }, ups);
        // One level per call: 30, 35, then 50 moves; the fourth call finds no higher level and
        // returns false.
        Assert.Equal(new[] { 30, 35, 50, 50 }, moves);  // once complete: twice the 25 slots
        Assert.Equal(new[] { 300, 450, 450, 450 }, thresholds);
        Assert.True(policy.isRampUpComplete());
        // The reached level is saved to player prefs as level 3.
        Assert.Contains("rampup-level=3", file("PlayerPrefs.txt"));
    }

    [Fact]
    public void APromotionNeedsTheHighScoreToReachTheThreshold() {
        start("scene_title");
        local.updateScores(5, 5, BoardConfig.PlayMode.MOVES, 149);
        // The first threshold is 150: 149 keeps level 0 with 25 moves, and 150 promotes to 30.
        Assert.False(policy.updateRampUpLevel());
        Assert.Equal(25, policy.getAllowedMoves());
        local.updateScores(5, 5, BoardConfig.PlayMode.MOVES, 150);
        Assert.True(policy.updateRampUpLevel());
        Assert.Equal(30, policy.getAllowedMoves());
    }

    [Fact]
    public void ASurpriseWordIsOfferedForTomorrowAndRunsOnThatDayOnly() {
        start("scene_title");
        // Five finished games make this game six, the first that can get a surprise word.
        local.totalGamesPlayed = 5;
        policy.overrideCurrentDate = true;
        // The date override is held in a Vector3 as year, month, day.
        policy.currentDate = new Vector3(2024, 3, 10);
        Assert.True(policy.shouldOfferNewSpecialWord());
        // The offer is dated the following day, and the word index moves to 1.
        Assert.Equal(new DateTime(2024, 3, 11), local.specialOfferDate);
        Assert.Equal(1, local.specialDailyWordIndex);
        Assert.Contains("special-offer-date=2024-03-11 00:00:00", file("PlayerPrefs.txt"));
        // A second ask on the same day offers nothing new and leaves the index at 1.
        Assert.False(policy.shouldOfferNewSpecialWord());
        Assert.Equal(1, local.specialDailyWordIndex);
        Assert.True(policy.hasSpecialWordOfferAhead(1));
        Assert.False(policy.hasSpecialWord());

        policy.currentDate = new Vector3(2024, 3, 11);
        Assert.True(policy.hasSpecialWord());
        // On the offered day the word exists, and it is shown only once.
        Assert.True(policy.shouldShowSpecialWord());
        Assert.False(policy.shouldShowSpecialWord());
        Assert.False(policy.shouldOfferNewSpecialWord());

        policy.currentDate = new Vector3(2024, 3, 12);
        Assert.False(policy.hasSpecialWord());
        // The day after, the old word has expired, and a new offer moves the index to 2.
        Assert.True(policy.shouldOfferNewSpecialWord());
        Assert.Equal(2, local.specialDailyWordIndex);
    }

    [Fact]
    public void SurpriseWordsStartAtGameSix() {
        start("scene_title");
        // The offer date is set to today, so only the game count decides.
        local.specialOfferDate = DateTime.Today;
        local.totalGamesPlayed = 4;
        Assert.False(policy.hasSpecialWord());
        Assert.False(policy.shouldOfferNewSpecialWord());
        local.totalGamesPlayed = 5;
        Assert.True(policy.hasSpecialWord());
    }

    [Fact]
    public void BoosterSlotCountsStepUpAfterGamesTenTwentyAndThirty() {
        start("scene_title");
        int[] counts = new[] { 10, 11, 20, 21, 30, 31 }.Select(game => {
            local.totalGamesPlayed = game - 1;
            // For each game, the booster slot count must equal the word multiplier maximum
            // reported for 2.
            Assert.Equal(policy.getMultiplierCount(), policy.getWordMultiplierMax(2));
            return policy.getMultiplierCount();
        }).ToArray();
        // Counts step up after games 10, 20 and 30: 0, 1, 1, 2, 2, 3.
        Assert.Equal(new[] { 0, 1, 1, 2, 2, 3 }, counts);
    }

    [Fact]
    public void AnUpdateFromBeforeVersionThreeSkipsRampUpAndUnlocksWildcards() {
        start("scene_title");
        // The old version number is written before the board scene loads, so loading sees an
        // update from version 2.
        PlayerPrefs.SetInt("version-number", 2);
        board(clear: false);
        Assert.True(policy.isRampUpComplete());
        Assert.Equal(4, policy.getCurrentGame());
        Assert.True(policy.allowWildCard());
        // Ramp-up is treated as complete, so the game gives 50 moves.
        Assert.Contains("50 MOVES LEFT", Host.screen());
    }
}

/// <summary>
/// Save tests that edit the saved files between two scene starts and check what loading keeps.
/// </summary>
public class SaveRuleTests : RuleTest {
    /// <summary>
    /// The exact text just before the first moves high score in the saved XML; adding the number
    /// and "&lt;" changes only that score.
    /// </summary>
    const string MOVES_SCORES = "<highScoreMoves xmlns:a=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\"><a:int>";

    void tamper(string name, string from, string to) {
        string path = Path.Combine(data, name);
        string xml = File.ReadAllText(path);
        // Requiring the text first keeps a replace that found nothing from passing the test
        // unchanged.
        Assert.Contains(from, xml);
        File.WriteAllText(path, xml.Replace(from, to));
    }

    [Fact]
    public void OnlyAHigherScoreReplacesTheHighScoreOfItsBoardAndMode() {
        start("scene_title");
        // updateScores returns the earlier high score: 0 before any, then 100 when a lower 50 is
        // offered.
        Assert.Equal(0, local.updateScores(5, 5, BoardConfig.PlayMode.MOVES, 100));
        Assert.Equal(100, local.updateScores(5, 5, BoardConfig.PlayMode.MOVES, 50));
        Assert.Equal(100, local.getHighScore());
        // A 6×6 board and the timed mode keep their own scores, so each starts from 0 and the 5×5
        // moves score stays 100.
        Assert.Equal(0, local.updateScores(6, 6, BoardConfig.PlayMode.MOVES, 70));
        Assert.Equal(0, local.updateScores(5, 5, BoardConfig.PlayMode.TIMED, 40));
        Assert.Equal(100, local.getHighScore());
    }

    [Fact]
    public void ATamperedGame1IsDroppedAndItsHighScoresComeBackFromGame2() {
        start("scene_title");
        local.updateScores(5, 5, BoardConfig.PlayMode.MOVES, 120);
        local.updateScores(7, 7, BoardConfig.PlayMode.TIMED, 80);
        local.connectedWordFreqs[2] = 3;
        local.save();
        tamper("Game1.bin", MOVES_SCORES + "120<", MOVES_SCORES + "9999<");

        start("scene_title");
        Assert.Equal(120, local.getHighScore());
        // A score of 0 changes nothing and returns the stored 80, which shows the timed 7×7 score
        // survived.
        Assert.Equal(80, local.updateScores(7, 7, BoardConfig.PlayMode.TIMED, 0));
        // The connected-word counts are not brought back when Game1 is dropped.
        Assert.False(local.hasConnectedWords());
    }

    [Fact]
    public void ATamperedGame2LosesItsTotalsAndBothTamperedLoseTheHighScore() {
        start("scene_title");
        local.updateScores(5, 5, BoardConfig.PlayMode.MOVES, 120);
        local.totalGamesPlayed = 3;
        local.totalScore = 200;
        local.save();
        tamper("Game2.bin", "<totalScore>200<", "<totalScore>5000<");

        start("scene_title");
        // Tampering with Game2 resets its totals to zero, while the high score is still read back.
        Assert.Equal(0, local.totalScore);
        Assert.Equal(0, local.totalGamesPlayed);
        Assert.Equal(120, local.getHighScore());

        tamper("Game1.bin", MOVES_SCORES + "120<", MOVES_SCORES + "9999<");
        start("scene_title");
        // With both files tampered, no high score is left.
        Assert.Equal(0, local.getHighScore());
    }
}

/// <summary>
/// Dispatcher tests that build their own Dispatcher and need no scene.
/// </summary>
public class EventRuleTests {
    [Fact]
    public void HandlersRunInSlotOrderAndSeeTheDataBeforeItResets() {
        Dispatcher dispatcher = new Dispatcher();
        List<string> calls = new List<string>();
        // Registered at slot 3 first and at slot 0 second, so the run order can only come from the
        // slots.
        dispatcher.register<ProgressUpdateEvent>(3, e => calls.Add("late " + ((ProgressUpdateEvent)e).getElapsed()));
        dispatcher.register<ProgressUpdateEvent>(0, e => calls.Add("early " + ((ProgressUpdateEvent)e).getElapsed()));
        // Progress 25 and 20 give an elapsed value of 5, seen by both handlers before the event
        // resets to 0.
        dispatcher.getEvent<ProgressUpdateEvent>().setProgress(25, 20).notify();
        Assert.Equal(new[] { "early 5", "late 5" }, calls);
        Assert.Equal(0, dispatcher.getEvent<ProgressUpdateEvent>().getElapsed());
    }

    [Fact]
    public void PostGameWaitsForBothSendersAndThenRearms() {
        Dispatcher dispatcher = new Dispatcher();
        int fired = 0;
        dispatcher.register<PostGameEvent>(e => fired++);
        // Sender 0 twice still counts as one sender, so nothing fires.
        dispatcher.notifyConditional<PostGameEvent>(0);
        dispatcher.notifyConditional<PostGameEvent>(0);
        Assert.Equal(0, fired);
        dispatcher.notifyConditional<PostGameEvent>(1);
        Assert.Equal(1, fired);
        // After firing, the condition starts over: sender 1 alone does nothing, and sender 0 then
        // completes a new pair.
        dispatcher.notifyConditional<PostGameEvent>(1);
        Assert.Equal(1, fired);
        dispatcher.notifyConditional<PostGameEvent>(0);
        Assert.Equal(2, fired);
    }
}

public class CloudColourRuleTests : RuleTest {
    static void near(Color expected, Color actual) {
        // Colours match when every channel, alpha included, is within the tolerance.
        Assert.Equal(new[] { expected.r, expected.g, expected.b, expected.a }, new[] { actual.r, actual.g, actual.b, actual.a },
            new FloatClose());
    }

    class FloatClose : IEqualityComparer<float> {
        public bool Equals(float a, float b) { return Math.Abs(a - b) < 0.002f; }
        /// <summary>
        /// A constant hash code makes comparisons fall through to Equals, so close values are never
        /// split apart by differing hashes.
        /// </summary>
        public int GetHashCode(float f) { return 0; }
    }

    [Fact]
    public void WithoutCloudColoursTheThemeKeepsItsDefaults() {
        start("scene_title");
        Assert.Null(DataManager.instance.cloudProvider.getBackgroundColors());
        ThemeProvider theme = DataManager.instance.theme;
        // With no cloud colours, background colour 0 is the theme's first default.
        near(theme.defaultBackgroundColors[0], theme.getBackgroundColor(0));
    }
}

public class LanguageRuleTests : RuleTest {
    LanguageProvider provider(string csv) {
        // Each call builds a fresh provider on a new GameObject, fed the given CSV text.
        LanguageProvider p = new GameObject("language").AddComponent<LanguageProvider>();
        p.csvFile = new TextAsset(csv);
        return p;
    }

    [Fact]
    public void ARedefinedKeyThrowsEvenWhenSpacedDifferently() {
        start("scene_title");
        Exception e = Assert.Throws<Exception>(() => provider("# ids\nscore,SCORE\nlabel,Label\nscore,POINTS").load());
        Assert.Contains("Redefinition of score (SCORE) at line 4", e.Message);
        // "score " with a trailing space is still treated as the same key.
        e = Assert.Throws<Exception>(() => provider("score,SCORE\nscore ,POINTS").load());
        Assert.Contains("Redefinition of score (SCORE) at line 2", e.Message);
    }
}

/// <summary>
/// Legacy tests for FixedWordEngine, scored and dealt on its own matcher with tiles placed on the
/// live board.
/// </summary>
public class LegacyEngineRuleTests : RuleTest {
    /// <summary>
    /// One shared empty list passed to each getNextLetter call.
    /// </summary>
    static List<TileControl> none = new List<TileControl>();

    [Fact]
    public void LegacyScoringMultipliesSetsAndCountsBoostersInTheBaseScore() {
        board();
        // The double letter falls on HEART's E at (0,1), raising HEART to 17.
        core.getSlot(0, 1).setMultiplier(SlotControl.MultiplierType.LETTER, 2);
        List<TileControl> heart = put("HEART", 0, 0);              // 7+1*2+2+3+3 = 17
        List<TileControl> house = put("HOUSE", 0, 0, down: true);  // 17
        FixedWordEngine engine = new FixedWordEngine();
        engine.init(5, 5, 0, null);
        WordMatcher matcher = engine.getMatcher();
        // The matcher must begin before match is called on the tile lists.
        matcher.begin(null);
        Assert.True(matcher.match(heart, WordMatcher.Direction.LEFT_RIGHT));
        Assert.True(matcher.match(house, WordMatcher.Direction.TOP_BOTTOM));
        // The same shape as the current rules: (17 + 17) × 2 plus 400 for the full lines, 468 in
        // all.
        Assert.Equal((17 + 17) * 2 + 100 + 100 + 200, engine.scoreMatches(matcher));
        // Unlike the current tracker, the legacy base score keeps the booster: 17 + 17 = 34,
        // leaving 434 as bonus.
        Assert.Equal(34, engine.baseScore);
        Assert.Equal(468 - 34, engine.bonusPoints);
        Assert.Equal(2, engine.totalWords);
        // Scoring empties the matcher, as the current tracker does.
        Assert.Empty(matcher.getMatchedWords());
    }

    [Fact]
    public void AFirstTimeGameServesTOPSNFirst() {
        board();
        List<TileControl> consonants = put("BCDFG", 0, 0);
        FixedWordEngine engine = new FixedWordEngine();
        // With the first-time flag the deal opens with T, O, P, S, N, although the board holds
        // only consonants.
        engine.init(5, 5, WordEngine.FLAG_FIRST_TIME, null);
        string dealt = "";
        for (int i = 0; i < 5; i++) dealt += engine.getNextLetter(consonants, none);
        Assert.Equal("TOPSN", dealt);
    }

    [Fact]
    public void TheLegacyPoolKeepsItsVowelShareInRange() {
        board();
        float total = 0;
        for (int i = 0; i < 10; i++) {
            FixedWordEngine engine = new FixedWordEngine();
            engine.init(5, 5, 0, null);
            // Each engine starts with a pool of 60 letters; the vowel share averaged over ten
            // engines must lie between 0.35 and 0.51.
            Assert.Equal(60, engine.getInitialLetters().Length);
            total += vowelShare(engine.getInitialLetters());
        }
        Assert.InRange(total / 10, 0.35f, 0.51f);
    }

    [Fact]
    public void TheLegacyEngineServesVowelsToABoardShortOfThemAndConsonantsToOneFull() {
        board();
        List<TileControl> consonants = put("BCDFG", 0, 0);
        List<TileControl> vowels = put("AEIOU", 2, 0);
        FixedWordEngine engine = new FixedWordEngine();
        engine.init(5, 5, 0, null);
        string dealt = "";
        // An all-consonant board gets five vowels, and an all-vowel board gets five consonants.
        for (int i = 0; i < 5; i++) dealt += engine.getNextLetter(consonants, none);
        Assert.Equal(1f, vowelShare(dealt));
        dealt = "";
        for (int i = 0; i < 5; i++) dealt += engine.getNextLetter(vowels, none);
        Assert.Equal(0f, vowelShare(dealt));
    }
}
