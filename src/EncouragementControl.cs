using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a timed pop-up for notable word formations and pauses the session while it is shown.
/// Without a core (the legacy board), it only shows the pop-up: that board calls showEncouragement
/// itself and holds its input while isShowing is set.
/// </summary>
public class EncouragementControl : MonoBehaviour {
    public enum EncouragementType { GOOD_GOING=0, GREAT_STUFF=1, DARN_GOOD=2, BINGO=3 };

    public float displayTime = 3f;
    public string[] encouragementText;
    public string[] descriptionText;
    public BoardCore core;

    private Animator animator;
    public Text titleText;
    public Text descText;
    public SoundManager soundManager;

    public bool isShowing;

    /// <summary>
    /// The largest cluster size already praised. A GREAT_STUFF message needs a cluster of at least
    /// 4 that beats this value.
    /// </summary>
    private int maxConnectedWords = 0;

    void Start() {
        if (core != null) core.getDispatcher().register<WordsFormedEvent>(onWordsFormedEvent);
        animator = GetComponent<Animator>();
    }

    void onWordsFormedEvent(GameEvent evt) {
        if (core.getSession().getSessionState() == BoardSession.GameState.PLAYING) {
            WordsFormedEvent wordsFormedEvent = evt as WordsFormedEvent;
            WordMatcher matcher = core.getMatcher();
            int maxClusterSize = wordsFormedEvent.getMaxClusterSize();

            // A special word takes priority over full-length matches. A new full-length row or
            // column is upgraded to DARN_GOOD when the other axis already has a full-length word.
            if (matcher.isNewSpecialWord) {
                showEncouragement(EncouragementType.BINGO);
            } else {
                switch (matcher.isNewFullLengthWord) {
                    case WordMatcher.FullLengthMatch.COL:
                        if (matcher.hasFullLengthRow) {
                            showEncouragement(EncouragementType.DARN_GOOD);
                        } else {
                            showEncouragement(EncouragementType.GOOD_GOING);
                        }
                        break;
                    case WordMatcher.FullLengthMatch.ROW:
                        if (matcher.hasFullLengthCol) {
                            showEncouragement(EncouragementType.DARN_GOOD);
                        } else {
                            showEncouragement(EncouragementType.GOOD_GOING);
                        }
                        break;
                    default:
                        if (maxClusterSize >= 4 && maxClusterSize > maxConnectedWords) {
                            // The size is put in front of the GREAT_STUFF descriptionText entry, so
                            // that entry should read as a suffix. For example, a size of 5 reads
                            // as "5" followed by the entry.
                            showEncouragement(EncouragementType.GREAT_STUFF, maxClusterSize + descriptionText[(int)EncouragementType.GREAT_STUFF]);
                            maxConnectedWords = maxClusterSize;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The type's numeric value indexes the voice, encouragementText and descriptionText, so those
    /// must keep the enum order. With a core, each call pauses the session, and each scheduled hide
    /// resumes it.
    /// </summary>
    public void showEncouragement(EncouragementType type, string description = null) {
        soundManager.playEncouragementVoice((int)type);
        animator.SetBool("Enable", true);
        isShowing = true;
        if (core != null) core.getSession().pause();
        if (titleText != null) {
            titleText.text = encouragementText[(int)type];
        }
        if (descText != null) {
            if (description != null) {
                descText.text = description;
            } else {
                descText.text = descriptionText[(int)type];
            }
        }
        Invoke("hideEncouragement", displayTime);
    }

    public void hideEncouragement() {
        if (core != null) core.getSession().resume();
        isShowing = false;
        animator.SetBool("Enable", false);
    }
}
