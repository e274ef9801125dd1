/*
 * Captures the screen to a PNG under the persistent data path and hands it to Android's share
 * sheet. ScreenCapture writes the file later, so callers either use ShareScreenshotWithText or
 * pass MakeScreenshot's path to ShareScreenshotShare. Both routes reach delayedShare, which polls
 * until the file exists before Share builds the intent. Both capture methods delete the previous
 * file first.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class NativeShareManager : SceneSingleton<NativeShareManager> {

	public string ScreenshotName = "screenshot.png";

	public void DeleteScreenshot() {
		string screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;
		if (File.Exists(screenShotPath)) {
			File.Delete(screenShotPath);
		}
	}

	public string MakeScreenshot() {
		Debug.Log("Application.persistentDataPath ->" + Application.persistentDataPath);
		string fileName = ScreenshotName;
		string screenShotPath = Application.persistentDataPath + "/" + fileName;
		Debug.Log("ScreenshotName ->" + fileName);
		// Deleting first matters: delayedShare only checks that the file exists, so an old file
		// would let sharing start before the new capture is written.
		if (File.Exists(screenShotPath)) {
			File.Delete(screenShotPath);
		}
		// A relative name makes Unity write into the persistent data path on mobile, matching
		// screenShotPath; the file appears later, so the returned path may not exist yet.
		ScreenCapture.CaptureScreenshot(fileName);
		Debug.Log("screenShotPath ->" + screenShotPath);
		return screenShotPath;
	}

	public void ShareScreenshotWithText(string text) {
		string screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;
		if (File.Exists(screenShotPath)) {
			File.Delete(screenShotPath);
		}
		ScreenCapture.CaptureScreenshot(ScreenshotName);
		StartCoroutine(delayedShare(screenShotPath, text, "", false));
	}

	public void ShareScreenshotShare(string screenShotPath, string text, string url, bool toFacebook) {
		StartCoroutine(delayedShare(screenShotPath, text, url, toFacebook));
	}

	private IEnumerator delayedShare(string screenShotPath, string text, string url, bool toFacebook) {
		// Checks every 0.05 seconds scaled by Time.timeScale, with no upper limit on how long it
		// waits.
		while (!File.Exists(screenShotPath)) {
			Debug.Log("Wait to create screenshot");
			yield return new WaitForSeconds(0.05f * Time.timeScale);
		}
		Share(text, screenShotPath, url, "", toFacebook);
	}

	public void Share(string shareText, string imagePath, string url, string subject, bool toFacebook) {
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
		// FileProvider.getUriForFile requires this authority to match a provider declared for the
		// app.
		string authority = context.Call<string>("getPackageName") + ".provider";

		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

		AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", imagePath);
		AndroidJavaClass fileProvider = new AndroidJavaClass("android.support.v4.content.FileProvider");
		if (fileObject == null) return;

		AndroidJavaObject uriObject = fileProvider.CallStatic<AndroidJavaObject>("getUriForFile", context, authority, fileObject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		intentObject.Call<AndroidJavaObject>("setType", "image/png");
		// Grants the receiving app read access to the content URI.
		intentObject.Call<AndroidJavaObject>("addFlags", intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION"));
		// With url set, the text becomes shareText, a space, then url; otherwise it is shareText
		// alone.
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), string.IsNullOrEmpty(url) ? shareText : shareText + " " + url);

		if (toFacebook) {
			// Restricts the intent to the Facebook app, so the chooser offers only that app.
			intentObject.Call<AndroidJavaObject>("setPackage", "com.facebook.katana");
		}

		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "World of Mines");
		currentActivity.Call("startActivity", chooser);
	}

	public bool IsFacebookAppInstalled() {
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject packages = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getPackageManager").Call<AndroidJavaObject>("getInstalledPackages", 0);
		int count = packages.Call<int>("size");
		// Walks the installed-package list and returns at the first entry whose packageName
		// matches the package Share targets for Facebook.
		for (int i=0;i < count;i++) {
			if (packages.Call<AndroidJavaObject>("get", i).Get<string>("packageName").CompareTo("com.facebook.katana") == 0) {
				return true;
			}
		}
		return false;
	}
}
