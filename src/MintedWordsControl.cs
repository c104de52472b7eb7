/*
 * Lists the most recently minted words from local storage, newest first and at most noOfItems
 * rows, or shows the empty-state object when none exist. Rows are built once in Start from a
 * prefab. Words the word provider has no info for get no row. Showing runs the enter transition
 * and enables scrolling one second later; hiding disables scrolling before the exit transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class MintedWordsControl : MonoBehaviour {

	public	int						noOfItems;
	public 	GameObject 				myWordpanel;
	public	Transition 				transition;
	public 	ScrollRect 				scrollRect;

	public GameObject listView;
	public GameObject itemPrefab;
	public GameObject backButton;
	LocalDataProvider localProvider;
	WordProvider wordProvider;
	public GameObject noMintedWords;

	// Use this for initialization
	void Start () {
		localProvider = DataManager.instance.localProvider;
		wordProvider = WordManager.instance.getWordProvider();
		listMintedWords();
	}


	void listMintedWords()
	{
		if (localProvider.myWordsList.Count > 0) 
		{
			noMintedWords.SetActive (false);
			// Example: 12 stored words with noOfItems 5 give oldestIndex 7, so indices 11 down to
			// 7 are listed. With fewer words than noOfItems, oldestIndex is negative and the j >=
			// 0 check stops the loop at 0.
			int oldestIndex = localProvider.myWordsList.Count - noOfItems;
			for (int j = localProvider.myWordsList.Count - 1; (j >= oldestIndex && j>=0); j--) 
			{
				refreshItem (localProvider.myWordsList[j]);
			}
		} 
		else 
		{
			noMintedWords.SetActive (true);
		}
		return;
	}
		
	public void showMyWordsPanel ()
	{
		myWordpanel.SetActive (true);
		transition.enter ();
		Invoke ("enableScrollRect",1.0f);
	}

	private void enableScrollRect() {
		scrollRect.enabled = true;
	}

	public void hideMyWordsPanel ()
	{
		scrollRect.enabled = false;
		transition.exit ();
	}

	private void refreshItem(string mintedWord) {
		var info = wordProvider.getInfo(mintedWord);
		if (info != null) {
			GameObject go = Instantiate (itemPrefab);
			go.SetActive (true);
			go.transform.SetParent(listView.transform);
			go.transform.localScale = Vector3.one;
			ItemControl item = go.GetComponent<ItemControl>();
			item.setWord (info);
		}
	}
}
