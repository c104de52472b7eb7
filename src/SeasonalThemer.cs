using UnityEngine;

public class SeasonalThemer : MonoBehaviour {

    public ThemeProvider.SeasonalTheme season;

	// Use this for initialization
	void Start () {

        // With no DataManager the object keeps its state. Otherwise it stays active only while the
        // theme applies this season.
        if (DataManager.instance != null)
        {
            gameObject.SetActive (DataManager.instance.theme.shouldApplySeasonalTheme(season));
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
