/*
 * Presents the daily special word. On game start it either opens the word dialog, reserving the
 * start event, or shows a timed banner when a word exists but the dialog is not due. After a game
 * it may open an offer for a new word. Tapping the banner reopens the dialog, and closing the
 * dialog shows the banner again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurpriseWordControl : MonoBehaviour {

    public BoardCore core;
    
	public Text surpriseWordText;
	public Transition dialogTransition;
    public Transition offerTransition;
    public float surpriseBannerTimeOut = 10;
    public SoundManager soundManager;

    public NotificationControl notification;

    private BoardPolicy policy;
    private WordProvider wordProvider;
    private LocalDataProvider dataProvider;

	void Start () {
        policy = DataManager.instance.policy;
        dataProvider = DataManager.instance.localProvider;
        wordProvider = WordManager.instance.getWordProvider();

        core.getDispatcher().register<GameStartedEvent>(onGameStartedEvent);
        core.getDispatcher().register<PostGameEvent>(onPostGameEvent);
	}

	// event
	private void onGameStartedEvent(GameEvent evt)
	{
	    if (policy.shouldShowSpecialWord())
	    {
	        evt.reserve();
            // The delays go through Invoke by method name, so these strings must match the private
            // methods below.
            Invoke("showSurpriseWord", 0.5f);
	    }
	    else if (policy.hasSpecialWord())
	    {
	        Invoke("showNotification", 0.5f);
	    }
	}

    // event
    private void onPostGameEvent(GameEvent evt)
    {
        if (policy.shouldOfferNewSpecialWord())
        {
            Invoke("showSurpriseOffer", 1f);
        }
    }

	private void showSurpriseWord() 
	{
		surpriseWordText.text = getSurpriseWord();
		dialogTransition.enter();
        soundManager.playSparkleSound(0f);
	}

    private void showSurpriseOffer()
    {
        offerTransition.enter();
        soundManager.playSparkleSound(0f);
    }

    public void onClickSurpriseWordDialog()
    {
        dialogTransition.exit();
        showNotification();
    }

    public void dismiss()
    {
        dialogTransition.exit();
        offerTransition.exit();
    }

	private string getSurpriseWord()
	{
        string s = wordProvider.getSpecialWord(dataProvider.specialDailyWordIndex);
        // When no word exists for the stored index the result is null, and the banner text then
        // ends right after "SURPRISE WORD: ".
        if (s != null)
        {
            return s.ToUpper();
        }
        return null;
	}

    private void showNotification()
    {
        Notifier notifier = notification.getNotifier()
                .setText("SURPRISE WORD: " + getSurpriseWord())
                .setTimeOut(surpriseBannerTimeOut)
                .setListener(() => { showSurpriseWord(); });

        notification.showNotification(notifier);
    }
}
