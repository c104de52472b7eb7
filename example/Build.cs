/*
 * Builds scene objects in code: each helper makes a GameObject, adds components and sets their
 * fields, then returns the new object or component. The helpers stack. `text` and `button` call
 * `ui`, `ui` calls `obj`, and every component is added through `add`, so an init callback runs
 * right after `AddComponent`. `persistent` makes the objects every scene shares and the inactive
 * "Prefabs" holder. Later helpers use that holder as the parent for templates, so `persistent`
 * must run before any of them.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers that make scene objects the way the editor would, with their inspector values.
/// </summary>
public static class Build {
    /// <summary>
    /// Set only by `persistent`. Until then it is null, and a template given it as parent is left
    /// at the scene root, active.
    /// </summary>
    public static GameObject prefabs;

    public static GameObject obj(string name, GameObject parent = null, bool active = true) {
        GameObject go = new GameObject(name);
        // `false` keeps the local position, rotation and scale as set instead of adjusting them to
        // keep the world placement.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        if (!active) go.SetActive(false);
        return go;
    }

    public static GameObject ui(string name, GameObject parent, bool active = true) {
        GameObject go = obj(name, parent, active);
        // On a fresh GameObject, adding a RectTransform replaces the plain Transform. Code that
        // later casts `transform` to RectTransform depends on this.
        go.AddComponent<RectTransform>();
        return go;
    }

    /// <summary>
    /// `init` runs once, right after the component is added and before the caller gets it back. A
    /// null `init` is skipped.
    /// </summary>
    public static T add<T>(GameObject go, Action<T> init = null) where T : Component {
        T c = go.AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    public static Text text(string name, GameObject parent, string content = "", bool active = true) {
        return add<Text>(ui(name, parent, active), t => t.text = content);
    }

    /// <summary>
    /// A Text with empty starting content plus a TextMapper carrying `fieldID`, on the same object.
    /// </summary>
    public static Text mapped(string name, GameObject parent, string fieldID) {
        Text t = text(name, parent);
        add<TextMapper>(t.gameObject, m => m.fieldID = fieldID);
        return t;
    }

    /// <summary>
    /// The Image is added on the button's own object and becomes its target graphic.
    /// </summary>
    public static Button button(string name, GameObject parent, Action onClick, bool active = true) {
        Button b = add<Button>(ui(name, parent, active));
        b.onClick.AddListener(onClick);
        b.targetGraphic = add<Image>(b.gameObject);
        return b;
    }

    /// <summary>
    /// The group is set inside init, before the listener is attached. A null `group` leaves the
    /// toggle ungrouped.
    /// </summary>
    public static Toggle toggle(string name, GameObject parent, Action<bool> onChange, ToggleGroup group = null) {
        Toggle t = add<Toggle>(ui(name, parent), x => x.group = group);
        t.targetGraphic = add<Image>(t.gameObject);
        t.onValueChanged.AddListener(onChange);
        return t;
    }

    public static SpriteRenderer sprite(string name, GameObject parent, float size = 1, bool active = true) {
        // A square sprite: `size` 1 gives 1 by 1.
        return add<SpriteRenderer>(obj(name, parent, active), r => r.size = new Vector2(size, size));
    }

    /// <summary>
    /// Linear from `(0, from)` to `(length, to)`. For example, `curve(0.3f)` rises from 0 to 1 over
    /// 0.3, and `curve(0.3f, 1, 1)` stays at 1. Only the wrap past the last key is set.
    /// </summary>
    public static AnimationCurve curve(float length, float from = 0, float to = 1, WrapMode wrap = WrapMode.Default) {
        AnimationCurve c = AnimationCurve.Linear(0, from, length, to);
        c.postWrapMode = wrap;
        return c;
    }

    public static Animator animator(GameObject go, RuntimeAnimatorController controller = null) {
        return add<Animator>(go, a => a.runtimeAnimatorController = controller);
    }

    /// <summary>
    /// Starts inactive. The scale curve is flat at 1 while the slide curves rise 0 to 1 over 0.3.
    /// </summary>
    public static SlideTransition slide(string name, GameObject parent) {
        return add<SlideTransition>(ui(name, parent, false), t => {
            t.slideCurve = curve(0.3f); t.scaleCurve = curve(0.3f, 1, 1); t.slideOutCurve = curve(0.3f);
            t.hasSlideOut = true; t.outTime = 0.3f;
        });
    }

    public static GrowTransition grow(string name, GameObject parent) {
        // An inactive size-1 sprite whose grow curve rises 0 to 1 over 0.2.
        return add<GrowTransition>(sprite(name, parent, 1, false).gameObject, t => t.growCurve = curve(0.2f));
    }

    public static TextAsset asset(string file) {
        // Reads from an "assets" folder under the program's base directory and names the asset
        // after the file. `File.ReadAllText` throws if the file is missing.
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "assets", file))) { name = file };
    }

    /// <summary>The objects every scene holds; their Awake keeps only the first instance.</summary>
    public static SoundManager persistent() {
        GameObject camera = obj("Main Camera");
        camera.tag = "MainCamera";
        add<Camera>(camera);

        GameObject data = obj("DataManager");
        add<DataManager>(data, d => d.appVersion = "1.2");
        // New boards start at the 5x5 size in MOVES mode.
        add<BoardConfig>(data, c => { c.setBoardSize(BoardConfig.BOARDSIZE_5X5); c.playMode = BoardConfig.PlayMode.MOVES; });
        add<BoardPolicy>(data, p => {
            // Four score/moves pairs from `slab`, and four play times. The last pair has score 0.
            p.movesMap = new[] { slab(150, 25), slab(300, 30), slab(450, 35), slab(0, 40) };
            p.playTimes = new[] { 120, 150, 180, 210 };
        });
        add<LocalDataProvider>(data, l => l.currentVersionNumber = 3);
        add<CloudDataProvider>(data);
        add<LanguageProvider>(data, l => l.csvFile = asset("language.csv"));
        add<ThemeProvider>(data, t => t.defaultBackgroundColors = new[] {
            new Color(0.16f, 0.50f, 0.73f), new Color(0.56f, 0.27f, 0.68f), new Color(0.15f, 0.68f, 0.38f), new Color(0.83f, 0.33f, 0.0f) });

        GameObject words = obj("WordManager");
        add<WordManager>(words);
        add<EnglishWordProvider>(words, w => { w.defaultWordList = asset("words.txt"); w.specialWords = asset("special_words.txt"); });

        add<AdsManager>(obj("AdsManager"));
        GameObject music = obj("MusicPlayer");
        // The looping AudioSource is made inside MusicPlayer's init on the same object and stored
        // as its background music.
        add<MusicPlayer>(music, m => m.backgroundMusic = add<AudioSource>(music, a => a.loop = true));

        GameObject sound = obj("SoundManager");
        SoundManager manager = add<SoundManager>(sound);
        // Reflection fills SoundManager's public fields by type. Each AudioSource field gets its
        // own new source on the sound object, and each AudioSource[] field gets an array of four.
        // Fields of other types are left alone, so a new AudioSource field is filled without
        // touching this code.
        foreach (FieldInfo f in typeof(SoundManager).GetFields()) {
            if (f.FieldType == typeof(AudioSource)) f.SetValue(manager, add<AudioSource>(sound));
            else if (f.FieldType == typeof(AudioSource[]))
                f.SetValue(manager, Enumerable.Range(0, 4).Select(i => add<AudioSource>(sound)).ToArray());
        }
        // Inactive, so templates parented here stay out of play. Each call replaces the field with
        // a new holder.
        prefabs = obj("Prefabs", null, false);
        return manager;
    }

    /// <summary>
    /// Pairs a score with a move count as one BoardPolicy.ScoreMap entry.
    /// </summary>
    static BoardPolicy.ScoreMap slab(int score, int moves) { return new BoardPolicy.ScoreMap { score = score, moves = moves }; }
}
