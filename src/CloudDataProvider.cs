/*
 * Sends game events to Parse as records it never waits on, and keeps three settings from the Parse
 * remote config: the greeting, the background colors and the ad interval. loadDefaults fills them
 * once from the cached config. sync then fetches a fresh config, and updateData overwrites all
 * three from it, or from the cache again if the fetch faults. Each upload builds a new ParseObject
 * tagged with the device identifier and calls SaveAsync without awaiting it, so its outcome is
 * never observed here.
 */
using UnityEngine;
using Parse;
using System;
using System.Collections.Generic;

public class CloudDataProvider : MonoBehaviour{

	private string greeting = null;
	private Color[] backgroundColors = null;
	/// <summary>
	/// This value is kept whenever the config lacks the interval key.
	/// </summary>
	private int chartboostInterval = 2;

	private bool defaultsLoaded = false;

	
	void Start(){
		sync ();
	}
	
	public void uploadData(BoardCore core){
		WordTracker tracker = core.getTracker();
		LetterSource source = core.getLetterSource();
		ParseObject scores = new ParseObject("ScoreBoard");
		scores["did"] = Native.getDeviceIdentifier();
		scores["score"] = tracker.totalScore;
		scores["wordcount"] = tracker.totalWords;
		scores["bonus"] = tracker.bonusPoints;
		// basescore is the word provider's points for every letter served this game, joined into
		// one string, so served A, B and C are scored as "ABC".
		scores["basescore"] = WordManager.instance.getWordProvider().getPoints(string.Concat(source.getServedLetters().ConvertAll(l => l.letter)));
		scores["uniquewords"] = DataManager.instance.localProvider.myWords.Count;
		scores["mode"] = ""+DataManager.instance.config.playMode;
		scores["version"] = DataManager.instance.appVersion;
		scores["os"] = SystemInfo.operatingSystem;
		
		scores.SaveAsync();
	}
	
	public void uploadFeedback(int option, int rating, BoardCore core){
		ParseObject record = new ParseObject("UserFeedback");
		record["did"] = Native.getDeviceIdentifier();
		record["option"] = option;
		record["rating"] = rating;
		record["score"] = core.getTracker().totalScore;
		record["version"] = DataManager.instance.appVersion;
		record["model"] = SystemInfo.deviceModel;
		record["os"] = SystemInfo.operatingSystem;

		record.SaveAsync();
	}



	public void uploadAppStart (){
		ParseObject record = new ParseObject("AppStart");
		record["did"] = Native.getDeviceIdentifier();
		record["launchNumber"] = LocalDataProvider.getLaunchCount();
		record["version"] = DataManager.instance.appVersion;
		record["os"] = SystemInfo.operatingSystem;
		record.SaveAsync();
	}
	
	public void uploadAdClick(string id){
		ParseObject record = new ParseObject("AdClick");
		record["did"] = Native.getDeviceIdentifier();
		record["launchNumber"] = LocalDataProvider.getLaunchCount();
		record["adid"] = id;
		record["duration"] = Time.time;
		record.SaveAsync();
	}

	public void uploadAdClick(string id, int score){
		ParseObject record = new ParseObject("AdClick");
		record["did"] = Native.getDeviceIdentifier();
		record["launchNumber"] = LocalDataProvider.getLaunchCount();
		record["adid"] = id;
		record["duration"] = Time.time;
		record["score"] = score;
		record.SaveAsync();
	}

	public string getGreeting(){
		return greeting;
	}

	public Color[] getBackgroundColors(){
		// Loads the cached colors even if this runs before Start has called sync.
		loadDefaults ();
		return backgroundColors;
	}

	public int getChartboostInterval(){
		return chartboostInterval;
	}

	/// <summary>
	/// Defaults load before the fetch, so the getters return cached values while the request is
	/// pending; the continuation then replaces them.
	/// </summary>
	public void sync(){
		loadDefaults ();
		ParseConfig.GetAsync().ContinueWith((t) => {
			ParseConfig config = null;
			if(t.IsFaulted){
				print ("Failed to fetch. Using Cached Config.");
				config = ParseConfig.CurrentConfig;
			}else{
				config = t.Result;
			}
			updateData(config);
		});
	}

	public void loadDefaults(){
		if (!defaultsLoaded) {
			greeting = loadGreeting (ParseConfig.CurrentConfig);
			print ("Greeting: " + greeting);
			
			backgroundColors = loadBackgroundColors (ParseConfig.CurrentConfig);

			chartboostInterval = loadChartboostInterval (ParseConfig.CurrentConfig);
			defaultsLoaded = true;
		}
	}

	/// <summary>
	/// Unlike loadDefaults, this always overwrites, so a config without BackgroundColors leaves
	/// backgroundColors null.
	/// </summary>
	private void updateData(ParseConfig config){
		greeting = loadGreeting (config);
		print ("+Greeting: " + greeting);
		
		backgroundColors = loadBackgroundColors (config);

		chartboostInterval = loadChartboostInterval (config);
	}

	private string loadGreeting(ParseConfig config){
		string g = null;
		// On failure g keeps whatever TryGetValue wrote, and that value is returned as is.
		bool success = config.TryGetValue<string>("Greeting", out g);
		if (!success){
			print ("Falling back to default message.");
		}
		return g;
	}

	private Color[] loadBackgroundColors(ParseConfig config){
		List<object> bgColorsData = new List<object>();
		Color[] colors = null;
		bool success = config.TryGetValue<List<object>>("BackgroundColors", out bgColorsData);
		if (!success) {
			print ("Failed to get data.");
		} else {
			colors = new Color[bgColorsData.Count];
			for (int i=0;i<colors.Length;i++){
				// Each list entry must be a boxed long, or the unboxing cast throws; the int cast
				// keeps the low 32 bits as an ARGB value.
				long l = (long)bgColorsData[i];
				int argb = (int)l;
				byte[] bytes = BitConverter.GetBytes(argb);
				// On little-endian hardware bytes[0] is the lowest byte, so 0xFF336699 gives bytes
				// 99,66,33,FF and the color r=0x33, g=0x66, b=0x99, a=0xFF.
				Color32 c = new Color32(bytes[2],bytes[1],bytes[0],bytes[3]);
				colors[i] = c;
				print ("BG Color "+i+": "+colors[i]+"["+argb+"]");
			}
		}
		return colors;
	}

	private int loadChartboostInterval(ParseConfig config){
		int interval = chartboostInterval;
		string key = "ChartboostIntervalAndroid";
		// TryGetValue overwrites the out value, so the failure branch below restores the current
		// field.
		bool success = config.TryGetValue<int>(key, out interval);
		if (!success) {
			print ("Failed to get CB interval");
			interval = chartboostInterval;
		}else{
			print ("CB Interval: "+interval);
		}
		return interval;
	}
	
}
