/*
 * Drives the assisted-play HUD from dispatcher events. initialize registers handlers for
 * show-object, UI-message and mint events, and can first hide the six HUD elements so that
 * ShowObjectEvents reveal them one at a time. A UI message can set the header text, optionally
 * hiding it for a delay. It can also attach a single bubble to the mint button, which a later mint
 * event removes, or pass its delay to the ramp-up control. mintBubble is the state shared between
 * the message handler and the mint handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssistedUIControl : UIControl {
    public PreviewControl previewControl;
    public ScoreControl scoreControl;
    public ProgressControl progressControl;
    public RampUpControl rampUpControl;
    
    public GameObject wordsMintedButton;
    public GameObject settingsButton;
    public GameObject screenshotButton;
    public Text headerText;

    /// <summary>
    /// When true, initialize hides the preview, score and progress controls and the three buttons,
    /// and only a ShowObjectEvent naming each one brings it back.
    /// </summary>
    public bool disableObjectsInitially = false;

    private Bubble mintBubble;
    public string mainScreen = "scene_main";

    // Use this for initialization
    void Start () {
    }

    public override void initialize(BoardCore core) {
        print("AssistedUIControl initialize");
        base.initialize(core);
        core.getDispatcher().register<ShowObjectEvent>(onShowObjectEvent);
        core.getDispatcher().register<UIMessageEvent>(onUIMessageEvent);
        core.getDispatcher().register<MintEvent>(onMintEvent);

        if (disableObjectsInitially)
            disableAllObjects();
    }	
    
    public void restartGame(){
        Application.LoadLevel(mainScreen);
        Analytics.logGameRestart(DataManager.instance.config.playMode, DataManager.instance.config.getBoardSize(), core.getTracker().totalScore);
        AdsManager.instance.showInterstitialAd("Game Restart");
    }

    void onShowObjectEvent(GameEvent evt) {
        ShowObjectEvent objectEvent = evt as ShowObjectEvent;

        foreach (ShowObjectEvent.ObjectToShow objectToShow in objectEvent.getObjectsToShow()) {
            switch (objectToShow) {
                case ShowObjectEvent.ObjectToShow.PREVIEW:
                    previewControl.show(true);
                    break;

                case ShowObjectEvent.ObjectToShow.SCORE:
                    scoreControl.show(true);
                    break;

                case ShowObjectEvent.ObjectToShow.PROGRESS:
                    progressControl.show(true);
                    break;

                case ShowObjectEvent.ObjectToShow.WORDSMINTED_BUTTON:
                    wordsMintedButton.SetActive(true);
                    break;

                case ShowObjectEvent.ObjectToShow.SETTINGS_BUTTON:
                    settingsButton.SetActive(true);
                    break;

                case ShowObjectEvent.ObjectToShow.SCREENSHOT_BUTTON:
                    screenshotButton.SetActive(true);
                    break;
            }
        }
    }

    void onUIMessageEvent(GameEvent evt) {
        UIMessageEvent messageEvent = evt as UIMessageEvent;

        switch (messageEvent.getLocation()) {
            case UIMessageEvent.MessageLocation.HEADER:
                headerText.text = messageEvent.getMessage();

                // A positive delay hides the header once its text is swapped, and enableHeader
                // shows it again after the delay. Invoke finds that method by name, so renaming it
                // stops the header from reappearing.
                if (messageEvent.getDelay() > 0) {
                    headerText.enabled = false;
                    Invoke("enableHeader", messageEvent.getDelay());
                }
                break;

            case UIMessageEvent.MessageLocation.MINT_BUTTON: 
                // Only one mint bubble exists at a time. While one is attached, later messages do
                // not change its text and can only shake it. onMintEvent clears the field, so the
                // next message attaches a fresh bubble.
                if (mintBubble == null)
                {
                    mintBubble = bubbleManager.attachBubble(messageEvent.getMessage(), BubbleManager.Marker.MINT_BUTTON, BubbleManager.BubbleType.SMALL_ARROW_BM);
                }
                if (messageEvent.shouldHighlight())
                {
                    mintBubble.shake(1.0f);
                }
                break;

            case UIMessageEvent.MessageLocation.RAMP_UP:
                rampUpControl.showRampUpInstruction(messageEvent.getDelay());
                break;

            case UIMessageEvent.MessageLocation.SCORE:
                break;

            case UIMessageEvent.MessageLocation.PROGRESS:
                break;
        }
    }

    void onMintEvent(GameEvent evt) {
        // Kills the bubble and drops the reference; with no bubble attached, a mint event does
        // nothing.
        if (mintBubble != null) {
            mintBubble.kill();
            mintBubble = null;
        }
    }

    void enableHeader() {
        headerText.enabled = true;
    }

    void disableAllObjects() {
        previewControl.show(false);
        scoreControl.show(false);
        progressControl.show(false);
        wordsMintedButton.SetActive(false);
        settingsButton.SetActive(false);
        screenshotButton.SetActive(false);
    }
}
