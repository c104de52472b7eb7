/*
 * Watches each words-formed event during play, picks a share message for a big matched-tile count
 * or a new full-length word, and then either schedules a screen capture or sets the bloom flag
 * once the automatic capture count has reached its limit. The capture coroutine waits for the end
 * of the frame and reads the screen rectangle covering captureObject's renderers. It saves that as
 * a PNG, shows it in the share panel and pauses the session. The share methods and
 * resetGenericFlag resume the session. The automatic capture count is kept in PlayerPrefs so it
 * survives restarts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScreenShotGen : MonoBehaviour {
    const string KEY_AUTO_SCRCOUNT="AutoScreenShotCount";
    public BoardCore core;
    public GameObject captureObject;
    public GameObject sharePanel;
    public Text shareText;
    public Image imageHolder;
    public string screenShotPath;
    public bool genericFlag = false;
    public string genericText;
    public string[] AutomatedText;
    public int autoScreenShotLimit;
    private int autoScreenShotCount;
	public BloomEffect bloomEffect;
    public float bonusAllocationValue;
    public SoundManager soundManager;
    public Transition transition;
    Rect captureRange;
    private Sprite lastScrnShot;

    private float noOfCols;
    private float noOfRows;
    private int minMatchTileCount;
    private int matchedTileCount;

    private BoardPolicy policy;

    void Start()
    {
        policy = DataManager.instance.policy;
        core.getDispatcher().register<WordsFormedEvent>(this.onWordsFormedEvent);
        noOfCols = DataManager.instance.config.cols;
        noOfRows = DataManager.instance.config.rows;
        // The threshold is the given fraction of the board's tile count, truncated; for example, 8
        // rows by 8 columns with 0.5 gives 32, and checkTileCountMatch then needs at least 33
        // matched tiles because its comparison is strict.
        minMatchTileCount = (int)(noOfRows * noOfCols * bonusAllocationValue);
        autoScreenShotCount = PlayerPrefs.GetInt(KEY_AUTO_SCRCOUNT);

    }
    
    void onWordsFormedEvent(GameEvent evt)
    {
        if (core.getSession().getSessionState() == BoardSession.GameState.PLAYING)
        {
            WordMatcher matcher = core.getMatcher();

            // Each scheduled or suppressed capture raises the count, so once it passes the policy
            // interval it wraps to 0 and automatic captures are allowed again.
            if (autoScreenShotCount > policy.getAutoScreenshotInterval())
            {
                autoScreenShotCount = 0;
                PlayerPrefs.SetInt(KEY_AUTO_SCRCOUNT, autoScreenShotCount);            	
            }
            // The tile-count check comes first and the full-length check runs only when it fails;
            // when both fail the generic text is used and bloom is turned off.
            if (!checkTileCountMatch (matcher)) {
                if (!checkFullLengthMatch (matcher)) {
                    genericFlag = true;
                    shareText.text = genericText;
					bloomEffect.disable();
                }
            }
        }
    }

	public bool checkFullLengthMatch (WordMatcher matcher)
    {
        bool retValue = true;
        // Text index 2 is used when the new full-length word is matched by one in the other
        // direction, while 0 and 1 mark a lone column or row; AutomatedText therefore needs at
        // least four entries, since index 3 is used by the tile check.
        switch (matcher.isNewFullLengthWord)
        {
            case WordMatcher.FullLengthMatch.COL:
                genericFlag = false;
                if (matcher.hasFullLengthRow)
                {
            	    shareText.text = AutomatedText[2];
                }
                else
                {
                    shareText.text = AutomatedText[0];
                }
                takeSnapshotOrNotify(3.5f);
                break;
            case WordMatcher.FullLengthMatch.ROW:
                genericFlag = false;
                if (matcher.hasFullLengthCol)
                {
            	    shareText.text = AutomatedText[2];
                }
                else
                {
                    shareText.text = AutomatedText[1];
                }
                takeSnapshotOrNotify(3.5f);
                break;
            default:
                retValue = false;
                break;
        }
        return retValue;
    }

	public bool checkTileCountMatch (WordMatcher matcher)
    {
        bool retValue = false;
        if (matcher.hasNewMatches())
        {
            matchedTileCount = 0;
            foreach (TileControl tile in core.getBoardTiles())
            {
            	if (tile.isMatched) {
                    matchedTileCount++;
                }
            }
            if (minMatchTileCount < matchedTileCount)
            {
		        shareText.text = AutomatedText[3];
                genericFlag = false;
                retValue = true;
                takeSnapshotOrNotify(2f);	
            }
        }
        return retValue;
    }

    /// <summary>
    /// Stops the bloom animation and resumes the session that the capture paused.
    /// </summary>
    public void resetGenericFlag() {
		bloomEffect.animateFlag = false;
		bloomEffect.reset ();
        core.getSession().resume();
    }

    public void captureScreenShot()
    {
        Bounds totalBounds = new Bounds();
        Renderer[] renderers = captureObject.transform.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            // The object's own renderer is left out of the combined bounds.
            if(renderer!=this.GetComponent<Renderer>())
                totalBounds.Encapsulate(renderer.bounds);
        }
        captureRange = BoundsToScreenRect(totalBounds);
        StartCoroutine(captureScrShot(captureRange, screenShotPath, imageHolder, sharePanel, shareText));   
    }

    public Rect BoundsToScreenRect(Bounds bounds)
    {
        // Get mesh origin and farthest extent (this works best with simple convex meshes)
        Vector3 origin = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.min.y, 0));
        Vector3 extent = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.max.y, 0));
        // The rectangle runs in screen pixels from the bounds' min corner to its max corner,
        // projected at z 0.
        return new Rect(origin.x, origin.y, extent.x - origin.x, extent.y - origin.y);
    }

    private IEnumerator captureScrShot(Rect captureRange, string screenShotPath, Image imageHolder, GameObject sharePanel, Text shareText)
    {
        // ReadPixels has to run after the frame is rendered, and the state is checked again
        // because play may have stopped during the Invoke delay.
        yield return new WaitForEndOfFrame();
        if (core.getSession().getSessionState() == BoardSession.GameState.PLAYING)
        {
            Texture2D texture = new Texture2D((int)captureRange.width, (int)captureRange.height, TextureFormat.RGB24, false);
            texture.ReadPixels(captureRange, 0, 0);
            texture.Apply();

            byte[] bytes = texture.EncodeToPNG();
            // screenShotPath is joined straight onto persistentDataPath, so it must carry its own
            // separators; the share methods read this same file.
            System.IO.File.WriteAllBytes(Application.persistentDataPath + screenShotPath + "ScreenShot.png", bytes);
            
            Sprite scrnShot = Sprite.Create(texture, new Rect(0, 0, (int)captureRange.width, (int)captureRange.height), new Vector2(0, 0));
            imageHolder.sprite = scrnShot;
            // The previous capture's sprite and texture are released once the new one replaces them.
            if (lastScrnShot != null) {
                Destroy(lastScrnShot.texture);
                Destroy(lastScrnShot);
            }
            lastScrnShot = scrnShot;
            // The generic text is put back only when no bloom animation is running.
            if (genericFlag && !bloomEffect.animateFlag) {
                shareText.text = genericText;
            }
            core.getSession().pause();
            soundManager.playCameraSound();
            core.getDispatcher().getEvent<UIEvent>().setAction(UIEvent.Action.TAP).setResponse(UIEvent.Response.NONE).setIdentifier("Screenshot Share").notify();
            sharePanel.SetActive(true);
            transition.enter();
        }
        else
        {
            // A capture that is skipped because play has stopped takes back the increment made in
            // takeSnapshotOrNotify.
            autoScreenShotCount--;
            PlayerPrefs.SetInt(KEY_AUTO_SCRCOUNT, autoScreenShotCount);
        }
    }
    public void shareScreenShot()
    {
        // Setting the count to the limit stops further automatic captures until the count passes
        // the policy interval and is reset.
        autoScreenShotCount = autoScreenShotLimit;
        PlayerPrefs.SetInt(KEY_AUTO_SCRCOUNT, autoScreenShotCount);
        Native.shareImage(shareText.text + "\n" + Native.getStoreURL(), Application.persistentDataPath + screenShotPath + "ScreenShot.png");
        core.getSession().resume();
    }

    public void shareScreenShotTwitter()
    {
        autoScreenShotCount = autoScreenShotLimit;
        PlayerPrefs.SetInt(KEY_AUTO_SCRCOUNT, autoScreenShotCount);
        Native.shareImageTwitter(shareText.text + "\n" + Native.getStoreURL(), Application.persistentDataPath + screenShotPath + "ScreenShot.png");
        core.getSession().resume();
    }

    public void shareScreenShotFacebook()
    {
        autoScreenShotCount = autoScreenShotLimit;
        PlayerPrefs.SetInt(KEY_AUTO_SCRCOUNT, autoScreenShotCount);
        Native.shareImageFacebook(shareText.text + "\n" + Native.getStoreURL(), Application.persistentDataPath + screenShotPath + "ScreenShot.png");
        core.getSession().resume();
    }

    void takeSnapshotOrNotify(float delay) {
        // Below the limit a capture is scheduled by method name after the delay; at or above it,
        // only the bloom flag is set. In both cases the count is raised and saved.
        if (autoScreenShotCount < autoScreenShotLimit) {
            Invoke("captureScreenShot", delay);            	
		}
		else {
			bloomEffect.animateFlag = true;
		}
        autoScreenShotCount++;
        PlayerPrefs.SetInt(KEY_AUTO_SCRCOUNT, autoScreenShotCount);
    }
}
