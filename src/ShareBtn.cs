/*
 * Captures the screen and shares it, with a caption and APICom's referral link, through
 * NativeShare. Any earlier file of the same name is deleted first, so the polling coroutine waits
 * for the new capture rather than finding an old one.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;



public class ShareBtn : MonoBehaviour
{
	public Text textUI;
	public string text;
	public string ScreenshotName;


	public void ShareScreen()
	{
		string screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;
		if (File.Exists(screenShotPath)) File.Delete(screenShotPath);

		// The capture is written asynchronously, which is why sharing waits in a coroutine.
		ScreenCapture.CaptureScreenshot(ScreenshotName);

		StartCoroutine(delayedShare(screenShotPath, text + " " + APICom.instance.referalLink));
	}

	IEnumerator delayedShare(string screenShotPath, string text)
	{
		// Polls every 50 ms until the file exists; there is no time limit.
		while (!File.Exists(screenShotPath))
		{
			yield return new WaitForSeconds(.05f);
		}

		NativeShare.Share(text,
			screenShotPath, string.Empty, string.Empty, "image/png", true, string.Empty);
	}
}
