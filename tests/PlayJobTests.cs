using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// The play jobs, from the splash to the surprise word, played as the example host plays them (GAME_SEED=7 deals the same letters and
/// places them in the same slots every run), then the branches those jobs rest on.
/// </summary>
public class PlayJobTests : GameTest {

    static BoardPolicy policy { get { return DataManager.instance.policy; } }

    // One board row as the screen shows it: a cell's letter ('.' when empty), '*' when in a word,
    // then the booster icon; cells separated by spaces, e.g. ". . T* H* E*".
    static string row(string screen, int r) {
        string line = screen.Split('\n').First(l => l.StartsWith(r + "  "));
        return string.Join(" ", Enumerable.Range(0, 5).Select(c => line.Substring(4 + 4 * c, 3).Replace(" ", "")));
    }

    static string cell(string screen, int r, int c) { return row(screen, r).Split(' ')[c]; }

    static List<string> buttons(string screen) {
        return screen.Split('\n').First(l => l.StartsWith("buttons:")).Substring(8).Split(',').Select(b => b.Trim()).ToList();
    }

    static string column(string screen, int c) {
        return string.Join(" ", Enumerable.Range(0, 5).Select(r => cell(screen, r, c)));
    }

    // The letters on the board, in alphabetical order.
    static string letters(string screen) {
        return string.Concat(Enumerable.Range(0, 5).SelectMany(r => row(screen, r).Split(' ')).Select(x => x.Substring(0, 1))
            .Where(x => x != ".").OrderBy(x => x, System.StringComparer.Ordinal));
    }

    static int tiles(string screen) { return letters(screen).Length; }

    // From a fresh first game, E and H are dealt, then U, K and T; four moves line up THE on row 2.
    string playThe() {
        type("drag 4 4 2 3");
        type("drag 2 1 0 0");
        type("drag 1 1 4 0");
        return type("drag 3 3 2 2");
    }

    // Game 4 brings wildcards: '?' and L are dealt; moving '?' under L gets E dealt under it, and
    // the wildcard set to I makes LIE down column 4.
    string playLie() {
        start("scene_title");
        policy.overrideCurrentGame = true; policy.manualGameNumber = 4;
        policy.overrideMoves = true; policy.manualMoves = 4;
        type("press moves");
        Assert.Contains("introTitle: WILDCARD", type("wait 1"));
        type("press intro_ok");
        string s = type("drag 0 2 1 4");
        Assert.Equal("L ? E . .", column(s, 4));
        Assert.Contains("contextLabel: SET WILDCARD", type("tap 1 4"));
        Assert.Contains("chooserMessage: SET WILDCARD", type("press contextButton"));
        return type("press I");
    }

    // Splash
    [Fact]
    public void SplashSignsInUploadsAppStartThenOpensTutorialOnFirstGame() {
        Assert.Contains("studio: A game of letters and words", start("scene_splash"));
        DataManager manager = DataManager.instance;
        Assert.True(Social.localUser.authenticated);
        type("wait 1");
        Assert.Contains("\"launchNumber\":1", file("parse/AppStart.jsonl"));
        string s = type("wait 2");
        Assert.Contains("== scene_tutorial ==", s);
        Assert.Contains("header: Drag the T down next to CA", type("wait 1"));
        Assert.Same(manager, DataManager.instance); // the persistent objects were kept
    }

    // Tutorial
    [Fact]
    public void TutorialUndoesWrongMoveThenMintsCatAndHandsOverToPlay() {
        start("scene_tutorial");
        string s = type("wait 1");
        Assert.Equal(". C A . .", row(s, 2));
        Assert.Equal("T", cell(s, 0, 3));
        s = type("drag 0 3 1 3");
        Assert.Contains("message: Move the lit tile to the outlined slot.", s);
        Assert.Equal("T", cell(s, 0, 3));
        Assert.Equal(".", cell(s, 1, 3));
        type("press ok");
        Assert.Equal(". C* A* T* .", row(type("drag 0 3 2 3"), 2));
        Assert.Contains("message: You made CAT!", type("wait 1"));
        type("press ok");
        type("press mint");
        s = type("drag 4 4 4 0"); // before the guide's 2 s wait after the mint is over
        Assert.Equal(". . . . .", row(s, 2));
        Assert.Contains("score: 10", s);
        Assert.Contains("progress: 23 MOVES LEFT", s); // the undone move was given back
        Assert.Contains("message: Well done! Each move brings a new letter.", type("wait 1"));
        Assert.False(find<BoardHighlighter>().guide.GetComponent<Renderer>().enabled); // hidden for normal play
        type("press ok");
        s = type("drag 4 0 3 0");
        Assert.Equal("HS", letters(s)); // normal play deals the previewed H for the move
        Assert.Contains("progress: 22 MOVES LEFT", s);
    }

    // Moves
    [Fact]
    public void MovesDealThePreviewedLetterCountDownAndHighlightWords() {
        start("scene_main");
        string s = type("wait 1");
        Assert.Contains("progress: 25 MOVES LEFT", s);
        Assert.Equal("EH", letters(s));
        Assert.Contains("preview: U", s);
        s = type("drag 4 4 2 3");
        Assert.Equal("H", cell(s, 2, 3));
        Assert.Equal(".", cell(s, 4, 4));
        Assert.Equal("EHU", letters(s)); // the previewed letter is dealt
        Assert.Contains("preview: K", s);
        Assert.Contains("progress: 24 MOVES LEFT", s);
        Assert.DoesNotContain("mint", buttons(s));
        type("drag 2 1 0 0");
        type("drag 1 1 4 0");
        s = type("drag 3 3 2 2");
        Assert.Equal(". . T* H* E*", row(s, 2));
        Assert.Contains("progress: 21 MOVES LEFT", s);
        Assert.Contains("mint", buttons(s));
    }

    // Mint
    [Fact]
    public void MintScoresTheWordsAndRemovesTheirTiles() {
        start("scene_main");
        type("wait 1");
        int before = tiles(playThe());
        string s = type("press mint");
        Assert.Equal(". . . . .", row(s, 2));
        Assert.Equal(before - 3, tiles(s));
        Assert.Contains("floatText: LETTER SCORE: 11", s);
        s = type("wait 2");
        Assert.Contains("score: 11", s);
        Assert.DoesNotContain("mint", buttons(s));
    }

    // Game over (and the splash's other branch: not a first game, so the splash opens the board)
    [Fact]
    public void LastMoveEndsGameThenSavesUploadsReportsAndShowsResults() {
        start("scene_splash");
        policy.overrideCurrentGame = true; policy.manualGameNumber = 2;
        policy.overrideMoves = true; policy.manualMoves = 4;
        policy.rewardVideoTriggerMoves = -1;
        Assert.Contains("== scene_main ==", type("wait 3"));
        type("wait 1");
        Assert.Contains("progress: 0 MOVES LEFT", playThe());
        string s = type("wait 5");
        Assert.Equal("G A M E .", row(s, 1));
        Assert.Equal(". O V E R", row(s, 2));
        Assert.Contains("finalScore: 11", s);
        Assert.Contains("scoreTitle: NEW HIGH SCORE!", s);
        Assert.Contains("highScore: -", s);
        Assert.Contains("wordsMinted: 1 WORDS MINTED", s);
        Assert.Contains("wordItem: THE", type("press word_lists"));
        Assert.Contains(new KeyValuePair<string, long>(GPGSIds.leaderboard_moves, 11), ((LocalSocialPlatform)Social.Active).scores);
        Assert.Contains("\"score\":11", file("parse/ScoreBoard.jsonl"));
        Assert.Contains("el=NO_MOVES_LEFT", file("analytics.log"));
        Assert.Equal("the", file("MyWords.txt").Trim());
        start("scene_title"); // a new run loads what was saved
        Assert.Equal(1, DataManager.instance.localProvider.totalGamesPlayed);
        Assert.Equal(11, DataManager.instance.localProvider.getHighScore());
    }

    // Timed play
    [Fact]
    public void TimedClockStartsAtFirstTouchAndTimeUpEndsGame() {
        start("scene_title");
        policy.playTimes = new[] { 3, 3, 3, 3 };
        policy.rewardVideoTriggerTime = -1;
        type("press timed");
        Assert.Contains("progress: 3 SECONDS", type("wait 2"));
        Assert.DoesNotContain("progress: 3 SECONDS", type("drag 0 2 0 3"));
        string s = type("wait 7");
        Assert.Contains("progress: 0 SECONDS", s);
        Assert.Contains("finalScore: 0", s);
        Assert.Contains("ea=GameOver%20-%20TIMED&el=TIME_UP", file("analytics.log"));
    }

    // Wildcards
    [Fact]
    public void WildcardTakesTheChosenLetterAndMakesWords() {
        string s = playLie();
        Assert.Equal("L* I* E* . .", column(s, 4));
        Assert.Contains("mint", buttons(s));
        Assert.Contains("progress: 3 MOVES LEFT", s); // choosing the letter is not a move
    }

    // Boosters
    [Fact]
    public void WordOverBoosterSlotScoresFourTimes() {
        start("scene_title");
        policy.overrideCurrentGame = true; policy.manualGameNumber = 11;
        policy.overrideMoves = true; policy.manualMoves = 4;
        policy.rewardVideoTriggerMoves = -1;
        type("press moves");
        Assert.Equal(". . .W . .", row(type("wait 2"), 4));
        type("drag 0 4 4 1");
        type("drag 2 4 4 2");
        type("drag 0 2 4 3");
        type("tap 4 3");
        type("press contextButton");
        Assert.Equal(". L* E*W T* .", row(type("press T"), 4));
        type("press mint");
        string s = type("wait 1");
        Assert.Contains("floatText: LETTER SCORE: 4", s);
        Assert.Contains("floatText: BOOSTER TILE BONUS: 12", s);
        s = type("wait 2");
        Assert.Contains("score: 16", s);
        Assert.Equal(". . . . .", row(s, 4)); // the booster is used up
    }

    // Surprise word
    [Fact]
    public void SurpriseWordOfferedAfterGameThenDealtNextDayForFiveTimes() {
        start("scene_title");
        policy.overrideCurrentGame = true; policy.manualGameNumber = 6;
        policy.overrideCurrentDate = true; policy.currentDate = new Vector3(2026, 3, 1);
        policy.overrideMoves = true; policy.manualMoves = 1;
        policy.rewardVideoTriggerMoves = -1;
        type("press moves");
        type("drag 0 2 0 3");
        Assert.Contains("surpriseOfferText: Come back tomorrow", type("wait 6"));
        Assert.Contains("string special-offer-date=2026-03-02 00:00:00", file("PlayerPrefs.txt"));

        policy.currentDate = new Vector3(2026, 3, 2);
        policy.manualMoves = 15;
        Assert.Contains("surpriseWord: HOUSE", type("press restart"));
        Assert.Contains("notification: SURPRISE WORD: HOUSE", type("press surprise_ok"));
        type("drag 4 1 0 1");
        type("drag 3 4 0 2");
        type("drag 2 0 0 3");
        type("drag 2 2 0 0");
        type("tap 0 0");
        type("press contextButton");
        type("press H");
        string s = type("drag 2 1 0 4");
        Assert.Equal("H* O* U* S* E*", row(s, 0));
        Assert.Contains("encouragementTitle: BINGO!", s);
        type("wait 2");
        type("press mint");
        Assert.Contains("floatText: SURPRISE WORD BONUS: 40", type("wait 4"));
        Assert.Contains("score: 150", type("wait 4")); // (10 x 5) + 100 for the full row
    }

    // Game over rests on it: a full board with no word left to mint ends the game.
    [Fact]
    public void FullBoardWithoutWordsEndsTheGame() {
        start("scene_main");
        policy.overrideMoves = true; policy.manualMoves = 40;
        string s = type("wait 1");
        for (int i = 0; i < 30 && tiles(s) < 25; i++) {
            var cells = Enumerable.Range(0, 25).Select(k => new { r = k / 5, c = k % 5, x = cell(s, k / 5, k % 5) }).ToList();
            var from = cells.First(x => !x.x.StartsWith("."));
            var to = cells.Last(x => x.x.StartsWith("."));
            s = type("drag " + from.r + " " + from.c + " " + to.r + " " + to.c);
        }
        Assert.Contains("progress: 17 MOVES LEFT", s);
        Assert.Contains("finalScore: 0", type("wait 5"));
        Assert.Contains("el=BOARD_FILLED", file("analytics.log"));
    }

    // Minting rests on it: a mint that clears every tile deals fresh ones, or play could not go on.
    [Fact]
    public void MintThatEmptiesTheBoardDealsNewTiles() {
        playLie();
        string s = type("press mint");
        Assert.Equal("?A", letters(s)); // LIE is gone and two new tiles are dealt
        Assert.Contains("score: 4", type("wait 2"));
    }
}
