/*
 * Builds each scene in code: objects, inspector values, prefab templates, animator clips and every
 * button's handler. `build` always makes the shared persistent objects first, then picks a builder
 * by scene name; an unknown name gets only the persistent objects. One method, `main`, builds both
 * the board scene and its tutorial, swapping the session and UI control types and adding the
 * tutorial steps. The legacy scene goes to Legacy, which reuses the internal prefab makers here.
 * Those makers parent their templates under `Build.prefabs`, so they rely on `persistent` having
 * run. Builders also tell Host the preview slot, the objects shown only while an animator flag
 * holds, the paged strips and the modal panels, which is all Host uses to decide what is visible
 * and pressable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The scenes as the editor held them: objects, components, inspector values, prefabs, clips and
/// what each button's OnClick calls.
/// </summary>
public static class Scenes {

    /// <summary>
    /// `variant` matters only for scene_legacy. Host passes "scene_legacy_lessons" to turn the
    /// lessons on.
    /// </summary>
    public static void build(string scene, string variant) {
        SoundManager sound = persistent();
        switch (scene) {
            case "scene_splash": splash(); break;
            case "scene_title": title(sound); break;
            case "scene_main": main(sound, false); break;
            case "scene_tutorial": main(sound, true); break;
            case "scene_legacy": Legacy.build(sound, variant == "scene_legacy_lessons"); break;
        }
    }

    static void splash() {
        GameObject canvas = ui("Canvas", null);
        mapped("studio", canvas, "splash_studio");
        // The cover starts fully transparent. The Fader's 1-second curve rises 0 to 1, and the
        // splash waits 3 with a fade out.
        Image cover = add<Image>(ui("fader", canvas), i => i.color = Color.clear);
        Fader fader = add<Fader>(cover.gameObject, f => { f.fadeCurve = curve(1); f.fadeTime = 1; });
        add<SplashControl>(obj("Splash"), s => { s.fader = fader; s.fadeOut = true; s.splashTime = 3; });
    }

    static void title(SoundManager sound) {
        GameObject canvas = ui("Canvas", null);
        // A size-12 background sprite at the scene root, not on the canvas.
        add<SpriteThemer>(sprite("background", null, 12).gameObject, t => t.category = SpriteThemer.SpriteCategory.BACKGROUND);
        // `add` returns the ImageThemer, and its object then gets an Image directly, with no init.
        add<ImageThemer>(ui("panel", canvas), t => t.category = ImageThemer.ImageCategory.POPUP).gameObject.AddComponent<Image>();
        GameObject logo = ui("logo", canvas);
        // The PingPong curve rises 0 to 1 over 1 and then plays back down, repeating.
        add<BounceAnimator>(logo, b => { b.bounceAnim = curve(1, 0, 1, WrapMode.PingPong); b.maxHeight = 0.2f; });
        add<TextThemer>(mapped("heading", logo, "title_heading").gameObject, t => t.category = TextThemer.TextCategory.DARKER);
        GameObject sun = sprite("sun", null, 2).gameObject;
        add<RevolveAnimator>(sun, r => { r.enableRotation = true; r.enableRevolution = true; r.axisSize = new Vector2(0.5f, 0.25f); });
        // Both sorting components get the same layer name and order.
        add<LayerSelector>(sun, l => { l.sortingLayerName = "Background"; l.sortingLayerOrder = 1; });
        add<SetSortingLayer>(sun, l => { l.sortingLayerName = "Background"; l.sortingOrder = 1; });
        add<ScaleAnimator>(sprite("tiles", null, 3).gameObject, a => a.modulation = 0.05f);
        add<SpawnAnimator>(sprite("letters", null, 3).gameObject, a => { a.spawnCurve = curve(0.5f); a.spawnDelay = 0.5f; });
        add<TranslateAnimator>(sprite("cloud", null, 2).gameObject, a => { a.speed = 0.1f; a.distance = 3; });
        add<SeasonalThemer>(sprite("seasonal", null, 2).gameObject, s => s.season = ThemeProvider.SeasonalTheme.WINTER_HOLIDAYS);
        add<TextPicker>(text("tip", canvas).gameObject, p => p.texts = new[] {
            "Longer words score more.", "Words that cross each other score more.", "Fill a whole row for a bonus." });
        Text tap = mapped("choose", canvas, "title_choose");
        add<TextAppear>(tap.gameObject, a => a.appearDelay = 1);
        // The blinker is given no images and only the tap label as text.
        add<Blinker>(tap.gameObject, b => { b.blinkRate = 0.5f; b.images = new Image[0]; b.texts = new[] { tap }; });
        add<CloudGreeting>(mapped("greeting", canvas, "title_greeting").gameObject);
        add<VersionText>(text("version", canvas).gameObject);
        TitleControl titleControl = add<TitleControl>(obj("Title"));
        // `code` is a fresh copy each pass. Capturing `size` instead would make every button see
        // its final value, 4. Buttons size5 to size8 pass codes 0 to 3.
        for (int size = 0; size < 4; size++) {
            int code = size;
            button("size" + (5 + size), canvas, () => titleControl.setBoardSize(code));
        }
        // The play mode enum is passed as its int value.
        button("moves", canvas, () => titleControl.startGame((int)BoardConfig.PlayMode.MOVES));
        button("timed", canvas, () => titleControl.startGame((int)BoardConfig.PlayMode.TIMED));
        settings(canvas, sound, null);
    }

    /// <summary>
    /// Makes the settings panel and its opener. The panel counts as on screen only while the
    /// opener's animator has "Open" set. The core may be null, as on the title and legacy scenes.
    /// Returns the opener, the object holding SettingsButton.
    /// </summary>
    internal static GameObject settings(GameObject canvas, SoundManager sound, BoardCore core) {
        GameObject panel = ui("settingsPanel", canvas);
        Animator slide = animator(panel);
        Host.showWhen(panel, () => slide.GetBool("Open"));
        GameObject opener = ui("settings", canvas);
        SettingsButton settingsButton = add<SettingsButton>(opener, s => { s.core = core; s.panelAnimator = slide; s.soundManager = sound; });
        // The opener gets an Animator with no controller.
        animator(opener);
        // The opener already exists, so `press` adds the Button to it rather than making a new
        // child.
        press(opener, settingsButton.click);

        mapped("settingsTitle", panel, "settings_title");
        SettingsPanelControl control = add<SettingsPanelControl>(panel, s => s.soundManager = sound);
        // The toggle callbacks are methods of the control made on the line above, so the control
        // must exist first.
        control.musicToggle = toggle("music", panel, control.enableMusic);
        control.soundToggle = toggle("sound", panel, control.enableSound);
        button("promo_dots", panel, control.launchFTD);
        button("promo_school", panel, control.launchGS);
        button("promo_mind", panel, control.launchUnmind);
        GameObject themes = ui("themes", panel);
        ThemeControl themeControl = add<ThemeControl>(themes);
        // The theme toggle template lives under the prefabs holder, but its group is the
        // ToggleGroup added to "themes".
        themeControl.togglePrefab = toggle("theme", prefabs, themeControl.onToggle, add<ToggleGroup>(themes));
        return opener;
    }

    /// <summary>
    /// Like `Build.button`, but on an existing object. It reuses an Image that GetComponent finds
    /// and adds one otherwise.
    /// </summary>
    static Button press(GameObject go, Action onClick) {
        Button b = add<Button>(go);
        b.onClick.AddListener(onClick);
        b.targetGraphic = go.GetComponent<Image>() ?? add<Image>(go);
        return b;
    }

    // Anchored to fill its parent, as a page of a strip is.
    static GameObject stretch(GameObject go) {
        // The cast throws InvalidCastException on a plain Transform, so callers pass objects made
        // by `ui`.
        RectTransform r = (RectTransform)go.transform;
        // Anchors from 0 to 1 fill the parent. Host hides a page of a pager while the strip's and
        // page's anchorMin.x add up to 0.5 or more in size. For example, strip at -1 and page at 0
        // gives 1, so the page is hidden.
        r.anchorMin = Vector2.zero; r.anchorMax = Vector2.one;
        return go;
    }

    /// <summary>
    /// The Text goes on the button's own object.
    /// </summary>
    static Text label(Button b, string content) { return add<Text>(b.gameObject, t => t.text = content); }

    // ------------------------------------------------------------------ the board scenes

    static void main(SoundManager sound, bool tutorial) {
        // The surprise object is made right after the canvas, ahead of "Board".
        GameObject canvas = ui("Canvas", null);
        GameObject surpriseObj = ui("surprise", canvas);
        GameObject boardObj = obj("Board");
        // Above BoardCore, so its Start registers first and sees a mint's words before the session clears them.
        add<BoardAnalytics>(boardObj);
        // All panel controls made below receive this core.
        BoardCore core = add<BoardCore>(boardObj);
        // The tutorial gets AssistedBoardSession with `tutorialSteps` as its init. The assignment
        // to BasicBoardSession means the assisted type derives from it.
        BasicBoardSession session = tutorial ? add<AssistedBoardSession>(boardObj, tutorialSteps) : add<BasicBoardSession>(boardObj);
        add<BoardInput>(boardObj);
        add<LetterSource>(boardObj);

        // Prefabs
        Func<string, GameObject> tile = tileMaker(sound);
        GameObject tilePrefab = tile("tile");
        GameObject previewTile = previewTileOf(tile);
        // The slot sprite is 1.1 wide, with a 1 by 1 hit box.
        GameObject slotPrefab = slot(1.1f, 1);

        // A RectTransform on a plain object: a 5 by 5 area raised 0.3.
        RectTransform margins = add<RectTransform>(obj("margins", canvas));
        margins.sizeDelta = new Vector2(5, 5);
        margins.localPosition = new Vector3(0, 0.3f, 0);
        add<BoardBuilder>(boardObj, b => {
            // The builder takes its sparkle from the tile template, so both use one particle
            // prefab.
            b.boardTop = canvas; b.slotPrefab = slotPrefab; b.tilePrefab = tilePrefab; b.sparkleParticlePrefab = tilePrefab.GetComponent<TileControl>().sparkleParticlePrefab;
            b.margins = margins; b.overlap = 0.1f;
        });
        add<BoardHighlighter>(boardObj, h => {
            // Three sprites under Board, found again by name just below.
            h.highlightImage = sprite("highlight", boardObj).gameObject; h.guide = sprite("guide", boardObj, 0.5f).gameObject;
            h.outline = sprite("outline", boardObj).gameObject;
            h.guideAnim = curve(1, 0, 1, WrapMode.Loop); h.guideAlpha = curve(1, 1, 0, WrapMode.Loop);
        });
        // `transform.Find` looks only at direct children by name. Renaming one of the three above
        // makes it return null, and the GetComponent call then throws NullReferenceException.
        foreach (string name in new[] { "highlight", "guide", "outline" })
            boardObj.transform.Find(name).GetComponent<Renderer>().enabled = false;

        // Header, score, progress, preview
        Text header = text("header", canvas);
        // Init uses the new object as parent, so the label and score text become children of
        // "scoreBox".
        ScoreControl score = add<ScoreControl>(ui("scoreBox", canvas), s => {
            s.core = core; s.label = mapped("scoreLabel", s.gameObject, "score_label");
            s.score = text("score", s.gameObject, "0"); s.scoreUp = add<ScoreUp>(s.score.gameObject);
        });
        Text progressText = text("progress", canvas);
        add<TextFlashAnimator>(progressText.gameObject, f => { f.flashColor = new Color(0.9f, 0.2f, 0.2f); f.shouldFlashColor = true; });
        ProgressControl progress = add<ProgressControl>(progressText.gameObject, p => {
            // The warnings start at 5 moves or 10 left, going by the field names.
            p.core = core; p.progressText = progressText; p.warningMoves = 5; p.warningTime = 10; p.soundManager = sound; });
        GameObject preview = ui("preview", canvas);
        preview.transform.localPosition = new Vector3(0, 3.6f, 0);
        PreviewControl previewControl = add<PreviewControl>(preview, p => {
            p.core = core; p.previewTilePrefab = previewTile; p.margins = margins; p.shown = true; });
        // Host resets this at each scene load, in `clear`, before the scene is built again.
        Host.previewSlot = preview;

        // Popups, bubbles, float texts
        PopupManager popups = add<PopupManager>(ui("popups", canvas), p => {
            // Same two popup templates as Legacy's, here also given the core.
            p.core = core; p.popupPrefab2Btn = popup("popup2", canvas, true); p.popupPrefab1Btn = popup("popup1", canvas, false); });
        GameObject mintObj = ui("mint", canvas);
        Animator mintAnim = animator(mintObj);
        // The mint button is on screen for Host only while its animator's "Show" flag is true.
        Host.showWhen(mintObj, () => mintAnim.GetBool("Show"));
        MintButtonControl mint = add<MintButtonControl>(mintObj, m => m.core = core);
        press(mintObj, mint.mintWords);
        BubbleManager bubbles = add<BubbleManager>(ui("bubbles", canvas), b => {
            b.bubblePrefabs = Enumerable.Range(0, 4).Select(i => bubble()).ToArray();
            // Unlike Legacy, the second marker sits on the canvas, not under the preview.
            b.markers = new[] { mintObj, ui("nextMarker", canvas) };
        });
        GameObject floatObj = obj("floatText", canvas, false);
        // The float text starts inactive, one unit up. Its MeshRenderer is added before the
        // TextMesh.
        floatObj.transform.localPosition = new Vector3(0, 1, 0);
        add<MeshRenderer>(floatObj);
        animator(floatObj);
        FloatOutText floatText = add<FloatOutText>(floatObj, f => {
            f.textMesh = add<TextMesh>(floatObj); f.origin = floatObj.transform; f.killTime = 3; f.textAlpha = 1; f.soundManager = sound; });

        // Panels reached from buttons
        NotificationControl notification = add<NotificationControl>(ui("notifications", canvas), n => n.core = core);
        // Pressing the notifier panel itself calls `onButtonClick`.
        SlideTransition notifierSlide = slide("notifier", canvas);
        Notifier notifier = add<Notifier>(notifierSlide.gameObject, n => {
            n.notificationText = text("notification", notifierSlide.gameObject); n.transition = notifierSlide; });
        press(notifierSlide.gameObject, notifier.onButtonClick);
        notification.notifierBasic = notifier;

        // Made before the item template, because each item needs the meaning panels.
        CreateFormedWordsPanels meanings = formedWordPanels(canvas, core);
        GameObject itemPrefab = ui("item", prefabs);
        ItemControl item = add<ItemControl>(itemPrefab, i => {
            i.wordText = text("word", itemPrefab); i.pointsText = text("points", itemPrefab); i.createFormedWordPanels = meanings; });
        // Pressing an item template calls `showMeaningPanel`.
        press(itemPrefab, item.showMeaningPanel);

        // The board scene passes its core, unlike the title and legacy scenes.
        GameObject settingsButton = settings(canvas, sound, core);
        myWords(canvas, core, itemPrefab, settingsButton);
        GameObject mintedButton = mintedWords(canvas, itemPrefab);
        help(canvas, core);
        LetterChooser letters = letterChooser(canvas, core);
        ContextButtonManager context = add<ContextButtonManager>(ui("contextButtons", canvas), c => {
            c.simpleButtonPrefab = contextButton(); c.offset = 0.2f; });
        RampUpControl rampUp = rampUpControl(canvas, core, sound);
        // The tutorial suppresses ramp-up's start instruction.
        rampUp.supressStartInstruction = tutorial;
        // Given the object made right after the canvas.
        surprise(surpriseObj, canvas, core, sound, notification);
        rewards(canvas, core, sound, notification, popups);
        GameObject screenshotButton = screenshot(canvas, core, boardObj, sound);
        encouragement(canvas, core, sound);

        // Game over panel
        GameObject over = ui("gameOver", canvas, false);
        // Exactly one page shows while game-over is active: stats while "Right" is false, words
        // while it is true.
        Animator statsSlide = animator(over);
        GameObject stats = ui("statsPage", over), wordsPage = ui("wordsPage", over);
        Host.showWhen(stats, () => !statsSlide.GetBool("Right"));
        Host.showWhen(wordsPage, () => statsSlide.GetBool("Right"));
        GameObject wordItem = ui("wordItem", prefabs);
        // A word list item is only a Text.
        add<Text>(wordItem);
        GameOverPanelControl gameOver = add<GameOverPanelControl>(over, g => {
            g.core = core; g.statsPanelAnimator = statsSlide; g.soundManager = sound; g.itemPrefab = wordItem;
            g.scoreLabel = text("scoreTitle", stats, "SCORE"); g.scoreText = text("finalScore", stats);
            g.bonusText = text("bonus", stats); g.hiScoreLabel = text("highScoreTitle", stats, "HIGH SCORE");
            g.hiScoreText = text("highScore", stats); g.typeLabel = text("mode", stats);
            g.wordsMintedLabel = text("wordsMinted", stats);
            g.surpriseWordText = mapped("surpriseComing", stats, "over_surprise").gameObject;
            // `mapped` leaves the object active, so it is hidden here.
            g.surpriseWordText.SetActive(false);
            g.listView1 = ui("words3", wordsPage, false); g.listView2 = ui("words4", wordsPage, false); g.listView3 = ui("words56", wordsPage, false);
        });
        rating(stats, core, popups);
        button("share_score", stats, gameOver.shareScore);
        button("leaderboard", stats, gameOver.showLeaderBoards);
        // "word_lists" and "stats" flip the pages through `goRight` and `goLeft`.
        button("word_lists", stats, gameOver.goRight);
        button("stats", wordsPage, gameOver.goLeft);

        // The board's own scripts
        UIControl uiControl = tutorial ? add<AssistedUIControl>(boardObj, a => {
            // Only the tutorial's AssistedUIControl gets these references, and it starts with its
            // objects disabled.
            a.previewControl = previewControl; a.scoreControl = score; a.progressControl = progress; a.rampUpControl = rampUp;
            a.wordsMintedButton = mintedButton; a.settingsButton = settingsButton; a.screenshotButton = screenshotButton;
            a.headerText = header; a.disableObjectsInitially = true;
        }) : add<UIControl>(boardObj);
        // Both UI control types get these fields after creation.
        uiControl.gameOverPanel = gameOver; uiControl.popupManager = popups; uiControl.floatOutText = floatText;
        uiControl.floatColors = new[] { Color.white }; uiControl.preview = preview; uiControl.bubbleManager = bubbles;
        uiControl.previewBubbleText = "This letter comes next";
        // The cast works because the tutorial branch above made an AssistedUIControl. The
        // `(Action)` cast gives both branches one type.
        button("restart", over, tutorial ? ((AssistedUIControl)uiControl).restartGame : (Action)gameOver.restartGame);
        button("home", over, uiControl.gotoTitleScreen);
        add<BoardMarquee>(boardObj, m => { m.lines = new[] { "GAME", "OVER" }; m.tilePrefab = tile("marqueeTile"); });
        add<PowerupControl>(boardObj, p => { p.notification = notification; p.contextButtonManager = context; p.letterChooser = letters; });
        // Panels are found by name with First, which throws InvalidOperationException if a name is
        // missing. The list runs lowest first, so the popups, listed last, win when several show.
        Host.modal(new[] { "gameOver", "myWords", "mintedPanel", "helpPanel", "sharePanel", "meaningsPanel", "letterChooser",
            "offerPopup", "rewardPopup", "popup2", "popup1" }.Select(n => Engine.allObjects.First(go => go.name == n)).ToArray());
    }

    /// <summary>
    /// Origins and destinations are (col, row). C at (1,2) and A at (2,2) start placed. Then T
    /// moves from (3,0) to (3,2), making C A T along row 2.
    /// </summary>
    static void tutorialSteps(AssistedBoardSession s) {
        s.steps = new[] {
            step(AssistedStep.ExpectedAction.INITIAL, "C", 1, 2, 1, 2, "Drag the T down next to CA"),
            step(AssistedStep.ExpectedAction.INITIAL, "A", 2, 2, 2, 2, ""),
            step(AssistedStep.ExpectedAction.TILE_MOVE, "T", 3, 0, 3, 2, "Words run along rows and columns",
                AssistedStep.Response.ACKNOWLEDGE, "You made CAT!", AssistedStep.ShowObject.PREVIEW, "Tap MINT to collect it"),
            step(AssistedStep.ExpectedAction.MINT, "", 4, 4, 0, 4, "Minted words score points", showObject: AssistedStep.ShowObject.ALL),
            step(AssistedStep.ExpectedAction.TILE_MOVE, "S", 4, 4, 0, 4, "Now make words of your own!",
                AssistedStep.Response.COMPLETE, "Well done! Each move brings a new letter."),
        };
        // These texts answer a wrong move, a mint before the word, and a move where a mint was
        // expected.
        s.undesiredMoveMessage = "Move the lit tile to the outlined slot.";
        s.undesiredMintMessage = "Form the word first, then mint it.";
        s.mintNotMoveMessage = "Tap MINT to collect the word.";
    }

    /// <summary>
    /// Takes column before row, so x of each Vector2 is the column and y the row.
    /// </summary>
    static AssistedStep step(AssistedStep.ExpectedAction action, string letter, int col, int row, int toCol, int toRow, string header,
                             AssistedStep.Response response = AssistedStep.Response.NONE, string responseText = "",
                             AssistedStep.ShowObject showObject = AssistedStep.ShowObject.NONE, string mintText = "") {
        return new AssistedStep {
            expectedAction = action, letter = letter, origin = new Vector2(col, row), destination = new Vector2(toCol, toRow),
            headerText = header, response = response, responseText = responseText, showObject = showObject, mintText = mintText };
    }

    /// <summary>Makes the tile prefabs of a scene, which share their animator clips and sparkle.</summary>
    internal static Func<string, GameObject> tileMaker(SoundManager sound) {
        // One controller is shared by every tile this maker builds. It has three "state" entries
        // keyed by TileControl.State values and one "emphasize" entry.
        RuntimeAnimatorController clips = new RuntimeAnimatorController()
            .add("state", (int)TileControl.State.SPAWN, 0.3f, null, "onTileDropComplete")
            .add("state", (int)TileControl.State.MOVING, 0.25f, "moveFactor", "onTileDropComplete")
            .add("state", (int)TileControl.State.DROPPED, 0.15f, null, "onTileDropComplete")
            .add("emphasize", true, 0.5f);
        // One sparkle particle template under the prefabs holder, with a lifetime of 0.5.
        ParticleSystem sparkle = add<ParticleSystem>(sprite("sparkle", prefabs, 0.5f).gameObject, p => p.startLifetime = 0.5f);
        // The returned function captures the clips, sound and sparkle, so each call builds a new
        // template sharing them.
        return name => tile(name, clips, sound, sparkle);
    }

    /// <summary>
    /// Tagged "Preview" and given a BoxCollider2D. Host's "tap preview" aims at the first visible
    /// Collider2D under the preview slot.
    /// </summary>
    internal static GameObject previewTileOf(Func<string, GameObject> tile) {
        GameObject preview = tile("previewTile");
        preview.tag = "Preview";
        add<BoxCollider2D>(preview);
        return preview;
    }

    /// <summary>A slot prefab: a sprite of the given size, a collider tagged "Slot", its booster icons.</summary>
    internal static GameObject slot(float size, float hitSize) {
        // Tagged "Slot". The three booster icons start inactive, and Host's board printout shows
        // 2, 3 or W for the first one active.
        GameObject slot = sprite("slot", prefabs, size).gameObject;
        slot.tag = "Slot";
        add<BoxCollider2D>(slot, c => c.size = new Vector2(hitSize, hitSize));
        add<SlotControl>(slot, s => { s.letter2x = grow("2L", slot); s.letter3x = grow("3L", slot); s.wordX = grow("W", slot); });
        return slot;
    }

    /// <summary>
    /// Host skips TextMesh objects under a TileControl when listing screen text; tiles appear only
    /// in its board grid.
    /// </summary>
    static GameObject tile(string name, RuntimeAnimatorController clips, SoundManager sound, ParticleSystem sparkle) {
        GameObject t = sprite(name, prefabs).gameObject;
        TextMesh letter = add<TextMesh>(obj("letter", t));
        add<MeshRenderer>(letter.gameObject);
        TextMesh points = add<TextMesh>(obj("points", t));
        add<MeshRenderer>(points.gameObject);
        // Three blank sprites for the multiplier icons. The wildcard image starts inactive.
        SpriteSelector icons = add<SpriteSelector>(sprite("icons", t).gameObject, s => s.sprites = new[] { new Sprite(), new Sprite(), new Sprite() });
        GameObject wild = sprite("wildcard", t, 1, false).gameObject;
        add<TileControl>(t, c => {
            c.letterText = letter; c.pointsText = points; c.multiplierIcons = icons; c.wildCardImage = wild;
            c.normalColor = Color.black; c.highlightedColor = new Color(0.1f, 0.5f, 0.1f); c.soundManager = sound;
            c.animControllerPrefab = clips; c.sparkleParticlePrefab = sparkle;
        });
        // The Animator is added after TileControl and uses the same clips.
        animator(t, clips);
        return t;
    }

    /// <summary>
    /// Starts inactive. The body is the popup's own RectTransform. Only the one-button form gets a
    /// title, and button labels start empty.
    /// </summary>
    internal static Popup popup(string name, GameObject canvas, bool twoButtons) {
        GameObject go = ui(name, canvas, false);
        Popup p = add<Popup>(go, x => { x.bodyTransform = (RectTransform)go.transform; x.showCurve = curve(0.2f); });
        if (!twoButtons) p.titleText = text("title", go);
        p.messageText = text("message", go);
        if (twoButtons) {
            p.positiveButton = label(button("yes", go, () => p.onClick(true)), "");
            p.negativeButton = label(button("no", go, () => p.onClick(false)), "");
        } else {
            p.okButton = label(button("ok", go, p.onClick), "");
        }
        return p;
    }

    internal static GameObject bubble() {
        GameObject b = ui("bubble", prefabs);
        add<Bubble>(b, x => { x.bodyText = text("bubbleText", b); x.bubbleAnimator = animator(b); });
        // The shake curve runs from -0.1 to 0.1 over 0.1 and back, repeating, with amplitude 0.2.
        add<Shaker>(b, s => { s.shakeCurve = curve(0.1f, -0.1f, 0.1f, WrapMode.PingPong); s.shakeAmplitude = 0.2f; });
        return b;
    }

    /// <summary>
    /// The meaning pages form a pager strip that fills the panel. Its single page template starts
    /// inactive. Swipes and the left/right buttons both go through SwipeHandler to the scroll
    /// script's `panelSetter`. Returns the control for the item template.
    /// </summary>
    static CreateFormedWordsPanels formedWordPanels(GameObject canvas, BoardCore core) {
        SlideTransition panel = slide("meaningsPanel", canvas);
        GameObject contents = ui("meaningPages", panel.gameObject);
        Host.pager(contents);
        PanelMover mover = add<PanelMover>(contents, m => m.scrollingSpeed = 5);
        // `stretch` returns the same object, so this is the strip's RectTransform.
        RectTransform rect = (RectTransform)stretch(contents).transform;
        GameObject page = stretch(ui("meaningPage", contents, false));
        add<FormedWordTemplate>(page, f => {
            f.wordText = text("meaningWord", page); f.wordTypeText = text("wordType", page); f.wordMeaningText = text("meaning", page); });
        CreateFormedWordsPanels control = add<CreateFormedWordsPanels>(ui("meanings", canvas), c => {
            c.formedWordContents = contents; c.formedWordContent = page; c.formedWordContentsRect = rect; c.ObjectGap = 1;
            c.formedWordObjects = new List<GameObject>(); c.transition = panel; c.core = core;
            c.background = ui("meaningsShade", canvas, false);
        });
        FormedWordScrollScript scroll = add<FormedWordScrollScript>(panel.gameObject, s => {
            s.currentFocusFormedWord = 1; s.createFormedWordsPanels = control; s.scrollLength = 1; s.panelMover = mover; });
        // The swipe event is made in init so the next line has an event to add a listener to.
        SwipeHandler swipe = add<SwipeHandler>(panel.gameObject, s => { s.swipeLimit = 100; s.onSwipe = new SwipeHandler.SwipeEvent(); });
        swipe.onSwipe.AddListener(scroll.panelSetter);
        control.scroll = scroll;
        control.rightButton = button("right", panel.gameObject, () => swipe.buttonInput("right")).gameObject;
        control.leftButton = button("left", panel.gameObject, () => swipe.buttonInput("left")).gameObject;
        // Closing hides the pages first, then exits the slide.
        button("meanings_close", panel.gameObject, () => { control.hidePanel(); panel.exit(); });
        button("meanings", canvas, control.startAnimatePanel);
        return control;
    }

    /// <summary>
    /// The panel is on screen for Host only while "Show" is set. Its back button and the canvas
    /// "words" button both call `toggle`.
    /// </summary>
    static void myWords(GameObject canvas, BoardCore core, GameObject itemPrefab, GameObject settingsButton) {
        GameObject panel = ui("myWords", canvas);
        Animator slide = animator(panel);
        Host.showWhen(panel, () => slide.GetBool("Show"));
        MyWordsControl control = add<MyWordsControl>(panel, m => {
            m.core = core; m.scoreText = text("myScore", panel); m.bonusText = text("myBonus", panel);
            m.connectionsText = text("myConnections", panel); m.fullLengthText = text("myFullLength", panel);
            m.multiplierText = text("myMultiplier", panel); m.listView = ui("myWordList", panel); m.itemPrefab = itemPrefab;
            m.settingsButton = settingsButton;
        });
        control.backButton = button("words_back", panel, control.toggle).gameObject;
        button("words", canvas, control.toggle);
    }

    /// <summary>
    /// Lists up to 20 items, going by `noOfItems`, with its ScrollRect disabled. Returns the opener
    /// button's object, which the tutorial's UI control receives.
    /// </summary>
    static GameObject mintedWords(GameObject canvas, GameObject itemPrefab) {
        SlideTransition panel = slide("mintedPanel", canvas);
        MintedWordsControl control = add<MintedWordsControl>(ui("mintedWords", canvas), m => {
            m.noOfItems = 20; m.myWordpanel = panel.gameObject; m.transition = panel; m.itemPrefab = itemPrefab;
            m.listView = ui("mintedList", panel.gameObject);
            m.scrollRect = add<ScrollRect>(m.listView, r => r.enabled = false);
            m.noMintedWords = mapped("noMintedWords", panel.gameObject, "minted_none").gameObject;
        });
        control.backButton = button("minted_back", panel.gameObject, control.hideMyWordsPanel).gameObject;
        return button("minted", canvas, control.showMyWordsPanel).gameObject;
    }

    static void help(GameObject canvas, BoardCore core) {
        SlideTransition panel = slide("helpPanel", canvas);
        GameObject contents = stretch(ui("helpPages", panel.gameObject));
        Host.pager(contents);
        PanelMover mover = add<PanelMover>(contents, m => m.scrollingSpeed = 5);
        string[] pages = { "Drag a tile to an empty slot to make words along rows and columns.",
            "Tap MINT to score the words on the board. Crossing words multiply each other.",
            "Fill a whole row or column with one word for a full-length bonus." };
        // Pages are named helpPage1 to helpPage3 from their index, then each is stretched to fill
        // the strip.
        GameObject[] panes = pages.Select((p, i) => text("helpPage" + (i + 1), contents, p).gameObject).ToArray();
        foreach (GameObject pane in panes) stretch(pane);
        GameObject dots = ui("dots", panel.gameObject);
        GameObject controller = ui("help", canvas);
        CreateTutorials tutorials = add<CreateTutorials>(controller, c => {
            c.tutorialContents = contents; c.tutorialContentsRect = (RectTransform)contents.transform; c.ObjectGap = 1;
            c.tutorialObjects = panes; c.transition = panel; c.background = ui("helpShade", canvas, false); c.core = core;
        });
        tutorials.scroll = add<ScrollScript>(controller, s => {
            // The dot template starts inactive under "dots". The focus starts at 1.
            s.dotHolder = dots; s.dot = add<Image>(ui("dot", dots, false)); s.selectedColor = Color.white; s.currentFocusTutorial = 1;
            s.createTutorials = tutorials; s.scrollLength = 1; s.panelMover = mover;
        });
        SwipeHandler swipe = add<SwipeHandler>(panel.gameObject, s => { s.swipeLimit = 100; s.onSwipe = new SwipeHandler.SwipeEvent(); });
        swipe.onSwipe.AddListener(tutorials.scroll.panelSetter);
        button("help_close", panel.gameObject, () => { tutorials.hidePanel(); panel.exit(); });
        // The controller object itself opens the help panel when pressed.
        press(controller, tutorials.startAnimatePanel);
    }

    /// <summary>
    /// Starts inactive. There are 26 buttons, A to Z, each named after its letter.
    /// </summary>
    static LetterChooser letterChooser(GameObject canvas, BoardCore core) {
        GameObject panel = ui("letterChooser", canvas, false);
        add<PanelAnimator>(panel, p => { p.slideInAnim = curve(0.3f); p.slideOutAnim = curve(0.3f); p.triggerTime = 0.3f; });
        LetterChooser chooser = add<LetterChooser>(panel, l => { l.core = core; l.messageText = text("chooserMessage", panel); });
        for (char c = 'A'; c <= 'Z'; c++) {
            // Declared inside the loop, so each button's lambda keeps its own letter.
            string letter = c.ToString();
            button(letter, panel, () => chooser.onButtonClick(letter));
        }
        button("letters_close", panel, chooser.dismiss);
        return chooser;
    }

    static GameObject contextButton() {
        GameObject go = ui("contextButton", prefabs);
        ContextButton cb = add<ContextButton>(go, c => {
            c.buttonText = text("contextLabel", go);
            // The fade effect child starts inactive, with empty text and image lists.
            c.buttonTransition = add<FadeTransition>(ui("fx", go, false), f => { f.growCurve = curve(0.2f); f.texts = new Text[0]; f.images = new Image[0]; });
        });
        press(go, cb.onButtonClick);
        return go;
    }

    static RampUpControl rampUpControl(GameObject canvas, BoardCore core, SoundManager sound) {
        RampUpControl r = add<RampUpControl>(ui("rampUp", canvas), x => {
            x.core = core; x.soundManager = sound;
            // The three instruction texts are identical. The reward texts are four entries, the
            // first empty.
            x.instructionMessages = new[] { "Score {0} to win {1} moves in the next game.", "Score {0} to win {1} moves in the next game.",
                "Score {0} to win {1} moves in the next game." };
            x.rewardMessages = new[] { "", "You now have {0} moves!", "You now have {0} moves!", "You now have {0} moves!" };
            x.failureMessage = "Keep trying!"; x.rewardMessageTitle = "LEVEL UP!";
            x.wildCardTitle = "WILDCARD"; x.wildCardDesc = "Pick up the ? tile and tap SET WILDCARD to choose its letter.";
            x.multBlockTitle = "BOOSTER SLOTS"; x.multBlockDesc = "Words over booster slots score more.";
            x.wildCardImage = new Sprite(); x.multBlockImage = new Sprite();
        });
        // Three slide panels, reward, instruction and intro, each get a title, a description and
        // an OK button wired to ramp-up.
        r.rewardTransition = slide("rewardPanel", canvas);
        r.rewardTitle = text("rewardTitle", r.rewardTransition.gameObject);
        r.rewardDescription = text("rewardDescription", r.rewardTransition.gameObject);
        button("reward_ok", r.rewardTransition.gameObject, r.onClickReward);
        r.instructionTransition = slide("instructionPanel", canvas);
        r.instructionTitle = text("instructionTitle", r.instructionTransition.gameObject);
        r.instructionDescription = text("instructionDescription", r.instructionTransition.gameObject);
        button("instruction_ok", r.instructionTransition.gameObject, r.onClickInstruction);
        r.introTransition = slide("introPanel", canvas);
        r.introTitle = text("introTitle", r.introTransition.gameObject);
        r.introDescription = text("introDescription", r.introTransition.gameObject);
        r.introImage = add<Image>(ui("introImage", r.introTransition.gameObject));
        button("intro_ok", r.introTransition.gameObject, r.onClickIntro);
        return r;
    }

    // Its object comes before the board's, so at game over it dates the next offer before the panel shows.
    static void surprise(GameObject go, GameObject canvas, BoardCore core, SoundManager sound, NotificationControl notification) {
        // The banner times out at 10. Two slide panels follow: the word dialog and the offer, each
        // closed by its own OK.
        SurpriseWordControl s = add<SurpriseWordControl>(go, x => {
            x.core = core; x.soundManager = sound; x.notification = notification; x.surpriseBannerTimeOut = 10; });
        s.dialogTransition = slide("surpriseDialog", canvas);
        mapped("surpriseTitle", s.dialogTransition.gameObject, "surprise_title");
        s.surpriseWordText = text("surpriseWord", s.dialogTransition.gameObject);
        button("surprise_ok", s.dialogTransition.gameObject, s.onClickSurpriseWordDialog);
        s.offerTransition = slide("surpriseOffer", canvas);
        mapped("surpriseOfferText", s.offerTransition.gameObject, "surprise_offer");
        button("offer_ok", s.offerTransition.gameObject, s.dismiss);
    }

    static void rewards(GameObject canvas, BoardCore core, SoundManager sound, NotificationControl notification, PopupManager popups) {
        GameObject go = ui("rewards", canvas);
        RewardControl r = add<RewardControl>(go, x => { x.core = core; x.notification = notification; x.soundManager = sound; x.maxOfferSkips = 10; });
        // The rewarded video runs with `testAds` set.
        add<RewardedVideoControl>(go, v => { v.core = core; v.popupManager = popups; v.testAds = true; });
        add<RewardedShareControl>(go, s => {
            s.native = add<Native>(go); s.popupManager = popups;
            s.tweetText = "I am making words, come and play!"; s.fbText = "I am making words, come and play!"; });
        SlideTransition offer = slide("offerPopup", canvas), reward = slide("rewardPopup", canvas);
        r.offerPopup = offer; r.rewardPopup = reward;
        r.offerTitle = text("offerTitle", offer.gameObject);
        r.videoButton = alpha("video", offer.gameObject, r.showRewardedVideo);
        r.twitterButton = alpha("twitter", offer.gameObject, r.shareOnTwitter);
        r.facebookButton = alpha("facebook", offer.gameObject, r.shareOnFacebook);
        // Each close button exits its slide, then tells RewardControl the popup was dismissed.
        button("offer_close", offer.gameObject, () => { offer.exit(); r.onOfferDismissed(); });
        r.rewardTitle = text("rewardPopupTitle", reward.gameObject);
        r.rewardText = mapped("rewardPopupText", reward.gameObject, "reward_text");
        button("reward_close", reward.gameObject, () => { reward.exit(); r.onRewardDismissed(); });
    }

    /// <summary>
    /// Like `Build.button`, but with AlphaButton. The Image is set as the target graphic before the
    /// listener is added.
    /// </summary>
    static AlphaButton alpha(string name, GameObject parent, Action onClick) {
        AlphaButton b = add<AlphaButton>(ui(name, parent));
        b.targetGraphic = add<Image>(b.gameObject);
        b.onClick.AddListener(onClick);
        return b;
    }

    static void encouragement(GameObject canvas, BoardCore core, SoundManager sound) {
        GameObject go = ui("encouragement", canvas);
        Animator anim = animator(go);
        Host.showWhen(go, () => anim.GetBool("Enable"));
        // Same values as Legacy's encouragement, plus the core.
        add<EncouragementControl>(go, e => {
            e.core = core; e.soundManager = sound; e.displayTime = 2;
            e.encouragementText = new[] { "GOOD GOING!", "GREAT STUFF!", "DARN GOOD!", "BINGO!" };
            e.descriptionText = new[] { "A full-length word", " words connected", "A full row and a full column", "You found the surprise word" };
            e.titleText = text("encouragementTitle", go); e.descText = text("encouragementText", go);
        });
    }

    static GameObject screenshot(GameObject canvas, BoardCore core, GameObject boardObj, SoundManager sound) {
        SlideTransition share = slide("sharePanel", canvas);
        GameObject bloom = ui("bloom", canvas);
        // The bloom object is a canvas child. Its BloomEffect animates an Image on the same object
        // over 3, fading alpha from 1 to 0 while size grows from 0 to 1.
        ScreenShotGen gen = add<ScreenShotGen>(ui("screenshotGen", canvas), s => {
            s.core = core; s.captureObject = boardObj; s.sharePanel = share.gameObject; s.transition = share; s.soundManager = sound;
            s.genericText = "Look at my board!"; s.shareText = text("shareText", share.gameObject, s.genericText);
            s.imageHolder = add<Image>(ui("shot", share.gameObject));
            s.screenShotPath = "/"; s.autoScreenShotLimit = 3; s.bonusAllocationValue = 0.5f;
            s.AutomatedText = new[] { "A full column word!", "A full row word!", "A full row and column!", "Half the board in words!" };
            s.bloomEffect = add<BloomEffect>(bloom, b => {
                b.imageAnimate = add<Image>(bloom); b.animateTimer = 3; b.alphaCurve = curve(1, 1, 0); b.sizeCurve = curve(1, 0, 1); });
        });
        // Each share button calls the generator, then exits the share panel. Closing resets the
        // generic flag instead.
        button("share", share.gameObject, () => { gen.shareScreenShot(); share.exit(); });
        button("share_twitter", share.gameObject, () => { gen.shareScreenShotTwitter(); share.exit(); });
        button("share_facebook", share.gameObject, () => { gen.shareScreenShotFacebook(); share.exit(); });
        button("share_close", share.gameObject, () => { gen.resetGenericFlag(); share.exit(); });
        // Returns the capture button's object, which the tutorial's UI control receives as its
        // screenshot button.
        return button("screenshot", canvas, gen.captureScreenShot).gameObject;
    }

    static void rating(GameObject stats, BoardCore core, PopupManager popups) {
        RatingControl rating = add<RatingControl>(ui("rating", stats), r => { r.popupManager = popups; r.appStoreRatingThresh = 4; });
        rating.starPanel = rating.gameObject;
        rating.stars = Enumerable.Range(0, 5).Select(i => {
            // `i` is the Select lambda's parameter, so star1 to star5 pass 0 to 4.
            Button star = button("star" + (i + 1), rating.gameObject, () => rating.onStarCheck(i));
            star.targetGraphic.enabled = false;
            // The cast works because `Build.button` made the target graphic an Image. The graphic
            // is disabled on the line above.
            return (Image)star.targetGraphic;
        }).ToArray();
        GameObject panel = ui("feedback", stats, false);
        FeedbackControl feedback = add<FeedbackControl>(panel, f => {
            f.core = core; f.ratingControl = rating; f.panelTransform = (RectTransform)panel.transform;
            f.showCurve = curve(0.3f); f.hideCurve = curve(0.3f, 1, 0);
            f.toggleGroup = ui("feedbackOptions", panel); f.thankyouLabel = mapped("thanks", panel, "feedback_thanks").gameObject;
        });
        mapped("feedbackQuestion", feedback.toggleGroup, "feedback_question");
        // The group is added to the options holder after the question text, and each option toggle
        // joins it.
        ToggleGroup group = add<ToggleGroup>(feedback.toggleGroup);
        string[] options = { "Too hard", "Too easy", "Not enough words" };
        feedback.options = options.Select((o, i) => {
            Toggle t = toggle("option" + (i + 1), feedback.toggleGroup, feedback.onToggle, group);
            // Each option's label is a Text on the toggle's own object.
            add<Text>(t.gameObject, x => x.text = o);
            return t;
        }).ToArray();
        rating.feedbackControl = feedback;
        rating.feedBackButton = button("feedback_open", stats, feedback.show).gameObject;
    }
}
