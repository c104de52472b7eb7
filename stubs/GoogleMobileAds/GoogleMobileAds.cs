// Stand-in for AdMob (an ad service, not its code): nothing is fetched or drawn. Loading always
// succeeds, an interstitial is shown and then closed, a banner opens on Show and closes on Hide;
// nothing ever raises OnAdLeavingApplication (no one clicks). Each call is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

// OnAdFailedToLoad and OnAdLeavingApplication are never raised here.
#pragma warning disable CS0067

namespace GoogleMobileAds.Api {

    public enum AdPosition { Top }

    public class AdSize {
        readonly string name;
        AdSize(string name) { this.name = name; }
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
        public override string ToString() { return name; }
    }

    public class AdFailedToLoadEventArgs : EventArgs {
        public string Message { get; set; }
    }

    public class AdRequest {
        readonly List<string> parts;
        AdRequest(List<string> parts) { this.parts = parts; }
        public override string ToString() { return "[" + string.Join(", ", parts) + "]"; }

        public class Builder {
            readonly List<string> parts = new List<string>();
            public Builder AddTestDevice(string deviceId) { parts.Add("testDevice=" + deviceId); return this; }
            public Builder AddKeyword(string keyword) { parts.Add("keyword=" + keyword); return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { parts.Add("childDirected=" + tag); return this; }
            public Builder AddExtra(string key, string value) { parts.Add(key + "=" + value); return this; }
            public AdRequest Build() { return new AdRequest(new List<string>(parts)); }
        }
    }

    public class BannerView {
        bool visible, destroyed;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize size, AdPosition position) {
            log("(" + adUnitId + ", " + size + ", " + position + ")");
        }
        void log(string what) { Debug.Log("AdMob BannerView" + what); }

        public void LoadAd(AdRequest request) {
            log(".LoadAd " + request + (destroyed ? " (destroyed)" : ""));
            if (!destroyed) OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
        public void Show() {
            log(".Show" + (destroyed ? " (destroyed)" : visible ? " (already visible)" : ""));
            if (destroyed || visible) return;
            visible = true;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
        }
        public void Hide() {
            log(".Hide" + (visible ? "" : " (not visible)"));
            if (!visible) return;
            visible = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
        public void Destroy() { log(".Destroy"); visible = false; destroyed = true; }
    }

    public class InterstitialAd {
        bool loaded, destroyed;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) {
            log("(" + adUnitId + ")");
        }
        void log(string what) { Debug.Log("AdMob InterstitialAd" + what); }

        public void LoadAd(AdRequest request) {
            log(".LoadAd " + request + (destroyed ? " (destroyed)" : ""));
            if (destroyed) return;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
        public bool IsLoaded() { log(".IsLoaded: " + loaded); return loaded; }
        // The ad opens and is then closed at once; it must be loaded again before the next Show.
        public void Show() {
            log(".Show" + (loaded ? "" : " (not loaded)"));
            if (!loaded) return;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            loaded = false;
            log(" closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
        public void Destroy() { log(".Destroy"); loaded = false; destroyed = true; }
    }
}
