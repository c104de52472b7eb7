/*
 * Drives the main game's panels, pop-ups and service hooks by typed commands, checking the
 * returned screen text and the files the host writes: PlayerPrefs.txt, Player.log, analytics.log
 * and the parse JSONL files. The begin helper sets policy and letters between scene load and the
 * first frame. The tiles helper reads the board back from the screen, and spell and move use it to
 * drag tiles into words or make one plain move. Tests come one per job first, then the branches
 * those jobs rest on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The panels, pop-ups and services around play, driven as a player does.
/// </summary>
public class PanelJobTests : GameTest {

    // Loads scene_main, sets the game's own inspector fields before the board starts, and runs
    // until the first tiles are down. Reward offers are off unless a test turns them on.
    void begin(string letters = null, Action<BoardPolicy> set = null) {
        Host.start("scene_main");
        // This runs before set, so a test that assigns rewardVideoTriggerMoves replaces the -1.
        DataManager.instance.policy.rewardVideoTriggerMoves = -1;
        set?.Invoke(DataManager.instance.policy);
        if (letters != null) {
            LetterSource source = find<LetterSource>();
            // With letters given, the source deals from manualLetters, so spell can find each of
            // H, O, U, S and E for "HOUSE".
            source.overrideLetters = true;
            source.manualLetters = letters;
        }
        // One frame lets the board start with the changed settings before the wait.
        Host.run(Host.FRAME);
        type("wait 0.5");
    }

    /// <summary>
    /// For example, moves(p, 3) starts the game with 3 moves, so one move leaves 2.
    /// </summary>
    static void moves(BoardPolicy p, int n) { p.overrideMoves = true; p.manualMoves = n; }
    /// <summary>
    /// game(p, 2) makes the game a later one than the first, which changes what answering yes to
    /// the exit question does.
    /// </summary>
    static void game(BoardPolicy p, int n) { p.overrideCurrentGame = true; p.manualGameNumber = n; }

    // The tiles on the board as the screen shows them: letter, row, column, in reading order.
    static List<(char letter, int row, int col)> tiles() {
        var list = new List<(char, int, int)>();
        // Board rows start with a digit and a space, and cell c sits at character 4 + 4c. In "1
        // P*  L*", P is at index 4 (column 0) and L at index 8 (column 1). '.' and ' ' are
        // skipped, and the header row starts with a space so it is skipped too. The row comes from
        // one digit only.
        foreach (string line in Host.screen().Split('\n'))
            if (line.Length > 4 && char.IsDigit(line[0]) && line[1] == ' ')
                for (int c = 0; 4 + 4 * c < line.Length; c++)
                    if (line[4 + 4 * c] != ' ' && line[4 + 4 * c] != '.') list.Add((line[4 + 4 * c], line[0] - '0', c));
        return list;
    }

    // Drags the tiles that spell word onto a row, left to right.
    void spell(string word, int row = 0) {
        for (int c = 0; c < word.Length; c++) {
            // A tile already placed left of c on the target row is not taken again. The drag is
            // skipped when the tile already sits in place.
            var t = tiles().First(x => x.letter == word[c] && !(x.row == row && x.col < c));
            if (t.row != row || t.col != c) type("drag " + t.row + " " + t.col + " " + row + " " + c);
        }
    }

    // Drags the last tile to the last empty slot: one move, when the board takes moves.
    string move() {
        var board = tiles();
        var from = board.Last();
        int size = DataManager.instance.config.rows;
        // Cells are indexed row * size + col and searched from the end, so on a 5 by 5 board with
        // (4,4) taken and (4,3) free, index 23 gives row 4, column 3. The board is taken as
        // square, using rows for both sides.
        int cell = Enumerable.Range(0, size * size).Reverse().First(i => !board.Any(t => t.row * size + t.col == i));
        return type("drag " + from.row + " " + from.col + " " + cell / size + " " + cell % size);
    }

    /// <summary>
    /// The log holds URL-encoded hits, so decoding lets the asserts use plain text such as
    /// "GameExit - MOVES".
    /// </summary>
    string analytics() { return Uri.UnescapeDataString(file("analytics.log")); }

    static Color colorOf(string name) {
        GameObject go = Engine.allObjects.First(g => g.name == name);
        // The SpriteRenderer's colour is used when the object has one, otherwise the Image's.
        return go.GetComponent<SpriteRenderer>()?.color ?? go.GetComponent<Image>().color;
    }

    // The colour's R, G and B, within a hundredth.
    static void near(Color color, Color actual) {
        // Alpha is not compared.
        Assert.True(Math.Abs(color.r - actual.r) < 0.01f && Math.Abs(color.g - actual.g) < 0.01f
            && Math.Abs(color.b - actual.b) < 0.01f, "expected " + color + ", got " + actual);
    }

    // ------------------------------------------------------------------ one test a job

    [Fact] // Ramp-up
    public void RampUpTargetIsShownAndReachingItGivesMoreMovesNextGame() {
        begin("HOUSE", p => { p.movesMap[0].score = 10; p.movesMap[0].moves = 5; });
        Assert.Contains("instructionDescription: Score 10 to win 30 moves in the next game.", type("wait 1"));
        spell("HOUSE");
        string s = type("wait 4");
        Assert.Contains("rewardTitle: LEVEL UP!", s);
        Assert.Contains("rewardDescription: You now have 30 moves!", s);
        Assert.DoesNotContain("finalScore", s);
        // The results come only after the level-up pop-up is closed.
        Assert.Contains("finalScore: 117", type("press reward_ok"));
        Assert.Contains("int rampup-level=1", file("PlayerPrefs.txt"));
        Assert.Contains("30 MOVES LEFT", type("press restart"));
        Assert.Contains("instructionTitle: TARGET: 300", type("wait 1"));
    }

    [Fact] // Rewards
    public void RewardedVideoOfferedNearTheEndGivesExtraMoves() {
        // With 3 moves and the trigger at 2, a single move brings the offer.
        begin(null, p => { moves(p, 3); game(p, 2); p.rewardVideoTriggerMoves = 2; });
        string s = move();
        Assert.Contains("offerTitle: EARN 5 MOVES", s);
        Assert.Contains("buttons: video, twitter, facebook, offer_close", s);
        Assert.Contains("rewardPopupTitle: +5 MOVES!", type("press video"));
        // 2 moves left plus the 5 earned gives 7.
        Assert.Contains("7 MOVES LEFT", type("press reward_close"));
        Assert.Contains("Advertisement.Show: default placement -> Finished", file("Player.log"));
        Assert.Contains("ea=RewardAvailed&el=WatchVideo", analytics());
        Assert.Contains("\"adid\":\"Unity Rewarded Video\"", file("parse/AdClick.jsonl"));
    }

    [Fact] // Encouragement
    public void FullLengthWordPopsUpEncouragementThatHoldsPlayWhileShown() {
        begin("HOUSE");
        spell("HOUSE");
        string s = Host.screen();
        Assert.Contains("encouragementTitle: GOOD GOING!", s);
        Assert.Contains("encouragementText: A full-length word", s);
        // Play is held while the pop-up shows, so this drag is expected not to count. Once the
        // pop-up is gone, the next move takes the count from 20 to 19.
        Assert.Contains("20 MOVES LEFT", move());
        Assert.DoesNotContain("encouragementTitle", type("wait 1"));
        Assert.Contains("19 MOVES LEFT", move());
    }

    [Fact] // Back, exit and pause
    public void PauseHoldsTheBoardAndBackAsksBeforeExitingToTheTitle() {
        begin(null, p => game(p, 2));
        type("pause");
        // While paused, the drag leaves the count at 25; after resume a move takes it to 24.
        Assert.Contains("25 MOVES LEFT", move());
        type("resume");
        Assert.Contains("24 MOVES LEFT", move());
        string s = type("back");
        Assert.Contains("message: Do you really want to exit?", s);
        Assert.Contains("buttons: yes, no", s);
        Assert.Contains("== scene_title ==", type("press yes"));
        Assert.Contains("ec=GamePlay&ea=GameExit - MOVES&el=ABANDON&ev=1", analytics());
    }

    [Fact] // Words panel and meanings
    public void MeaningsOfBoardWordsSwipeNewestFirstAndMintedWordsAreListed() {
        // CAT goes on row 0 and SUN on row 2. The meanings panel opens on the newest word, and
        // swiping left steps to older ones. At each end, only the arrow that can still move is
        // offered.
        begin("CATSUN");
        spell("CAT");
        spell("SUN", 2);
        string s = type("press meanings");
        Assert.Contains("meaningWord: sun", s);
        Assert.Contains("buttons: left, meanings_close", s);
        s = type("swipe left");
        Assert.Contains("meaning: feline mammal", s);
        Assert.Contains("buttons: right, meanings_close", s);
        Assert.Contains("meaningWord: cat", type("swipe left"));
        Assert.Contains("meaningWord: sun", type("press right"));
        type("press meanings_close");
        type("press mint");
        type("wait 2");
        s = type("press words");
        // Two minted words give 20.
        Assert.Contains("myScore: 20", s);
        Assert.Contains("word: CAT", s);
        Assert.Contains("word: SUN", s);
        Assert.Contains("buttons: words_back, item#1, item#2", s);
    }

    [Fact] // Saved words
    public void SavedWordsListShowsWordsOfEarlierGamesWithMeanings() {
        begin("CAT", p => moves(p, 3));
        Assert.Contains("noMintedWords: No words minted yet", type("press minted"));
        type("press minted_back");
        // No mint is pressed: the three moves run out, yet the results show 10 and the saved list
        // later holds CAT.
        spell("CAT");
        Assert.Contains("finalScore: 10", type("wait 4"));
        type("press restart");
        string s = type("press minted");
        Assert.Contains("word: CAT", s);
        Assert.DoesNotContain("noMintedWords", s);
        Assert.Contains("meaning: feline mammal", type("press item"));
    }

    [Fact] // Help
    public void HelpPanesSwipeWithinTheirRangeAndHoldPlay() {
        begin();
        Assert.Contains("helpPage1: Drag a tile", type("press help"));
        // The help pane holds play, so this drag leaves 25.
        Assert.Contains("25 MOVES LEFT", move());
        string s = type("swipe left");
        Assert.Contains("helpPage2: Tap MINT", s);
        Assert.DoesNotContain("helpPage1", s);
        // This reaches page 3; the next swipe left stays there, since it is the last page.
        type("swipe left");
        Assert.Contains("helpPage3: Fill a whole row", type("swipe left"));
        Assert.Contains("helpPage2: Tap MINT", type("swipe right"));
        type("press help_close");
        Assert.Contains("24 MOVES LEFT", move());
    }

    [Fact] // Settings
    public void SettingsTurnMusicAndSoundOffAndOpenPromotions() {
        begin();
        string s = type("press settings");
        Assert.Contains("settingsTitle: SETTINGS", s);
        Assert.Contains("music(on), sound(on)", s);
        // Settings also holds play while open.
        Assert.Contains("25 MOVES LEFT", move());
        Assert.Contains("music(off)", type("press music"));
        Assert.Contains("sound(off)", type("press sound"));
        type("press promo_dots");
        // Pressing settings again closes the panel, so the next move counts.
        type("press settings");
        Assert.Contains("24 MOVES LEFT", move());
        Assert.False(MusicPlayer.instance.backgroundMusic.isPlaying);
        Assert.Contains("int key-music-on=0", file("PlayerPrefs.txt"));
        Assert.Contains("int key-sound-on=0", file("PlayerPrefs.txt"));
        Assert.Contains("Application.OpenURL: https://apps.example/android/dots-game", file("Player.log"));
    }

    [Fact] // Themes
    public void ChosenThemeRecoloursThePanelsAndIsKeptForTheNextRun() {
        start("scene_title");
        type("press settings");
        // theme#2 is index 1, which is also what is saved and what the colour lookups below use.
        Assert.Contains("theme#1(off), theme#2(on)", type("press theme#2"));
        type("wait 2");
        Color theme2 = DataManager.instance.theme.defaultBackgroundColors[1];
        near(DataManager.instance.theme.getPopupColor(1), colorOf("panel"));
        Assert.Contains("int key-theme=1", file("PlayerPrefs.txt"));
        // A new run with no choice made shows the saved theme's background.
        start("scene_title");
        near(theme2, colorOf("background"));
        Assert.Contains("theme#2(on)", type("press settings"));
    }

    [Fact] // Rating
    public void LowRatingAsksWhatToImproveAndUploadsTheAnswer() {
        // One move ends the game, and the wait reaches the rating prompt.
        begin(null, p => moves(p, 1));
        move();
        type("wait 4");
        Assert.Contains("option1: Too hard", type("press star2"));
        type("press option1");
        Assert.DoesNotContain("option1", type("wait 1"));
        // The first option is uploaded as 0.
        Assert.Contains("\"option\":0,\"rating\":2", file("parse/UserFeedback.jsonl"));
        Assert.Contains("int rating-stars=2", file("PlayerPrefs.txt"));
        type("press star3");
        // The first rating is logged as Initial and a later one as Changed.
        Assert.Contains("ea=Rating Set&el=Initial&ev=2", analytics());
        Assert.Contains("ea=Rating Set&el=Changed&ev=3", analytics());
    }

    [Fact] // Screenshot
    public void ScreenshotIsSavedAndSharedWithItsText() {
        begin();
        string s = type("press screenshot");
        Assert.Contains("shareText: Look at my board!", s);
        Assert.Contains("buttons: share, share_twitter, share_facebook, share_close", s);
        Assert.Contains("25 MOVES LEFT", move());
        // The screenshot is on disk before share is pressed, and the share sheet passes this same
        // path.
        Assert.True(File.Exists(Path.Combine(data, "ScreenShot.png")));
        type("press share");
        Assert.Contains("Phone Share sheet: text=\"Look at my board!\nhttps://apps.example/android/word-game\" file="
            + Path.Combine(data, "ScreenShot.png"), file("Player.log"));
        Assert.Contains("24 MOVES LEFT", move());
    }

    [Fact] // Ads
    public void InterstitialIsLoadedOnOneExitAndShownOnTheNext() {
        start("scene_title");
        // Zero and 1 let the first exit load an interstitial and the second show it.
        AdsManager.instance.minHiScoreMoves = 0;
        AdsManager.instance.adEnagementInterval = 1;
        game(DataManager.instance.policy, 2);
        type("press moves");
        type("back");
        type("press yes");
        Assert.DoesNotContain("InterstitialAd.Show", file("Player.log"));
        type("press moves");
        type("back");
        Assert.Contains("== scene_title ==", type("press yes"));
        Assert.Contains("AdMob InterstitialAd.Show\n", file("Player.log"));
        Assert.Contains("ec=Ads&ea=AdShown&el=Main Interstitial Ad", analytics());
        Assert.Contains("int wmadc=1", file("PlayerPrefs.txt"));
    }

    [Fact] // Analytics
    public void PlayAndGameOverAreReportedToAnalytics() {
        // Four moves: CAT uses some, and the mint and one more move end the game with a score of
        // 10.
        begin("CAT", p => moves(p, 4));
        type("press words");
        type("press words_back");
        spell("CAT");
        type("press mint");
        move();
        type("wait 1");
        string a = analytics();
        Assert.Contains("t=screenview&cd=Play Screen", a);
        Assert.Contains("ec=UI&ea=TAP&el=Words Minted", a);
        Assert.Contains("ec=Tutorial&ea=First Word&el=cat", a);
        Assert.Contains("ec=Tutorial&ea=First Mint&el=cat&ev=1", a);
        Assert.Contains("ec=GamePlay&ea=GameOver - MOVES&el=NO_MOVES_LEFT&ev=10", a);
        Assert.Contains("ea=GameStats - MOVES&el=Words Formed&ev=1", a);
        Assert.Contains("ec=Tutorial&ea=First Game&el=MOVES&ev=10", a);
    }

    [Fact] // Cloud config
    public void CloudConfigGreetsOnTheTitleAndColoursItsBackground() {
        Directory.CreateDirectory(Path.Combine(data, "parse"));
        // The config is written before the title starts. The greeting shows the built-in text
        // first and the cloud text after a second's wait.
        File.WriteAllText(Path.Combine(data, "parse", "config.json"), "{\"Greeting\": \"Hello cloud\", \"BackgroundColors\": [4279312947]}");
        Assert.Contains("greeting: Welcome!", start("scene_title"));
        Assert.Contains("greeting: Hello cloud", type("wait 1"));
        near(new Color32(0x11, 0x22, 0x33, 0xFF), colorOf("background"));
    }

    [Fact] // Title
    public void TitleShowsItsTextsAndStartsTheChosenBoardAndMode() {
        string s = start("scene_title");
        Assert.Contains("heading: LET'S MAKE WORDS", s);
        Assert.Contains("version: v1.2", s);
        type("press size6");
        s = type("press timed");
        Assert.Contains("== scene_main ==", s);
        // size6 gives a board header of six columns.
        Assert.Contains("    0   1   2   3   4   5   \n", s);
        Assert.Contains("progress: 150 SECONDS", s);
    }

    [Fact] // Persistence
    public void HighScoreAndWordsAreKeptForTheNextRun() {
        begin("CAT", p => moves(p, 3));
        spell("CAT");
        type("wait 2");
        // A second begin is a second launch; the high score and saved word come from the first.
        begin(null, p => moves(p, 1));
        Assert.Contains("word: CAT", type("press minted"));
        type("press minted_back");
        move();
        string s = type("wait 4");
        Assert.Contains("finalScore: 0", s);
        Assert.Contains("highScore: 10", s);
        Assert.Contains("int launch-count=2", file("PlayerPrefs.txt"));
    }

    // ------------------------------------------------------------------ rules the jobs rest on

    [Fact] // Rewards: a skipped video and a dismissed offer
    public void SkippedVideoGivesNoMovesAndTheNextOfferComesAsABanner() {
        begin(null, p => { moves(p, 3); game(p, 2); p.rewardVideoTriggerMoves = 2; });
        move();
        Advertisement.nextResult = ShowResult.Skipped;
        string s;
        // The result is put back in finally so a failed assert doesn't leave later shows skipped.
        try { s = type("press video"); } finally { Advertisement.nextResult = ShowResult.Finished; }
        Assert.Contains("message: You skipped the video", s);
        // A skipped video adds nothing: 3 moves less the one made leaves 2.
        Assert.Contains("2 MOVES LEFT", type("press ok"));
        s = move();
        // After the offer is dismissed, the next one comes as a banner, and pressing it reopens
        // the full offer.
        Assert.Contains("notification: EARN 5 MOVES", s);
        Assert.DoesNotContain("offerTitle", s);
        Assert.Contains("offerTitle: EARN 5 MOVES", type("press notifier"));
        type("press video");
        // 1 move left plus 5 gives 6.
        Assert.Contains("6 MOVES LEFT", type("press reward_close"));
    }

    [Fact] // Back, exit and pause: the exit question's other answers
    public void NoKeepsPlayingAndYesInTheFirstGameQuitsTheApp() {
        // This is the default first game, so yes quits the app instead of going to the title.
        begin();
        type("back");
        type("press no");
        Assert.Contains("24 MOVES LEFT", move());
        type("back");
        type("press yes");
        Assert.Contains("Application.Quit", file("Player.log"));
    }

    [Fact] // Rating: a high rating
    public void HighRatingOffersTheStorePage() {
        begin(null, p => moves(p, 1));
        move();
        type("wait 4");
        Assert.Contains("message: Please rate us on the app store", type("press star4"));
        type("press yes");
        Assert.Contains("Application.OpenURL: https://apps.example/android/word-game", file("Player.log"));
        // With no improvement option chosen, the option is uploaded as -1.
        Assert.Contains("\"option\":-1,\"rating\":4", file("parse/UserFeedback.jsonl"));
    }
}
