using UnityEngine;

/// <summary>
/// The title screen's choices: the board size, and the play mode that starts a game.
/// </summary>
public class TitleControl : MonoBehaviour {

    public string playScene = "scene_main";

    /// <summary>
    /// Takes one of BoardConfig's BOARDSIZE codes, e.g. BOARDSIZE_6X6 for a 6x6 board.
    /// </summary>
    public void setBoardSize(int boardSize) {
        DataManager.instance.config.setBoardSize(boardSize);
    }

    /// <summary>
    /// Takes the BoardConfig.PlayMode as an int, the kind of argument a button's OnClick can pass.
    /// </summary>
    public void startGame(int playMode) {
        DataManager.instance.config.playMode = (BoardConfig.PlayMode)playMode;
        Application.LoadLevel(playScene);
    }
}
