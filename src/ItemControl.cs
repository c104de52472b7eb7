/*
 * Fills one list row with an upper-cased word and its points, and keeps the word's info so a tap
 * can open that word's meaning panel. One setWord overload takes a match result and shows base
 * points; the other takes stored word info and shows updated points. Null input leaves the row
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemControl : MonoBehaviour
{
	public Text wordText;
	public Text pointsText;
	public WordProvider.WordInfo wordInfo;
	public CreateFormedWordsPanels createFormedWordPanels;

	public void setWord (MatchInfo info)
	{
		if (info == null)
			return;

		this.wordInfo = info.wordInfo;
		if (this.wordText != null) {
			this.wordText.text = info.wordInfo.word.ToUpper ();
		}
		if (this.pointsText != null) {
			this.pointsText.text = "" + info.basePoints ();
		}
	}

	public void setWord (WordProvider.WordInfo info)
	{
		if (info == null) {
			return;
		}
		this.wordInfo = info;
		if (this.wordText != null) {
			this.wordText.text = info.word.ToUpper ();
		}
		if (this.pointsText != null) {
			this.pointsText.text = "" + info.updatePoints ();
		}
	}

	public void showMeaningPanel ()
	{
		createFormedWordPanels.initializeMintedPanels (wordInfo);
	}
}
