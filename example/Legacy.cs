/*
 * Builds the legacy board scene on top of the objects `persistent` made. One "Board" object
 * carries BoardControl, TutorialControl and BoardHelper. The canvas gets a header, a fly-in
 * dialog, encouragement, my-words, game-over and popup panels, and a bar of buttons. All of it is
 * wired into BoardControl's fields at the end, once every object exists. Tile, preview and slot
 * prefabs come from Scenes' shared makers. Host is told where the preview is, which panels are
 * shown only while an animator flag holds, and which panels are modal, so its screen printout and
 * `press` command follow the game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// scene_legacy: the older board (BoardControl) with its lessons (TutorialControl) and hints
/// (BoardHelper), on the same prefabs as the board scenes. Its panels get no BoardCore: the legacy
/// board has none.
/// </summary>
public static class Legacy {
    /// <summary>
    /// `lessons` is true only when Scenes.build is given the variant "scene_legacy_lessons".
    /// </summary>
    public static void build(SoundManager sound, bool lessons) {
        GameObject canvas = ui("Canvas", null);
        GameObject boardObj = obj("Board");
        BoardControl board = add<BoardControl>(boardObj);
        // Lessons on picks SINGLE_WORD; otherwise the tutorial is OFF.
        TutorialControl tutorial = add<TutorialControl>(boardObj, t => t.tutorialMode = lessons ? TutorialControl.TutorialMode.SINGLE_WORD : TutorialControl.TutorialMode.OFF);
        BoardHelper helper = add<BoardHelper>(boardObj);

        // Prefabs: tiles with their clips, one slot per board size (5x5 to 8x8)
        System.Func<string, GameObject> tile = Scenes.tileMaker(sound);
        // Made by the same tile maker, so it shares the tiles' clips and sparkle.
        GameObject previewTile = Scenes.previewTileOf(tile);
        // `Range(5, 4)` yields 5, 6, 7, 8, so index 0 is the 5x5 slot. Each slot is 5.5/n wide
        // with an equal hit box. For example, n=5 gives 1.1 and n=8 gives 0.6875, so every size
        // spans 5.5.
        board.slotPrefabs = Enumerable.Range(5, 4).Select(n => Scenes.slot(5.5f / n, 5.5f / n)).ToArray();
        GameObject top = obj("boardTop", canvas);
        // 2.75 is half of the 5.5 span used for the slot sizes above.
        top.transform.localPosition = new Vector3(0, 2.75f, 0);
        GameObject preview = ui("preview", canvas);
        preview.transform.localPosition = new Vector3(0, 3.6f, 0);
        // Host's "tap preview" and the preview line of its board printout read from this object.
        Host.previewSlot = preview;

        // Header: moves and score
        Text moves = text("moves", canvas);
        mapped("scoreLabel", canvas, "score_label");
        Text score = text("score", canvas, "0");
        // Pressing mint calls `board.snapWords` directly.
        GameObject mint = button("mint", canvas, board.snapWords).gameObject;
        Animator mintAnim = animator(mint);
        // Host treats the mint button as off screen, neither printed nor pressable, while its
        // animator's "Show" flag is false.
        Host.showWhen(mint, () => mintAnim.GetBool("Show"));
        // The core is null because this board has none. The returned object is the opener carrying
        // SettingsButton, used again for my-words and for `board.settingButton`.
        GameObject settings = Scenes.settings(canvas, sound, null);

        // Panels: the fly-in dialog, encouragement, my words, game over, popups, fader
        GameObject dialog = ui("dialog", canvas);
        // The controller has one entry on the "fly" flag. Host shows the dialog only while that
        // flag is true.
        Animator fly = animator(dialog, new RuntimeAnimatorController().add("fly", false, 0.3f, null, "onFlyOutCompleted"));
        Host.showWhen(dialog, () => fly.GetBool("fly"));
        // The dialog text is made inside init as a child of the dialog.
        DialogControl dialogControl = add<DialogControl>(dialog, d => { d.flyInAnimator = fly; d.flyInText = text("dialogText", dialog); d.soundManager = sound; });
        add<FlyInPanelControl>(dialog, f => f.dialogControl = dialogControl);

        GameObject cheer = ui("encouragement", canvas);
        Animator cheerAnim = animator(cheer);
        // Host shows the encouragement panel only while its animator's "Enable" flag is true.
        Host.showWhen(cheer, () => cheerAnim.GetBool("Enable"));
        EncouragementControl encouragement = add<EncouragementControl>(cheer, e => {
            e.soundManager = sound; e.displayTime = 2;
            e.encouragementText = new[] { "GOOD GOING!", "GREAT STUFF!", "DARN GOOD!", "BINGO!" };
            e.descriptionText = new[] { "A full-length word", " words connected", "A full row and a full column", "You found the surprise word" };
            e.titleText = text("encouragementTitle", cheer); e.descText = text("encouragementText", cheer);
        });

        GameObject words = ui("myWords", canvas);
        Animator wordsAnim = animator(words);
        Host.showWhen(words, () => wordsAnim.GetBool("Show"));
        // One item template under the prefabs holder, shared by my-words and game-over lists.
        GameObject item = ui("item", prefabs);
        add<ItemControl>(item, i => { i.wordText = text("word", item); i.pointsText = text("points", item); });
        MyWordsControl myWords = add<MyWordsControl>(words, m => {
            m.scoreText = text("myScore", words); m.bonusText = text("myBonus", words); m.connectionsText = text("myConnections", words);
            m.fullLengthText = text("myFullLength", words); m.multiplierText = text("myMultiplier", words);
            m.listView = ui("myWordList", words); m.itemPrefab = item; m.settingsButton = settings;
            // The back button and the bar's "words" button both call `board.toggleMyWords`.
            m.backButton = button("words_back", words, board.toggleMyWords).gameObject;
        });

        // Starts inactive and has no showWhen entry, so Host sees it exactly while it is active.
        GameObject over = ui("gameOver", canvas, false);
        GameOverPanelControl gameOver = add<GameOverPanelControl>(over, g => {
            g.soundManager = sound; g.statsPanelAnimator = animator(over); g.itemPrefab = item;
            g.scoreLabel = text("scoreTitle", over, "SCORE"); g.scoreText = text("finalScore", over); g.bonusText = text("bonus", over);
            g.hiScoreLabel = text("highScoreTitle", over, "HIGH SCORE"); g.hiScoreText = text("highScore", over);
            // The surprise notice and all three word lists start inactive.
            g.typeLabel = text("mode", over); g.wordsMintedLabel = text("wordsMinted", over); g.surpriseWordText = ui("surpriseComing", over, false);
            g.listView1 = ui("words3", over, false); g.listView2 = ui("words4", over, false); g.listView3 = ui("words56", over, false);
        });

        // Two popup templates on the canvas, both inactive: one with yes/no buttons, one with a
        // single OK.
        PopupManager popups = add<PopupManager>(ui("popups", canvas), p => {
            p.popupPrefab2Btn = Scenes.popup("popup2", canvas, true); p.popupPrefab1Btn = Scenes.popup("popup1", canvas, false); });
        // Order matters: Host takes the last visible panel in this list. While a popup shows over
        // my-words, only the popup's buttons can be pressed.
        Host.modal(words, popups.popupPrefab2Btn.gameObject, popups.popupPrefab1Btn.gameObject);
        // The fader gets a white fade color and its own Image, added after the component.
        ScreenFader fader = add<ScreenFader>(ui("fader", canvas), f => f.fadeColor = Color.white);
        add<Image>(fader.gameObject);

        // Bubbles: the mint button and the preview are their markers
        GameObject nextMarker = ui("nextMarker", preview);
        // The markers are the mint button and a point under the preview.
        BubbleManager bubbles = add<BubbleManager>(ui("bubbles", canvas), b => {
            b.bubblePrefabs = Enumerable.Range(0, 4).Select(i => Scenes.bubble()).ToArray();
            b.markers = new[] { mint, nextMarker };
        });

        // Buttons of the bar and the lessons
        button("words", canvas, board.toggleMyWords);
        button("restart", canvas, board.restartGame);
        button("home", canvas, board.onHomePressed);
        // "next" is active only with lessons. "back" starts inactive. The tutorial and the helper
        // share one bubble manager.
        tutorial.nextButton = button("next", canvas, tutorial.nextAction, lessons).gameObject;
        tutorial.backButton = button("back", canvas, board.onBackPressed, false).gameObject;
        tutorial.bubbleManager = helper.bubbleManager = bubbles;
        tutorial.goTilePrefab = tile("goTile");

        // The remaining wiring runs last because it references objects made throughout the method.
        board.boardTop = top; board.tilePrefab = tile("tile");
        board.gameOverTilePrefab = tile("gameOverTile");
        board.previewSlot = preview; board.previewTilePrefab = previewTile;
        board.highlightImage = sprite("highlight", boardObj).gameObject;
        // The highlight sprite starts with its renderer off.
        board.highlightImage.GetComponent<Renderer>().enabled = false;
        // The ScoreUp component goes on the score text object itself.
        board.movesText = moves; board.scoreUp = add<ScoreUp>(score.gameObject); board.soundManager = sound;
        board.dialogControl = dialogControl; board.encouragementControl = encouragement;
        // The moves text flashes in the given red while `shouldFlashColor` is set.
        board.moveTextFlasher = add<TextFlashAnimator>(moves.gameObject, f => { f.flashColor = new Color(0.9f, 0.2f, 0.2f); f.shouldFlashColor = true; });
        board.screenFader = fader; board.gameOverPanel = gameOver; board.myWordsControl = myWords; board.mintButtonAnimator = mintAnim;
        // This works because `Scenes.settings` returns the object it put the SettingsButton on.
        board.settingButton = settings.GetComponent<SettingsButton>(); board.popupManager = popups;
        board.gameOverLines = new[] { "GAME", "OVER" };
    }
}
