/// <summary>
/// Holds one UI message as a game event: the text, an optional button label, a delay, a highlight
/// flag and where on screen it goes. Each setter returns the same instance, so a message can be
/// built in one chained call, and clear() puts every field back to its default.
/// </summary>
public class UIMessageEvent : GameEvent {

	/// <summary>
	/// HEADER comes first, so it is the value a new event starts with.
	/// </summary>
	public enum MessageLocation {
        HEADER,
        MINT_BUTTON,
        PREVIEW,
        SCORE,
        PROGRESS,
        RAMP_UP,
	}

	string message;
	string buttonText;
	float delay;
	bool highlight;
	MessageLocation location;

	/// <summary>
	/// Fields keep their language defaults here: both strings are null until set or cleared.
	/// </summary>
	public UIMessageEvent() {

	}

	/// <summary>
	/// Writes the field in place rather than copying, so chaining keeps changing one object.
	/// </summary>
	public UIMessageEvent setMessage(string text) {
		message = text;
		return this;
	}

	public UIMessageEvent setButton(string text) {
		buttonText = text;
		return this;
	}

	public UIMessageEvent setDelay(float delay) {
		this.delay = delay;
		return this;
	}

	public UIMessageEvent setLocation(MessageLocation location) {
		this.location = location;
		return this;
	}

	public UIMessageEvent setHighlighted(bool highlight) {
		this.highlight = highlight;
		return this;
	}

    public string getMessage() {
        return message;
    }

    public string getButton() {
        return buttonText;
    }

    public float getDelay() {
        return delay;
    }

    public MessageLocation getLocation() {
        return location;
    }

    public bool shouldHighlight() {
        return highlight;
    }

    /// <summary>
    /// Text resets to empty rather than null, so getters return non-null after clearing; the
    /// location goes back to HEADER.
    /// </summary>
    public override void clear() {
        message = string.Empty;
        buttonText = string.Empty;
        delay = 0;
        highlight = false;
        location = MessageLocation.HEADER;
	}
}
