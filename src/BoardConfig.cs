/*
 * Holds the board's row and column counts and the play mode, and converts between the size codes
 * and dimensions. setBoardSize turns a code into rows and columns, and the static getBoardSize
 * maps dimensions back to a code.
 */
using UnityEngine;

public class BoardConfig : MonoBehaviour {

    public const int BOARDSIZE_5X5 = 0;
    public const int BOARDSIZE_6X6 = 1;
    public const int BOARDSIZE_7X7 = 2;
    public const int BOARDSIZE_8X8 = 3;

    public const int MAX_BOARDS = 10;
    public const int MAX_CONNECTED_WORDS = 10;
    public const int MAX_WORDSCORE_COUNT = 10;

    public enum PlayMode {
        MOVES,
        TIMED,
        NONE
    }

    public int rows;
    public int cols;
    public PlayMode playMode;

    public void setBoardSize(int boardSize) {
        switch (boardSize) {
            case BOARDSIZE_5X5:
                rows = 5;
                cols = 5;
                break;

            case BOARDSIZE_6X6:
                rows = 6;
                cols = 6;
                break;

            case BOARDSIZE_7X7:
                rows = 7;
                cols = 7;
                break;

            case BOARDSIZE_8X8:
                rows = 8;
                cols = 8;
                break;

            // Any code outside the four known values falls back to 5x5.
            default:
                rows = 5;
                cols = 5;
                break;
        }
    }

    public int getBoardSize() {
        return getBoardSize(rows, cols);
    }

    public string getBoardDesc() {
        return rows + "x" + cols;
    }

    /// <summary>
    /// Only square 6, 7 or 8 boards get their own code; any other dimensions, such as 6 by 7,
    /// report BOARDSIZE_5X5.
    /// </summary>
    public static int getBoardSize(int rows, int cols) {
        if (rows == 8 && cols == 8)
            return BOARDSIZE_8X8;

        if (rows == 7 && cols == 7)
            return BOARDSIZE_7X7;

        if (rows == 6 && cols == 6)
            return BOARDSIZE_6X6;

        return BOARDSIZE_5X5;
    }
}
