using UnityEngine;
using System;
using Device;

/// <summary>
/// The game's bridge to the phone: share texts, the store page and the device id.
/// </summary>
public class Native : MonoBehaviour {

	public enum ResultStatus {
		SUCCESS,
		FAILED,
		CANCELLED
	}

	private const string STORE_URL = "https://apps.example/android/word-game";

	private static string deviceId;

	public static void init() {
		deviceId = Phone.deviceIdentifier;
		Debug.Log("Native init, device " + deviceId);
	}

	public static string getDeviceIdentifier() {
		if (deviceId == null) {
			deviceId = Phone.deviceIdentifier;
		}
		return deviceId;
	}

	public static string getStoreURL() {
		return STORE_URL;
	}

	public static void shareScore(int score, BoardConfig.PlayMode playMode) {
		string mode = playMode == BoardConfig.PlayMode.TIMED ? "timed" : "moves";
		Phone.share("I scored " + score + " points in a " + mode + " game! Can you beat it?\n" + getStoreURL(), null);
	}

	public static void shareImage(string text, string imagePath) {
		Phone.share(text, imagePath);
	}

	public static void shareImageTwitter(string text, string imagePath) {
		Phone.shareTwitter(text, imagePath);
	}

	public static void shareImageFacebook(string text, string imagePath) {
		Phone.shareFacebook(text, imagePath);
	}

	public static void rateGame() {
		Phone.openStorePage(getStoreURL());
	}

	public static bool isTwitterAvailable() {
		return Phone.isTwitterInstalled;
	}

	public static bool isFacebookAvailable() {
		return Phone.isFacebookInstalled;
	}

	public void shareOnTwitter(string text, Action<ResultStatus> callback) {
		callback(toStatus(Phone.shareTwitter(text, null)));
	}

	public void shareOnFacebook(string text, Action<ResultStatus> callback) {
		callback(toStatus(Phone.shareFacebook(text, null)));
	}

	private static ResultStatus toStatus(Phone.Result result) {
		switch (result) {
			case Phone.Result.SUCCESS:
				return ResultStatus.SUCCESS;
			case Phone.Result.CANCELLED:
				return ResultStatus.CANCELLED;
			default:
				return ResultStatus.FAILED;
		}
	}
}
