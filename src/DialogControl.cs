using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slides a text dialog in and out through the animator's "fly" bool. The listener runs once, when
/// the fly-out animation reports completion.
/// </summary>
public class DialogControl : MonoBehaviour {

    public Animator flyInAnimator;
    public Text flyInText;
    public SoundManager soundManager;

    private OnFlyOutCompleteListener flyOutListener;

    // Use this for initialization
    void Start()
    {
        
    }

    public void flyInDialog(string text, OnFlyOutCompleteListener listener)
    {
        flyOutListener = listener;
        if (flyInText != null)
        {
            flyInText.text = text;
        }

        if (flyInAnimator != null)
        {
            flyInAnimator.SetBool("fly", true);
        }

        soundManager.playSlideSound();
    }
    public void flyInDialog(string text, OnFlyOutCompleteListener listener, float timeOut) {
        flyInDialog(text, listener);
        // Invoke looks the method up by name, so renaming flyOutDialog silently stops the timed
        // fly-out. A fly-out still pending from an earlier timed dialog is cancelled first.
        CancelInvoke("flyOutDialog");
        Invoke("flyOutDialog", timeOut);
    }
    public void flyOutDialog()
    {
        if (flyInAnimator != null)
        {
            flyInAnimator.SetBool("fly", false);
        }

        soundManager.playSlideSound();
    }

    public void onFlyOutComplete()
    {
        if (flyOutListener != null)
        {
            // Cleared before the call so a repeated completion event does not run the listener
            // twice, and a listener that flies in the next dialog keeps that dialog's listener.
            OnFlyOutCompleteListener listener = flyOutListener;
            flyOutListener = null;
            listener();
        }
    }

    public delegate void OnFlyOutCompleteListener();
}
