/*
 * A one-shot button: its setters chain by returning this, and a click runs the listener once, then
 * hides the object, drops the listener and destroys it after half a second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContextButton : MonoBehaviour {
    public delegate void ClickListener();
    public Text buttonText;
    public Transition buttonTransition;

    private ClickListener listener;

    // Use this for initialization
    void Start() {
    }

    public ContextButton setClickListener(ClickListener listener) {
        this.listener = listener;
        return this;
    }

    public ContextButton setText(string text) {
        this.buttonText.text = text;
        return this;
    }

    public void show(bool enable = true) {
        gameObject.SetActive(enable);
        buttonTransition.enter();
    }

    public void onButtonClick() {
        if (listener != null) {
            listener();
        }

        kill();
    }

    public void kill() {
        show(false);
        // Clearing the listener means a further click before destruction cannot call it again.
        setClickListener(null);
        Destroy(this.gameObject, 0.5f);
    }
}
