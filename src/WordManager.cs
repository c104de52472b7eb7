/*
 * Scene-persistent singleton owning the WordProvider on its own GameObject: the first instance
 * loads words in Awake and prepares them in Start; later duplicates destroy themselves.
 */
using UnityEngine;

public class WordManager : MonoBehaviour {
  public static WordManager instance = null;
  private WordProvider wordProvider;

  void Awake() {
    if (instance == null) {
      DontDestroyOnLoad (this.gameObject);
      instance = this;

      initialize();
    } else if (instance != this) {
      Destroy (this.gameObject);
    }
  }

  void Start() {
    if(instance == this) {
      wordProvider.prepare();
    }
  }

  private void initialize() {
    wordProvider = GetComponent<WordProvider>();
    wordProvider.load();
  }

  public WordProvider getWordProvider() {
    return wordProvider;
  }
}
