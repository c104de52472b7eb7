/*
 * On game over, spells the configured lines as tiles on the board, then raises a PostGameEvent.
 * Line i goes on row 1 + i, shifted one column right per line, and each letter appears 0.1 s after
 * the previous one, with 0.6 s more per line. The post-game event fires showDelay plus
 * postDelayFactor seconds per line after game over.
 */
using UnityEngine;

public class BoardMarquee : MonoBehaviour {

    public string[] lines;

    public float showDelay = 1f;
    public float postDelayFactor = 1.6f;

    public GameObject tilePrefab;

    private BoardCore core;

    void Start() {
        core = this.GetComponent<BoardCore>();
        core.getDispatcher().register<GameOverEvent>(onGameOverEvent);
        
    }

    void onGameOverEvent(GameEvent evt) {
        Invoke("showTiles", showDelay);
        Invoke("triggerPostGame", showDelay + (lines.Length * postDelayFactor));
    }

    void showTiles() {
        int row = 1;
        int col = 0;
        for (int i = 0; i < lines.Length; ++i) {
            for (int j = 0; j < lines[i].Length; ++j) {
                TileControl tile = core.getBuilder().makeTile(new LetterInfo(lines[i].Substring(j, 1)), tilePrefab);
                // Each line must fit the grid: row 1 + i must be below the row count and col + j
                // below the column count.
                core.attachTile(tile, row + i, col + j);
                tile.appear(0.1f * j + 0.6f * i);
            }
            col += 1;
        }
    }

    void triggerPostGame() {
        core.getDispatcher().notifyConditional<PostGameEvent>(0);
    }

}
