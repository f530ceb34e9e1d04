// Stand-in for the game's Android side (the Java plug-in behind U3dCallAndroid: ads, the rating page,
// the exit dialog and the package check). There is no Android here: ads and the rating page are only
// counted and logged, the exit dialog answers yes, and the package check refuses.
using UnityEngine;

public static class U3dCallAndroid {

	public static int showAdsCount;

	public static void showAllAds () { showAd(); }

	public static void showAllAdsX () { showAd(); }

	private static void showAd () {
		if (GameData.bRemoveAds) return;
		showAdsCount++;
		Debug.Log("Ad shown");
	}

	public static void rateGame () {
		Debug.Log("Rating page opened");
	}

	// The yes answer comes back as UnitySendMessage does it: ExitGame on the object named GameSniper.
	public static void OpenExitDialog () {
		Debug.Log("Exit dialog: yes");
		GameObject.Find("GameSniper").SendMessage("ExitGame", "yes");
	}

	// The game's copy check: the package that Android reports must be the game's own. No Android
	// reports a package here, so it refuses.
	public static bool isValidPackage () {
		return reportedPackage() == GameData.packageName;
	}

	private static string reportedPackage () {
		return null;
	}
}
