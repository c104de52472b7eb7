/*
 * After a 0.2 s delay, replaces this Text with the cloud provider's greeting, unless the greeting
 * is null or equals ignoreSymbol.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudGreeting : MonoBehaviour {
    Text text;
    public string ignoreSymbol = "~";

	// Use this for initialization
	void Start () {
        text = GetComponent<Text>();
        Invoke("readFromCloud", 0.2f);
	}
	
    void readFromCloud() {
        string greeting = DataManager.instance.cloudProvider.getGreeting();
        if (greeting != null && greeting != ignoreSymbol) {
            print("Cloud text is: " + greeting);
            text.text = greeting;
        }
    }
}
