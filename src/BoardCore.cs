/*
 * Owns the logical board: a grid of tiles mirroring the grid of slots, plus a flat list of the
 * tiles on it. Awake sizes both grids from the config, and Start collects the sibling components,
 * initializes each with this core, then starts the session 0.1 s later. Other components place,
 * move and remove tiles through the methods here, which keep the grid and the list in step. Word
 * checking scans maximal horizontal and vertical runs of tiles, marks the runs the matcher
 * accepts, staggers the highlight of new matches and broadcasts a WordsFormedEvent through the
 * shared dispatcher.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BoardCore : MonoBehaviour {

    private TileControl[,] tileGrid;
    private SlotControl[,] slotGrid;
    private List<TileControl> boardTiles;

    private BoardSession session;
    private BoardInput input;
    private LetterSource letterSource;
    private BoardBuilder builder;
    private BoardConfig config;
    private BoardHighlighter highlighter;
    private UIControl uiControl;
    private Dispatcher dispatcher;

    private WordTracker tracker;
    private WordMatcher matcher;

    private System.Random rand;

    void Awake() {
        config = DataManager.instance.config;
        // The grids take their size from the config at Awake, so rows and cols must already be set
        // then; later config changes do not resize them.
        tileGrid = new TileControl[config.rows, config.cols];
        slotGrid = new SlotControl[config.rows, config.cols];
        boardTiles = new List<TileControl>();

        // Unity's Range with int arguments excludes the maximum, so the seed lies in 100 to 9999.
        rand = new System.Random(UnityEngine.Random.Range(100, 10000));

        dispatcher = new Dispatcher();
        tracker = new WordTracker();
        matcher = new WordMatcher(config.rows, config.cols);
    }

	// Use this for initialization
	void Start () {
        print("Boardcore Start()");
        session = this.GetComponent<BoardSession>();
        input = this.GetComponent<BoardInput>();
        letterSource = this.GetComponent<LetterSource>();
        builder = this.GetComponent<BoardBuilder>();
        highlighter = this.GetComponent<BoardHighlighter>();
        uiControl = this.GetComponent<UIControl>();

        init();

        // Run by name after a short delay so begin comes after init and after the other
        // components' own Start calls for this frame.
        Invoke("begin", 0.1f);
	}

    void init() {
        if (builder != null) {
            builder.initialize(this, slotGrid);
        }
        if (letterSource != null) {
            letterSource.initialize(this);
        }
        if (session != null) {
            session.initialize(this);
        }
        if (uiControl != null) {
            uiControl.initialize(this);
        }
        if (highlighter != null) {
            highlighter.initialize(this);
        }
        tracker.initialize(this);
    }

    void begin() {
        session.begin();
    }

    public BoardSession getSession() {
        return this.session;
    }

    public BoardInput getInput() {
        return this.input;
    }

    public LetterSource getLetterSource() {
        return this.letterSource;
    }

    public BoardBuilder getBuilder() {
        return this.builder;
    }

    public BoardHighlighter getHighlighter() {
        return this.highlighter;
    }

    public UIControl getUIControl() {
        return this.uiControl;
    }

    public Dispatcher getDispatcher() {
        return this.dispatcher;
    }

    public List<TileControl> getBoardTiles() {
        return boardTiles;
    }

    public WordTracker getTracker() {
        return tracker;
    }

    public WordMatcher getMatcher() {
        return matcher;
    }

    public TileControl placeTile(LetterInfo letter, int row, int col, int layerOffset = 0) {
        TileControl tile = builder.makeTile(letter);
        // Unlike the prefab overload below, this one does not call appear, so the caller decides
        // when the tile shows.
        tile.setLayerOffset(layerOffset);
        attachTile(tile, row, col);
        return tile;
    }

    public TileControl placeTile(LetterInfo letter, int row, int col, GameObject prefab) {
        TileControl tile = builder.makeTile(letter, prefab);
        attachTile(tile, row, col);
        tile.appear();
        return tile;
    }

    /// <summary>
    /// Tries three strategies in turn and returns false only when the tile is null or no empty cell
    /// is found. With the default isolateProb of 1 the isolated phase always runs, since Range(0f,
    /// 1f) never exceeds 1. On a 5x5 board that is up to 25 random tries for an isolated cell, then
    /// up to 50 for any empty cell, then a row-major scan.
    /// </summary>
    public bool placeTileRandom(TileControl tile, float isolateProb = 1) {
        bool placed = false;
        if (tile != null) {
            int row = rand.Next(config.rows);
            int col = rand.Next(config.cols);

            // Isolated mode
            if (UnityEngine.Random.Range(0f, 1f) <= isolateProb) {
                // Looks for an empty cell whose four orthogonal neighbours are all empty;
                // diagonals are ignored.
                for (int i = 0; i < config.rows * config.cols; ++i) {
                    placed = canPlace(row, col);
                    if (placed) {
                        attachTile(tile, row, col);
                        break;
                    }
                    else {
                        row = rand.Next(config.rows);
                        col = rand.Next(config.cols);
                    }
                }
            }

            // First Fit
            if (!placed) {
                // Its first check reuses the last random cell left over from the isolated phase.
                for (int i = 0; i < config.rows * config.cols * 2; ++i) {
                    if (tileGrid[row, col] == null) {
                        attachTile(tile, row, col);
                        placed = true;
                        break;
                    }
                    else {
                        row = rand.Next(config.rows);
                        col = rand.Next(config.cols);
                    }
                }
            }

            // Exhaustive last
            if (!placed) {
                // Finds the first empty cell in row-major order, so it succeeds whenever any cell
                // is free.
                for (row = 0; row < config.rows; ++row) {
                    for (col = 0; col < config.cols; ++col) {
                        if (tileGrid[row, col] == null) {
                            attachTile(tile, row, col);
                            placed = true;
                            break;
                        }
                    }
                    if (placed)
                        break;
                }
            }

            if (placed) {
                tile.appear();
            }
        }
        return placed;
    }

    public bool highlightWordMatches(TileControl selectedTile) {
        List<TileControl> line = new List<TileControl>();
        bool wordFound = false;

        matcher.begin(selectedTile);

        foreach (TileControl tile in boardTiles) {
            tile.resetMatched();
            tile.updateIcons();
        }

        // For each row, collects every maximal run of adjacent tiles and passes runs of three or
        // more to the matcher as a whole. When it accepts, every tile in the run is marked.
        for (int i = 0; i < config.rows; ++i) {
            for (int j = 0; j < config.cols; ++j) {
                if (tileGrid[i, j] != null) {
                    line.Clear();
                    while (j < config.cols && tileGrid[i, j] != null) {
                        line.Add(tileGrid[i, j]);
                        ++j;
                    }
                    if (line.Count >= 3) {
                        if (matcher.match(line, WordMatcher.Direction.LEFT_RIGHT)) {
                            foreach (TileControl t in line) {
                                t.isMatched = true;
                            }
                            wordFound = true;
                        }
                    }
                    // The while loop stopped on an empty cell or the edge; stepping back one lets
                    // the for increment land on that cell. For a row A B C _ D, the run A B C is
                    // tested, j returns to 3, and D forms a run of one that is skipped.
                    j -= 1;
                }
            }
        }

        for (int j = 0; j < config.cols; ++j) {
            for (int i = 0; i < config.rows; ++i) {
                if (tileGrid[i, j] != null) {
                    line.Clear();
                    while (i < config.rows && tileGrid[i, j] != null) {
                        line.Add(tileGrid[i, j]);
                        ++i;
                    }
                    if (line.Count >= 3) {
                        if (matcher.match(line, WordMatcher.Direction.TOP_BOTTOM)) {
                            foreach (TileControl t in line) {
                                t.isMatched = true;
                            }
                            wordFound = true;
                        }
                    }
                    i -= 1;
                }
            }
        }

        foreach (TileControl tile in boardTiles) {
            // Tiles that are unmatched, or whose matched state has not changed, are highlighted at
            // once; newly matched tiles are left to the staggered loop below.
            if (tile.isMatched == tile.wasMatchedBefore || !tile.isMatched) {
                tile.highlightMatched();
            }
            tile.updateIcons();
        }

        float delay = 0f;
        // Each tile in a newly matched group starts 0.1 s after the previous one, and each group
        // adds 0.3 s more. Groups of 3 and 4 give 0, 0.1, 0.2, then 0.6, 0.7, 0.8, 0.9.
        foreach (List<TileControl> group in matcher.getNewMatchedTiles()) {
            foreach (TileControl tile in group) {
                tile.highlightMatched(delay);
                delay += 0.1f;
            }
            delay += 0.3f;
        }

        dispatcher.getEvent<WordsFormedEvent>().computeStats(matcher).notify();

        return wordFound;
    }

    public int removeWordMatches() {

        // Matched tiles are gathered first because detachTile removes from boardTiles, which
        // cannot change while it is being enumerated.
        List<TileControl> removedTiles = new List<TileControl>();
        foreach (TileControl tile in boardTiles) {
            if (tile.isMatched) {
                removedTiles.Add(tile);
            }
        }
        foreach (TileControl tile in removedTiles) {
            detachTile(tile);
            removeTile(tile);
        }

        // Returns how many tiles remain on the board.
        return boardTiles.Count;
    }

    public void removeAllTiles() {
        // Works on a copy for the same reason: detachTile shrinks boardTiles.
        List<TileControl> removed = new List<TileControl>(boardTiles);
        foreach (TileControl tile in removed) {
            detachTile(tile);
            removeTile(tile);
        }
    }

    /// <summary>
    /// True only for an empty cell whose up, down, left and right neighbours are empty or off the
    /// board.
    /// </summary>
    private bool canPlace(int row, int col) {
        int[] offsetCols = new int[] { -1, 0, 1, 0 };
        int[] offsetRows = new int[] { 0, -1, 0, 1 };
        bool emptyAdj = true;
        if (tileGrid[row, col] != null) {
            return false;
        }
        for (int i = 0; i < 4; ++i) {
            int adjRow = row + offsetRows[i];
            int adjCol = col + offsetCols[i];

            if (adjRow >= 0 && adjCol >= 0 && adjRow < config.rows && adjCol < config.cols &&
                tileGrid[adjRow, adjCol] != null) {
                emptyAdj = false;
                break;
            }
        }
        return emptyAdj;
    }

    public void attachTile(TileControl tile, int row, int col) {
        tileGrid[row, col] = tile;
        boardTiles.Add(tile);
        tile.attach(slotGrid[row, col]);
        tile.updateIcons();
    }

    private void detachTile(TileControl tile) {
        // Tiles without a slot are not in the grid, so only the kill in removeTile applies to
        // them.
        if (tile.slot != null) {
            tileGrid[tile.slot.row, tile.slot.col] = null;
            boardTiles.Remove(tile);
            tile.detach();
        }
    }

    private void removeTile(TileControl tile) {
        tile.kill();
    }

    /// <summary>
    /// Tiles in any state other than IDLE are treated as absent, so busy tiles cannot be picked up.
    /// </summary>
    public TileControl getAttachedTile(SlotControl slot) {
        TileControl tile = null;
        if (slot != null) {
            TileControl attachedTile = tileGrid[slot.row, slot.col];
            if (attachedTile != null && attachedTile.state == TileControl.State.IDLE) {
                tile = attachedTile;
            }
        }
        return tile;
    }

    public bool isSlotVacant(SlotControl slot) {
        // A null slot counts as not vacant.
        return slot != null ? tileGrid[slot.row, slot.col] == null : false;
    }

    public bool hasMatches() {
        return matcher.getMatchedWords().Count > 0 ? true : false;
    }

    public bool isBoardFull() {
        // Full means the list holds rows times cols tiles, which holds only while the list and
        // grid stay in step.
        return boardTiles.Count == (config.rows * config.cols);
    }

    public bool moveTile(TileControl tile, SlotControl destination, bool force = false) {
        bool success = false;

        // The tile stays in boardTiles; only its grid cell changes.
        if (tile != null && tile.isAttached() && isSlotVacant(destination)) {
            tileGrid[tile.slot.row, tile.slot.col] = null;

            if (force)
                tile.attach(destination);
            else
                tile.moveTo(destination);

            // The grid is updated at once, even when moveTo animates, so the logical board runs
            // ahead of what is drawn.
            tileGrid[destination.row, destination.col] = tile;
            success = true;
        }
        return success;
    }

    public SlotControl getSlot(int row, int col) {
        return slotGrid[row, col];
    }

}
