using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button whose graphic is dimmed while it is not interactable.
/// </summary>
public class AlphaButton : Button {
	private const float DISABLED_ALPHA = 0.5f;

	public new bool interactable {
		get { return base.interactable; }
		set {
			base.interactable = value;
			if (targetGraphic != null) {
				Color c = targetGraphic.color;
				c.a = value ? 1f : DISABLED_ALPHA;
				targetGraphic.color = c;
			}
		}
	}
}
