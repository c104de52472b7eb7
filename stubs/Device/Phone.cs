// Stand-in for the phone's side of the game's native bridge (not the phone's code): the share
// sheet, the Twitter and Facebook apps, the store page and the device id. Each request is logged
// with its text and file and answered SUCCESS; the store page is only opened.
using System;
using System.IO;
using UnityEngine;

namespace Device {

    public static class Phone {
        public enum Result { SUCCESS, FAILED, CANCELLED }

        const string DEVICE_ID_FILE = "DeviceId.txt";

        // Made up once per data folder and kept there.
        public static string deviceIdentifier {
            get {
                string path = Path.Combine(Application.persistentDataPath, DEVICE_ID_FILE);
                if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(path).Trim();
            }
        }

        public static bool isTwitterInstalled { get { return true; } }
        public static bool isFacebookInstalled { get { return true; } }

        public static Result share(string text, string file) { return request("Share sheet", text, file); }
        public static Result shareTwitter(string text, string file) { return request("Twitter", text, file); }
        public static Result shareFacebook(string text, string file) { return request("Facebook", text, file); }

        public static void openStorePage(string url) { Application.OpenURL(url); }

        static Result request(string app, string text, string file) {
            Debug.Log("Phone " + app + ": text=\"" + text + "\" file=" + (file ?? "none"));
            return Result.SUCCESS;
        }
    }
}
