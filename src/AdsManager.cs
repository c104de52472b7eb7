using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdsManager : MonoBehaviour {

	// Public Variables
	public 	static AdsManager instance;
	public  bool enableAds = true;
	public  bool enableChartBoost = false;

	public  int minHiScoreMoves = 200;
	public  int minHiScoreTimed = 200;
	public  float adEnagementInterval = 120;
	public int chartboostInterval = 2;
	
	// Data Members
	private BannerView bannerView;
	private InterstitialAd interstitial;
	private System.Random random;
	private float lastAdEngagementTime;
	private int adsShown  = 0;
	private string trigger;

	// Ad IDs
	private const string ADID_MAIN_INTERSTITIAL = "Main Interstitial Ad";
	private const string ADID_MAIN_BANNER = "Main Banner Ad";
	private const string ADID_CBOOST_INTERSTITIAL = "Main Chartboost Ad";

	// Keys
	private const string KEY_ADS_SHOWN = "wmadc";

	// Constants
	private const float AD_LOAD_TIME = 10;
	
	void Awake () 
	{
		if( instance == null )
		{
			random = new System.Random(UnityEngine.Random.Range(100,10000));

			DontDestroyOnLoad( gameObject );
			instance = this;
			initChartboost();
			loadAdsShown();
			scheduleAdLoad();
		
		}
		else if( instance != this )
			Destroy(gameObject);
	}

	void OnDestroy()
	{
		CancelInvoke();
		if (interstitial != null) 
		{
			print("Destroy interstitial");
			interstitial.Destroy();
		}
		if (bannerView != null) 
		{
			bannerView.Destroy();
		}
	}

	// Schedule ad cache near next engagement time
	private void scheduleAdLoad()
	{
		// Invoke ad load
		lastAdEngagementTime = Time.time;
		Invoke("loadInterstitial", adEnagementInterval - AD_LOAD_TIME );
	}

	public bool showInterstitialAd(string trigger)
	{
		bool shown = false;

		if( enableAds && isPastEngagementInterval() && isHighScoreThresholdCrossed() && !DataManager.instance.policy.isFirstGame() )
		{
			print("Show interstitial");
			shown = popupInterstitial();
			this.trigger = trigger;
		}
		return shown;
	}

	// Show interstitial if ad or chartboost preloaded; false when only a load was scheduled
	private bool popupInterstitial()
	{
		if( enableChartBoost && chartboostTurn() )
		{
			print("Show chartboost interstitial" + adsShown);
			incrementAdsShown();
			scheduleAdLoad();
		}
		else if(interstitial != null && interstitial.IsLoaded())
		{
			print("Show admob interstitial" + adsShown);
			interstitial.Show();
		}
		else
		{
			scheduleAdLoad();
			return false;
		}
		return true;
	}
	
	public void showBannerAd( bool show )
	{
		if(show )
		{
			print("Show Banner");
			if( isHighScoreThresholdCrossed() )
			{
				if (bannerView == null) 
				{
					requestBanner();
				}
				bannerView.Show();
			}
		}
		else if (bannerView != null) 
		{
			print("Hide Banner");
			bannerView.Hide();
		}
	}

	// --------------------------------------------------------------------------------
	// Preload ads
	// --------------------------------------------------------------------------------
	public void loadInterstitial()
	{
		// Preload cboost alternately
		if( enableChartBoost && chartboostTurn())
		{
			print("Load chartboost interstitial " + adsShown);
			preloadChartboost();
		}
		else if(interstitial == null || !interstitial.IsLoaded())
		{
			print("Load admob interstitial" + adsShown);
			requestInterstitial();
		}
	}

	private bool chartboostTurn()
	{
		if( chartboostInterval > 0)
		{
			return (adsShown % chartboostInterval == 0);
		}
		else if( chartboostInterval < 0)
		{
			return (adsShown % -chartboostInterval != 0);
		}
		else
			return false;
	}

	private void initChartboost()
	{
	}

	public void preloadChartboost()
	{
	}

	private void requestBanner()
	{
		#if UNITY_ANDROID
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		
		#elif UNITY_IPHONE
		string adUnitId = "ca-app-pub-xxxxxx/zzzzzz";
		#else
		string adUnitId = "unexpected_platform";
		#endif
		// Create a smart banner at the top of the screen.
		bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
		// Register for ad events.
		bannerView.OnAdLoaded += HandleAdLoaded;
		bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
		bannerView.OnAdOpening += HandleAdOpened;
		bannerView.OnAdClosed += HandleAdClosed;
		bannerView.OnAdLeavingApplication += HandleAdLeftApplication;
		// Load a banner ad.
		bannerView.LoadAd(createAdRequest());
	}
	
	private void requestInterstitial()
	{
		#if UNITY_ANDROID
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";
		#elif UNITY_IPHONE
		string adUnitId = "ca-app-pub-xxxxxx/zzzzzz";
		#else
		string adUnitId = "unexpected_platform";
		#endif
		
		print("Request interstitial");
		if (interstitial != null)
		{
			interstitial.Destroy();
		}
		// Initialize an InterstitialAd.
		interstitial = new InterstitialAd(adUnitId);
		// Register for ad events.
		interstitial.OnAdLoaded += HandleInterstitialLoaded;
		interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.OnAdOpening += HandleInterstitialOpened;
		interstitial.OnAdClosed += HandleInterstitialClosed;
		interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
		// Load an interstitial ad.
		interstitial.LoadAd(createAdRequest());

	}
	
	private AdRequest createAdRequest()
	{
		return new AdRequest.Builder()
			.AddTestDevice("SIMULATOR")
			.AddKeyword("game")
			.TagForChildDirectedTreatment(false)
			.AddExtra("color_bg", "9B30FF")
				.Build();
	}

	private bool isPastEngagementInterval()
	{
		return (Time.time - lastAdEngagementTime > adEnagementInterval);
	}

	// ========================================================================
	// HighScore Checks
	// ========================================================================

	private void loadAdsShown()
	{
		adsShown = PlayerPrefs.GetInt(KEY_ADS_SHOWN,0);
	}
	private void incrementAdsShown()
	{
		adsShown++;
		PlayerPrefs.SetInt(KEY_ADS_SHOWN,adsShown);
	}
	
	public bool isHighScoreThresholdCrossed()
	{
		int hiscore = DataManager.instance.localProvider.getHighScore();
		int threshold = (DataManager.instance.config.playMode == BoardConfig.PlayMode.TIMED) ? minHiScoreTimed : minHiScoreMoves;
		return (hiscore >= threshold); 
	}
	
	// ========================================================================
	// admob
	// ========================================================================

	#region Banner callback handlers
	
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdLoaded event received.");
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print("HandleFailedToReceiveAd event received with message: "
		                    + args.Message);
	}
	
	public void HandleAdOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdOpened event received");
		Analytics.logAdShown (ADID_MAIN_BANNER);
	}
	
	void HandleAdClosing(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosing event received");
	}
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosed event received");
		Analytics.logAdClosed (ADID_MAIN_BANNER);
	}
	
	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdLeftApplication event received");
		lastAdEngagementTime = Time.time;
		Analytics.logAdClicked (ADID_MAIN_BANNER,"Play Screen");
	}
	
	#endregion
	
	#region Interstitial callback handlers
	
	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialLoaded event received.");
	}
	
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}
	
	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		incrementAdsShown();
		MonoBehaviour.print("HandleInterstitialOpened event received");
		Analytics.logAdShown (ADID_MAIN_INTERSTITIAL);
		scheduleAdLoad();
	}
	
	void HandleInterstitialClosing(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialClosing event received");
	}
	
	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialClosed event received");
		Analytics.logAdClosed (ADID_MAIN_INTERSTITIAL);
	}
	
	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialLeftApplication event received");

		// Analytics
		Analytics.logAdClicked (ADID_MAIN_INTERSTITIAL, trigger);
		DataManager.instance.cloudProvider.uploadAdClick(ADID_MAIN_INTERSTITIAL);
	}
	#endregion
}
