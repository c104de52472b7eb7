using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of Unity: registers the scenes, runs frames of 1/30 s, turns typed lines into
/// taps, drags, key presses and button presses, and reads the screen back from the game's objects.
/// </summary>
public static class Host {
    public const float FRAME = 1 / 30f;
    public static readonly string[] SCENES = { "scene_splash", "scene_title", "scene_main", "scene_tutorial", "scene_legacy" };

    // What a scene builder hands the host: the object that holds the preview tile.
    public static GameObject previewSlot;
    static Dictionary<GameObject, Func<bool>> shownWhen = new Dictionary<GameObject, Func<bool>>();
    static HashSet<GameObject> pagers = new HashSet<GameObject>();
    static List<GameObject> modals = new List<GameObject>();

    public static void start(string scene) {
        Engine.reset();
        foreach (string name in SCENES) Engine.registerScene(name, () => { clear(); Scenes.build(name, name); });
        Engine.registerScene("scene_legacy_lessons", () => { clear(); Scenes.build("scene_legacy", "scene_legacy_lessons"); });
        Engine.loadScene(scene);
    }

    static void clear() { previewSlot = null; shownWhen.Clear(); pagers.Clear(); modals.Clear(); }

    /// <summary>An object that is on screen only while the condition holds (an animator's slide).</summary>
    public static void showWhen(GameObject go, Func<bool> condition) { shownWhen[go] = condition; }

    /// <summary>Panels that cover the screen, lowest first: while one shows, only its buttons can be pressed.</summary>
    public static void modal(params GameObject[] panels) { modals.AddRange(panels); }

    /// <summary>A strip of pages side by side, moved by its anchors: only the page in view shows.</summary>
    public static void pager(GameObject contents) { pagers.Add(contents); }

    public static void run(float seconds) {
        for (int i = 0; i < Math.Round(seconds / FRAME) && !Engine.quitRequested; i++) Engine.step(FRAME);
        if (Engine.levelLoadTime == Time.time) Engine.step(FRAME);
    }

    /// <summary>Applies one typed line; returns a line to print when it could not be applied.</summary>
    public static string command(string line) {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) { run(1); return null; }
        float seconds = 1;
        switch (w[0]) {
            case "quit": Engine.quitRequested = true; return null;
            case "wait":
                if (w.Length != 2 || !float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) return "usage: wait SECONDS";
                break;
            case "back": Input.hostKey(KeyCode.Escape); break;
            case "pause": Engine.applicationPause(true); break;
            case "resume": Engine.applicationPause(false); break;
            case "drag":
            case "tap": {
                Vector3? from = null, to = null;
                if (w[0] == "tap" && w.Length == 2 && w[1] == "preview") to = from = previewPosition();
                else if (w.Length == (w[0] == "tap" ? 3 : 5)) { from = slotPosition(w[1], w[2]); to = w[0] == "tap" ? from : slotPosition(w[3], w[4]); }
                else return w[0] == "tap" ? "usage: tap ROW COL | tap preview" : "usage: drag ROW COL ROW2 COL2";
                if (from == null || to == null) return "no such place on the board";
                finger(from.Value, to.Value);
                break;
            }
            case "swipe":
                if (w.Length != 2 || w[1] != "left" && w[1] != "right") return "usage: swipe left|right";
                float dx = w[1] == "left" ? -200 : 200;
                Input.hostTouch(new Vector2(200, 400), TouchPhase.Began); Engine.step(FRAME);
                Input.hostTouch(new Vector2(200 + dx, 400), TouchPhase.Moved); Engine.step(FRAME);
                Input.hostTouch(new Vector2(200 + dx, 400), TouchPhase.Ended); Engine.step(FRAME);
                break;
            case "press": {
                if (w.Length < 2) return "usage: press NAME";
                string name = string.Join(" ", w.Skip(1));
                Selectable target = pressable().FirstOrDefault(p => p.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value;
                if (target == null) return "no button '" + name + "' on screen";
                try { // as Unity's event system does, an exception in a click handler is logged and play goes on
                    if (target is Button b) b.onClick.Invoke();
                    else if (target is Toggle t) t.isOn = t.group != null || !t.isOn;
                } catch (Exception e) { Debug.LogException(e); }
                break;
            }
            default: return "unknown command '" + w[0] + "' (drag, tap, swipe, press, back, pause, resume, wait, quit)";
        }
        run(seconds);
        return null;
    }

    // Press on one point, move over the other and stay a frame (as a finger does), release: through Input, Camera and Physics2D.
    static void finger(Vector3 from, Vector3 to) {
        Input.hostPointer(from, true); Engine.step(FRAME);
        Input.hostPointer(to, true); Engine.step(FRAME); Engine.step(FRAME);
        Input.hostPointer(to, false); Engine.step(FRAME);
    }

    static List<SlotControl> slots() {
        return Engine.allObjects.Select(go => go.GetComponent<SlotControl>()).Where(s => s != null && visible(s.gameObject)).ToList();
    }

    static Vector3? slotPosition(string r, string c) {
        if (!int.TryParse(r, out int row) || !int.TryParse(c, out int col)) return null;
        SlotControl slot = slots().FirstOrDefault(s => s.row == row && s.col == col);
        return slot != null ? slot.transform.position : (Vector3?)null;
    }

    static Vector3? previewPosition() {
        if (previewSlot == null || !visible(previewSlot)) return null;
        Collider2D c = previewSlot.GetComponentsInChildren<Collider2D>().FirstOrDefault(x => visible(x.gameObject));
        return c != null ? c.transform.position : (Vector3?)null;
    }

    public static bool visible(GameObject go) {
        if (go == null || !go.activeInHierarchy) return false;
        for (Transform t = go.transform; t != null; t = t.parent) {
            if (shownWhen.TryGetValue(t.gameObject, out Func<bool> shown) && !shown()) return false;
            if (t.parent != null && pagers.Contains(t.parent.gameObject) && t.parent is RectTransform strip && t is RectTransform page
                && Math.Abs(strip.anchorMin.x + page.anchorMin.x) >= 0.5f) return false;
        }
        return true;
    }

    static bool under<T>(GameObject go) where T : Component {
        for (Transform t = go.transform; t != null; t = t.parent) if (t.GetComponent<T>() != null) return true;
        return false;
    }

    /// <summary>The buttons and toggles on screen now; a name used twice gets #1, #2.</summary>
    public static List<KeyValuePair<string, Selectable>> pressable() {
        var list = new List<KeyValuePair<string, Selectable>>();
        GameObject top = modals.LastOrDefault(visible);
        foreach (GameObject go in Engine.allObjects) {
            Selectable s = go.GetComponent<Selectable>();
            if (s != null && s.enabled && s.interactable && visible(go) && (top == null || go.transform.IsChildOf(top.transform)))
                list.Add(new KeyValuePair<string, Selectable>(shown(go), s));
        }
        return list.GroupBy(p => p.Key).SelectMany(g => g.Count() == 1 ? g
            : g.Select((p, i) => new KeyValuePair<string, Selectable>(p.Key + "#" + (i + 1), p.Value))).ToList();
    }

    /// <summary>Everything a player would see now, read back from the game's objects.</summary>
    public static string screen() {
        StringBuilder s = new StringBuilder();
        s.AppendLine("== " + Application.loadedLevelName + " ==");
        boardLines(s);
        foreach (GameObject go in Engine.allObjects) {
            if (!visible(go)) continue;
            Text t = go.GetComponent<Text>();
            TextMesh m = under<TileControl>(go) ? null : go.GetComponent<TextMesh>();
            Renderer r = go.GetComponent<Renderer>();
            string shown = t != null && t.enabled && t.color.a > 0 ? t.text
                : m != null && (r == null || r.enabled) && m.color.a > 0 ? m.text : null;
            if (!string.IsNullOrEmpty(shown)) s.AppendLine("  " + Host.shown(go) + ": " + shown.Replace("\n", " / "));
        }
        s.AppendLine("buttons: " + string.Join(", ", pressable().Select(p => p.Key + (p.Value is Toggle t ? (t.isOn ? "(on)" : "(off)") : ""))));
        return s.ToString();
    }

    // One cell a slot: the letter (. when empty), * when it is part of a word, and the booster
    // icon shown on the slot (2 or 3 times the letter, W for the word).
    static void boardLines(StringBuilder s) {
        var grid = slots().ToDictionary(slot => slot.row * 100 + slot.col);
        if (grid.Count == 0) return;
        int rows = grid.Values.Max(x => x.row) + 1, cols = grid.Values.Max(x => x.col) + 1;
        var tiles = new Dictionary<SlotControl, TileControl>();
        foreach (GameObject go in Engine.allObjects) {
            TileControl tile = go.GetComponent<TileControl>();
            if (tile != null && tile.slot != null && visible(go)) tiles[tile.slot] = tile;
        }
        s.AppendLine("    " + string.Concat(Enumerable.Range(0, cols).Select(c => c + "   ")));
        for (int r = 0; r < rows; r++) {
            s.Append(r + "  ");
            for (int c = 0; c < cols; c++) {
                if (!grid.TryGetValue(r * 100 + c, out SlotControl slot)) { s.Append("    "); continue; }
                string cell = tiles.TryGetValue(slot, out TileControl tile) ? tile.letterText.text + (tile.isMatched ? "*" : " ") : ". ";
                string icon = slot.letter2x != null && slot.letter2x.gameObject.activeSelf ? "2"
                    : slot.letter3x != null && slot.letter3x.gameObject.activeSelf ? "3"
                    : slot.wordX != null && slot.wordX.gameObject.activeSelf ? "W" : " ";
                s.Append(" " + cell + icon);
            }
            s.AppendLine();
        }
        TileControl preview = previewSlot != null && visible(previewSlot) ? previewSlot.GetComponentsInChildren<TileControl>().FirstOrDefault(t => visible(t.gameObject)) : null;
        if (preview != null) s.AppendLine("  preview: " + preview.letterText.text);
    }

    static string shown(GameObject go) { return go.name.Replace("(Clone)", ""); }
}
