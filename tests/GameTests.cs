/*
 * Drives the game end to end through its scene, its text commands and its statics, with one fact
 * per behaviour. xUnit builds a new instance for every fact, so the constructor gives each test a
 * clean launch and Dispose clears the scene and deletes the temp folder. Launch restores the
 * recorded static values of the listed game types, empties the scene and message table, points
 * saves at a new folder, builds the scene and runs one frame. Tests then send tap, slide, drag,
 * key and wait commands and check labels, active objects, camera values and saved prefs. Relaunch
 * carries over only the prefs file, so persistence is tested through that file alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps its state in statics: one test at a time, each with a fresh scene and save folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every fact shares the game's statics, so each test depends on Launch restoring them before it
/// runs.
/// </summary>
public class GameTests : IDisposable {

	// The game's statics as they were before any test, put back before each one.
	static readonly Dictionary<FieldInfo, object> firstValues = new[] { typeof(GameData), typeof(Player), typeof(Play), typeof(Store), typeof(GameSniper), typeof(FingerEvent), typeof(U3dCallAndroid) }
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));

	/// <summary>
	/// Arrays are cloned so that a test writing into a static array, such as gunBullets[1] = 7,
	/// cannot change the recorded first value. The clone is shallow, and any other value is stored
	/// as it is.
	/// </summary>
	static object Copy(object value) { return value is Array ? ((Array)value).Clone() : value; }

	/// <summary>
	/// One temp root per test instance; every launch folder is created under it, so the recursive
	/// delete in Dispose removes all of them.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "sniper-" + Guid.NewGuid());
	/// <summary>
	/// Receives everything written to Console.Error; tests search it for "Rating page opened" and
	/// count the "TTTT" lines.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	public GameTests() {
		// The redirect happens before the first Launch, so output from the first scene build and
		// frame is captured as well.
		Console.SetError(log);
		Launch(Path.Combine(folder, "first"));
	}

	public void Dispose() {
		Engine.Clear();
		Directory.Delete(folder, true);
	}

	void Launch(string saves) {
		// The scene and listener table are emptied before the statics are restored, so nothing
		// from a previous launch can still reach the restored values.
		Engine.Clear();
		// Without this, listeners added by an earlier test would stay in the shared table; the
		// Messenger tests rely on "e1" and "e0" having no earlier entries.
		MessengerInternal.eventTable.Clear();
		// Each restore hands the game a fresh copy, so the recorded arrays are never changed and
		// every launch starts from the same values.
		foreach (var first in firstValues)
			first.Key.SetValue(null, Copy(first.Value));
		// The path is set before BuildScene, so the new scene reads and writes its saves in this
		// folder.
		Application.persistentDataPath = saves;
		Program.BuildScene();
		Engine.Frame();
	}

	// The next launch starts from a copy of the save file, so all it knows comes from that file.
	void Relaunch() {
		// A new GUID folder for each relaunch, kept under the test's root so Dispose removes it
		// too.
		string next = Path.Combine(folder, Guid.NewGuid().ToString());
		Directory.CreateDirectory(next);
		// The prefs file is copied from the current save folder before Launch switches
		// persistentDataPath to the new one.
		File.Copy(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), Path.Combine(next, "PlayerPrefs.txt"));
		Launch(next);
	}

	// GameSniper's listeners, registered as its Start does once the package check has passed.
	static void BehindTheCheck() {
		GameSniper sniper = Program.Find<GameSniper>("GameSniper");
		Messenger<int>.AddListener("switchWeapon", sniper.switchWeapon);
		// Delegate.CreateDelegate looks up startGame on the instance by name at runtime and throws
		// if no matching method binds. The other two listeners are passed as method groups.
		Messenger.AddListener("startGame", (Callback)Delegate.CreateDelegate(typeof(Callback), sniper, "startGame"));
		Messenger.AddListener("FailLevel", sniper.FailLevel);
	}

	static void Do(params string[] commands) {
		// The commands run one after another, in the order given.
		foreach (string c in commands) Program.Command(c);
	}

	static string Text(string label) { return Program.Find<UILabel>(label).text; }
	/// <summary>
	/// Matches on exact name only; the result is true if any object with that name is active and
	/// false when none exists.
	/// </summary>
	static bool Shown(string name) { return Engine.scene.Any(o => o.active && o.name == name); }
	static Vector3 CameraAt() { return Camera.mainCamera.transform.position; }
	static GameObject PlayerObject() { return GameObject.Find("_Player"); }

	[Fact]
	public void LaunchSeedsTheSavesAndRewardsALongAbsence() {
		// On the first launch the save file already holds the seeded coins, the unlocked first gun
		// and the level entry.
		string file = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
		Assert.Contains("coinCount\t1000", file);
		Assert.Contains("DESERTEAGLEA\tTrue", file);
		Assert.Contains("level_DefaultMode3\t1", file);

		GameData.saveCoinCount(100);
		// The reward timestamp is set five hours back: 5 * 3600 * 1000 = 18,000,000 ms.
		PreviewLabs.PlayerPrefs.SetLong("rewardCoins", GameData.currentTimeMillis() - 5 * 3600 * 1000L);
		GameData.FlushAllData();
		// Launching with 100 coins after five hours away shows 800, so the launch itself adds the
		// 700-coin reward; tapping addCoins then reports it.
		Relaunch();
		Assert.Equal("800", Text("coins"));
		Do("tap addCoins");
		Assert.Equal("Reward 700 coins", Text("message"));
	}

	[Fact]
	public void RewardNeedsMoreThanFourHoursAndAtMost110Coins() {
		// Case trace: 110 coins and 4 h + 1 min away gives 810; 110 coins and 4 h - 1 min gives
		// 110; 111 coins and 5 h gives 111. The reward therefore needs more than four hours and at
		// most 110 coins. Each case saves its own coin count before relaunching.
		foreach (var (coins, away, reward) in new[] { (110, 4 * 3600 * 1000L + 60000, 700), (110, 4 * 3600 * 1000L - 60000, 0), (111, 5 * 3600 * 1000L, 0) }) {
			GameData.saveCoinCount(coins);
			PreviewLabs.PlayerPrefs.SetLong("rewardCoins", GameData.currentTimeMillis() - away);
			GameData.FlushAllData();
			Relaunch();
			Assert.Equal(coins + reward, GameData.coinCount);
		}
	}

	[Fact]
	public void MenuShowsCountsModeGunAndFlipsSound() {
		Assert.Equal("5", Text("medkits"));
		Assert.Equal("1000", Text("coins"));
		Assert.Equal("Mode:Level", Text("mode"));
		Assert.True(Shown("DESERTEAGLEIcon"));
		Assert.False(Shown("AK47Icon"));
		Do("tap soundOpen");
		Assert.True(Shown("soundClose"));
		Assert.False(Shown("soundOpen"));
		Do("tap soundClose");
		Assert.True(Shown("soundOpen"));
	}

	[Fact]
	public void EachMenuButtonOpensItsStorePageAndBackReturns() {
		string[] pages = { "mode", "buyMedical", "coins", "AK47" };
		// The menu's mode button leads to the same store page as setting. For each button, the
		// Where keeps exactly the expected page out of the four candidates.
		foreach (var (button, page) in new[] { ("setting", "mode"), ("addMedical", "buyMedical"), ("addCoins", "coins"), ("switchWeapons", "AK47"), ("mode", "mode") }) {
			Do("tap " + button);
			Assert.Equal(GameState.GAMESTORE, GameData.gameState);
			// The store's mode label is always there; its mode button only on the settings page.
			Assert.Equal(new[] { page }, pages.Where(p => p == "mode" ? Program.Find<GUITexture>(p) != null : Shown(p)));
			Do("tap back");
			Assert.Equal(GameState.GAMEMENU, GameData.gameState);
			Assert.True(Shown("map1"));
			Assert.False(Shown("buyMedical"));
		}
	}

	[Fact]
	public void StoreBuysAMedkitAndAGunSelectsAGunAndTogglesTheMode() {
		Do("tap addMedical", "tap buyMedical");
		// A medkit costs 90 coins: 1000 - 90 = 910, and that value is saved under coinCount.
		Assert.Equal("6", Text("medkits"));
		Assert.Equal("Buy success, Spend 90 Coins.", Text("message"));
		Assert.Equal(910, PreviewLabs.PlayerPrefs.GetInt("coinCount"));

		GameData.saveCoinCount(20000);
		// With 20000 coins, the first tap on SG552 buys it and leaves 5000, so the gun costs
		// 15000. It does not select the gun, since curSelectedGun stays 0.
		Do("tap back", "tap switchWeapons", "tap SG552");
		Assert.True(GameData.gunBActivate[2]);
		Assert.Equal(5000, GameData.coinCount);
		Assert.Equal(0, GameData.curSelectedGun);
		// A second tap on the gun it now owns selects index 2 and saves it.
		Do("tap SG552");
		Assert.Equal(2, PreviewLabs.PlayerPrefs.GetInt("curSelectedGun"));
		Assert.Equal(2, GameData.curSelectedAwp);

		// The first mode tap opens the settings page from the menu, and the second toggles Level
		// to Custom.
		Do("tap back", "tap mode", "tap mode");
		Assert.Equal("Mode:Custom", Text("mode"));
		Assert.Equal(GameMode.Custom, GameData.curMode);
	}

	[Fact]
	public void StoreShortOfCoinsSpendsNothing() {
		Do("tap switchWeapons", "tap AK47");
		Assert.Equal("There is not enough coins.", Text("message"));
		Assert.False(GameData.gunBActivate[1]);
		// 89 coins is one short of the 90-coin medkit price, so neither the count nor the coins
		// change.
		GameData.saveCoinCount(89);
		Do("tap back", "tap addMedical", "tap buyMedical");
		Assert.Equal("There is not enough coins.", Text("message"));
		Assert.Equal(5, GameData.medicalCount);
		Assert.Equal(89, GameData.coinCount);
	}

	[Fact]
	public void RateOpensTheRatingPageAndEscapeShowsAnAdAndQuits() {
		Do("tap rate");
		Assert.Contains("Rating page opened", log.ToString());
		Assert.False(Application.quitRequested);
		// Escape on the menu shows one ad and then asks the application to quit.
		Do("key escape");
		Assert.Equal(1, U3dCallAndroid.showAdsCount);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void PickingAMapStartsARound() {
		// With these listeners added, the round shows 15/9 rounds. The HUD test, which does not
		// add them, reads 0/10.
		BehindTheCheck();
		// A gangster that exists before the tap must be gone once the round starts.
		new GameObject("gangster").tag = "Gangsters";
		Player.lifeValue = 30;
		Do("tap map1");
		Assert.Equal(GameState.GAMEPLAY, GameData.gameState);
		Assert.True(Shown("back"));
		Assert.False(Shown("map1"));
		GameObject map = GameObject.FindGameObjectWithTag("MAP");
		Assert.NotNull(map);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Gangsters"));
		// Positions are compared as printed strings, so the player has to sit on one of the
		// PlayerPos1 markers to the printed precision.
		Assert.Contains(PlayerObject().transform.position.ToString(), GameObject.FindGameObjectsWithTag("PlayerPos1").Select(p => p.transform.position.ToString()));
		Assert.Equal(100, Player.lifeValue);
		Assert.Equal("15/9", Text("rounds"));

		// Picking the same map again reuses the existing MAP object. Picking map3 replaces it,
		// leaves a single map, and puts the player at x 300.
		Do("tap back", "tap map1");
		Assert.Same(map, GameObject.FindGameObjectWithTag("MAP"));
		Do("tap back", "tap map3");
		Assert.Single(GameObject.FindGameObjectsWithTag("MAP"));
		Assert.NotSame(map, GameObject.FindGameObjectWithTag("MAP"));
		Assert.Equal(300f, PlayerObject().transform.position.x);
	}

	[Fact]
	public void PlayHudShowsGunMedkitsCoinsLevelAndHealth() {
		Player.lifeValue = 40;
		Do("tap map1");
		Assert.Equal("0/10", Text("rounds"));
		Assert.Equal("5", Text("medkits"));
		Assert.Equal("1000", Text("coins"));
		Assert.Equal("1", Text("level"));
		Assert.Equal("40/100", Text("health"));
		// 40 of 100 health fills the bar to 0.4, checked to three decimal places.
		Assert.Equal(0.4, Program.Find<UISlider>("healthBar").sliderValue, 3);
		Do("tap back");
		// In Custom mode the level label and its icon are hidden.
		GameData.curMode = GameMode.Custom;
		Do("tap map1");
		Assert.False(Shown("level"));
		Assert.False(Shown("levelIcon"));
	}

	[Fact]
	public void AMedkitHeals20UpTo100() {
		Do("tap map1");
		// Each medkit adds 20, capped at 100: 50 gives 70, and 90 gives 100 rather than 110. The
		// count drops 5 to 4 to 3 and is saved under "medical".
		Player.lifeValue = 50;
		Do("tap medical");
		Assert.Equal(70, Player.lifeValue);
		Assert.Equal("4", Text("medkits"));
		Assert.Equal(4, PreviewLabs.PlayerPrefs.GetInt("medical"));
		Player.lifeValue = 90;
		Do("tap medical");
		Assert.Equal("100/100", Text("health"));
		Assert.Equal("3", Text("medkits"));
	}

	[Fact]
	public void AMedkitIsRefusedAtFullHealthAndWithNoneLeft() {
		// A tap right after the round starts uses no medkit. Later, with none left, health stays
		// at 50.
		Do("tap map1", "tap medical");
		Assert.Equal(5, GameData.medicalCount);
		GameData.saveMedical(0);
		Player.lifeValue = 50;
		Do("tap medical");
		Assert.Equal(50, Player.lifeValue);
		Assert.Equal(0, GameData.medicalCount);
	}

	[Fact]
	public void HidingDucksTheViewAndStandingUpBringsItBack() {
		Do("tap map1", "tap noHide");
		Assert.True(Player.bHide);
		Assert.True(Shown("hide"));
		Assert.False(Shown("noHide"));
		// Hiding lowers the camera to exactly one unit below the player's y, and standing restores
		// the player's y.
		Assert.Equal(PlayerObject().transform.position.y - 1, CameraAt().y);
		Do("tap hide");
		Assert.False(Player.bHide);
		Assert.True(Shown("noHide"));
		Assert.Equal(PlayerObject().transform.position.y, CameraAt().y);
	}

	[Fact]
	public void TheSightShowsTheFovSliderWhichSetsTheFieldOfView() {
		Do("tap map1", "tap sight");
		Assert.True(Player.bSight);
		Assert.True(Shown("fov"));
		Assert.False(Shown("switch"));
		Assert.False(Shown("back"));
		// 27.5 lies midway between the slider's ends: 1 gives 50 and 0 gives 5. Leaving the sight
		// restores 60.
		Assert.Equal(27.5f, Camera.mainCamera.fov);
		Do("slide fov 1");
		Assert.Equal(50f, Camera.mainCamera.fov);
		Do("slide fov 0");
		Assert.Equal(5f, Camera.mainCamera.fov);
		Do("tap sight");
		Assert.Equal(60f, Camera.mainCamera.fov);
		Assert.True(Shown("switch"));
	}

	[Fact]
	public void SwitchGoesSniperP90GrenadesAndBackReloadingEmptyGuns() {
		BehindTheCheck();
		Do("tap map1");
		// The switch cycles in this order and reloads each gun's rounds, and each switch still
		// leaves exactly one _Player object.
		foreach (var (gun, rounds) in new[] { ("P90", "12/9"), ("Grenades", "5/3"), ("DESERTEAGLE", "15/9") }) {
			Do("tap switch");
			Assert.Equal(gun, GameData.guns[GameData.curSelectedGun]);
			Assert.Equal(rounds, Text("rounds"));
			Assert.True(Shown(gun + "Icon"));
			Assert.Single(Engine.scene, o => o.name == "_Player");
		}
	}

	[Fact]
	public void BackButtonEscapeOrGameOverReturnToTheMenu() {
		Do("tap map1");
		// Going back must remove death-tagged objects, save the DESERTEAGLEG key and show one ad.
		new GameObject("gangster").tag = "GangstersDeath";
		Do("tap back");
		Assert.Equal(GameState.GAMEMENU, GameData.gameState);
		Assert.True(Shown("map1"));
		Assert.False(Shown("medical"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("GangstersDeath"));
		Assert.True(PreviewLabs.PlayerPrefs.HasKey("DESERTEAGLEG"));
		Assert.Equal(1, U3dCallAndroid.showAdsCount);

		// During play, escape returns to the menu instead of quitting.
		Do("tap map2", "key escape");
		Assert.Equal(GameState.GAMEMENU, GameData.gameState);
		Assert.False(Application.quitRequested);

		Do("tap map2");
		// With both flags set, a single short wait returns to the menu; that is the third ad of
		// the test.
		Player.bGameOver = Play.bBack = true;
		Do("wait 0.02");
		Assert.Equal(GameState.GAMEMENU, GameData.gameState);
		Assert.Equal(3, U3dCallAndroid.showAdsCount);
	}

	[Fact]
	public void DraggingAimsThePlayerControllerByFieldOfViewAndSensitivity() {
		// A 100 px horizontal drag gives a yaw of 100 * 60 * 0.0167 * 0.18 = 18.036. A 50 px
		// vertical drag gives 9.018, read back as 360 - 9.018 = 350.982 because Unity's Euler
		// angles lie in 0..360.
		Do("tap map1", "drag 100 100 200 100", "drag 100 100 100 150");
		Vector3 angles = GameObject.Find("PlayerController").transform.eulerAngles;
		Assert.Equal(100 * 60 * 0.0167 * 0.18, angles.y, 2);
		Assert.Equal(360 - 50 * 60 * 0.0167 * 0.18, angles.x, 2);
		Assert.Equal(0f, angles.z);
	}

	[Fact]
	public void ADragFromTheRightEdgeDoesNotAim() {
		// A drag that starts at x 790 is ignored, so both angles stay at 0.
		Do("tap map1", "drag 790 100 600 150");
		Vector3 angles = GameObject.Find("PlayerController").transform.eulerAngles;
		Assert.Equal(0f, angles.x);
		Assert.Equal(0f, angles.y);
	}

	[Fact]
	public void APressTintsTheButtonAndTheReleaseRestoresItAndFiresOnce() {
		GUITexture sound = Program.Find<GUITexture>("soundOpen");
		// The press lands 5 px inside the bottom-left corner of the button's pixel inset.
		Vector2 centre = new Vector2(sound.pixelInset.x + 5, sound.pixelInset.y + 5);
		Input.PressMouse(centre);
		Engine.Frame();
		// While pressed, the tint sets red to 255. After release it is 0.5, and the sound toggle
		// has run once.
		Assert.Equal(255f, sound.color.r);
		Input.ReleaseMouse(centre);
		Do("wait 0.1");
		Assert.Equal(0.5f, sound.color.r);
		Assert.False(GameData.isSound);
	}

	[Fact]
	public void AHealthPackComesAtLowHealthAndRestoresIt() {
		Do("tap map1");
		Player.lifeValue = 70;
		// Waits up to 600 one-second steps for a pack to appear, then another 60 s. Exactly one
		// pack must remain, at x 100 and z 20.
		for (int s = 0; s < 600 && GameObject.FindGameObjectWithTag("Medical") == null; s++)
			Do("wait 1");
		Do("wait 60");
		GameObject pack = Assert.Single(GameObject.FindGameObjectsWithTag("Medical"));
		Assert.Equal(20f, pack.transform.position.z);
		Assert.Equal(100f, pack.transform.position.x);

		// Shooting the pack restores health to 100, shows "+Blood" and removes the pack.
		pack.SendMessage("ApplyDamage");
		Do("wait 0.02");
		Assert.Equal("100/100", Text("health"));
		Assert.Equal("+Blood", Text("killMsg"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Medical"));
	}

	[Fact]
	public void EnemyHudShowsHealthKillMessageAndWaveForTheirTimes() {
		Do("tap map1");
		Messenger<float>.Broadcast("showEnemyBlood", 0.4f);
		Messenger<string>.Broadcast("showKillEnemyMsg", "Killed");
		Messenger<string>.Broadcast("showWave", "Wave 2");
		// Showing the same wave twice still leaves a single wave label.
		Messenger<string>.Broadcast("showWave", "Wave 2");
		Assert.Equal(0.4f, Program.Find<UISlider>("enemyHealth").sliderValue);
		float msgY = Program.Find<UILabel>("killMsg").transform.position.y, waveX = Program.Find<UILabel>("wave").transform.position.x;
		Do("wait 1");
		// After one second the kill message has moved up and the wave label has moved right. The
		// wave colour then changes within 0.3 s.
		Assert.True(Program.Find<UILabel>("killMsg").transform.position.y > msgY);
		Assert.True(Program.Find<UILabel>("wave").transform.position.x > waveX);
		Color blink = Program.Find<UILabel>("wave").color;
		Do("wait 0.3");
		Assert.NotEqual(blink, Program.Find<UILabel>("wave").color);
		// About 2.1 s in, the enemy health and kill message are hidden while the wave text
		// remains. By 5.1 s the wave is hidden as well.
		Do("wait 0.8");
		Assert.False(Shown("enemyHealth"));
		Assert.False(Shown("killMsg"));
		Assert.Equal("Wave 2", Text("wave"));
		Do("wait 3");
		Assert.False(Shown("wave"));

		// Under the sight, the S variants are shown instead, and escape hides them.
		Player.bSight = true;
		Messenger<float>.Broadcast("showEnemyBlood", 0.5f);
		Messenger<string>.Broadcast("showKillEnemyMsg", "Killed");
		Assert.True(Shown("enemyHealthS") && Shown("killMsgS"));
		Assert.False(Shown("enemyHealth") || Shown("killMsg"));
		Do("key escape");
		Assert.False(Shown("enemyHealthS") || Shown("killMsgS"));
	}

	[Fact]
	public void APopUpEndsTheGameShowsAnAdAndItsOkGoesOn() {
		BehindTheCheck();
		Do("tap map1");
		Messenger<string, int>.Broadcast("PopMsg", "Well done", 2);
		Assert.Equal("Well done", Text("popMsg"));
		Assert.True(Player.bGameOver);
		Assert.True(PreviewLabs.PlayerPrefs.HasKey("DESERTEAGLEG"));
		// The ad comes after the pop-up, between 1.4 and 1.6 s later.
		Do("wait 1.4");
		Assert.Equal(0, U3dCallAndroid.showAdsCount);
		Do("wait 0.2");
		Assert.Equal(1, U3dCallAndroid.showAdsCount);
		Do("tap ok");
		Assert.False(Shown("ok"));
		Assert.Equal(GameState.GAMEMENU, GameData.gameState);

		Do("tap map1");
		Messenger<string, int>.Broadcast("PopMsg", "Next", 1);
		// An ad has already been shown at this point, so this pop-up raises rateCount to 1, and
		// its ok resumes play.
		Assert.Equal(1, GameData.rateCount);
		Do("tap ok");
		Assert.False(Player.bGameOver);
		Assert.Equal(GameState.GAMEPLAY, GameData.gameState);
	}

	[Fact]
	public void TheRatingPromptComesAfterAnAdAtMostSevenTimes() {
		// Before any ad, a pop-up leaves rateCount at 0. From 6, two more pop-ups after an ad stop
		// at 7.
		Messenger<string, int>.Broadcast("PopMsg", "a", 2);
		Assert.Equal(0, GameData.rateCount);
		U3dCallAndroid.showAdsCount = 1;
		GameData.saveRateCount(6);
		Messenger<string, int>.Broadcast("PopMsg", "b", 2);
		Messenger<string, int>.Broadcast("PopMsg", "c", 2);
		Assert.Equal(7, PreviewLabs.PlayerPrefs.GetInt("rateCount"));
	}

	[Fact]
	public void FailingALevelEmptiesTheWeaponAndSaysSo() {
		BehindTheCheck();
		Do("tap map1");
		// In Level mode, failing resets the gun to index 0 and keeps a single player; Custom mode
		// shows a different message.
		Messenger.Broadcast("FailLevel");
		Do("wait 0.02");
		Assert.Equal("Sorry! Past Level Failure.", Text("popMsg"));
		Assert.Equal(0, GameData.curSelectedGun);
		Assert.Single(Engine.scene, o => o.name == "_Player");
		Do("tap ok");
		Assert.True(Shown("DESERTEAGLEIcon"));

		GameData.curMode = GameMode.Custom;
		Do("tap map1");
		Messenger.Broadcast("FailLevel");
		Assert.Equal("Sorry! You Lost.", Text("popMsg"));
	}

	[Fact]
	public void CoinsFromTheAndroidSideAreAddedSavedAndShown() {
		GameSniper sniper = Program.Find<GameSniper>("GameSniper");
		Do("tap addCoins");
		// Ad coins add 50 (1000 to 1050) without removing ads. Paid coins add 100, save 1150 and
		// set bRemoveAds, after which showAllAds shows nothing.
		sniper.AddPointsByAds("50");
		Assert.Equal("1050", Text("coins"));
		Assert.Equal("Get 50 coins", Text("message"));
		Assert.False(GameData.bRemoveAds);
		sniper.AddPointsByPay("100");
		Assert.Equal("1150", Text("coins"));
		Assert.Equal(1150, PreviewLabs.PlayerPrefs.GetInt("coinCount"));
		Assert.True(PreviewLabs.PlayerPrefs.GetBool("bRemoveAds"));
		U3dCallAndroid.showAllAds();
		Assert.Equal(0, U3dCallAndroid.showAdsCount);
	}

	[Fact]
	public void TheCameraShakesOnceForThreeSecondsThenResets() {
		Matrix4x4 normal = Camera.mainCamera.projectionMatrix;
		Messenger.Broadcast("ShakeCamera");
		// The second broadcast during a shake logs no second "TTTT". The projection stays skewed
		// at 2.9 s and is exactly restored by 3.1 s.
		Messenger.Broadcast("ShakeCamera");
		Do("wait 0.1");
		Assert.NotEqual(normal.m01, Camera.mainCamera.projectionMatrix.m01);
		Assert.Equal(1, log.ToString().Split('\n').Count(l => l.Trim() == "TTTT"));
		Do("wait 2.8");
		Assert.NotEqual(normal.m10, Camera.mainCamera.projectionMatrix.m10);
		Do("wait 0.2");
		Assert.Equal(normal, Camera.mainCamera.projectionMatrix);

		Do("tap map1", "tap sight");
		Matrix4x4 zoomed = Camera.mainCamera.projectionMatrix;
		Messenger.Broadcast("ShakeCamera");
		Do("wait 0.1");
		// With the sight on, the shake leaves m00 unchanged.
		Assert.Equal(zoomed.m00, Camera.mainCamera.projectionMatrix.m00);
	}

	[Fact]
	public void MessengerAddsRemovesAndBroadcastsWithZeroToThreeArguments() {
		string heard = "";
		Callback none = () => heard += "0";
		Messenger.AddListener("e0", none);
		Messenger<int>.AddListener("e1", a => heard += a);
		Messenger<int, string>.AddListener("e2", (a, b) => heard += a + b);
		Messenger<int, string, bool>.AddListener("e3", (a, b, c) => heard += a + b + c);
		Messenger.Broadcast("e0");
		Messenger<int>.Broadcast("e1", 1);
		Messenger<int, string>.Broadcast("e2", 2, "x");
		Messenger<int, string, bool>.Broadcast("e3", 3, "y", true);
		Messenger.RemoveListener("e0", none);
		Messenger.Broadcast("e0");
		// Listeners run in broadcast order, and a bool prints as True. The removed e0 listener
		// does not hear the second broadcast.
		Assert.Equal("012x3yTrue", heard);
		// Removing the last listener deletes the event's entry entirely.
		Assert.False(MessengerInternal.eventTable.ContainsKey("e0"));
	}

	[Fact]
	public void MessengerThrowsOnAWrongSignatureAndAMissingRequiredListener() {
		Messenger<int>.AddListener("e1", a => { });
		// A listener with a different signature under an existing name throws, and so does
		// broadcasting with the wrong argument type.
		Assert.Throws<InvalidCastException>(() => Messenger<string>.AddListener("e1", a => { }));
		Assert.Throws<BroadcastException>(() => Messenger<string>.Broadcast("e1", "x"));
		Assert.Throws<ListenerException>(() => Messenger.RemoveListener("nobody", () => { }));
		// Broadcasting to no listeners is silent by default and throws only in REQUIRE_LISTENER
		// mode.
		Messenger.Broadcast("nobody");
		Assert.Throws<BroadcastException>(() => Messenger.Broadcast("nobody", MessengerMode.REQUIRE_LISTENER));
	}

	[Fact]
	public void EachSaveIsReadBackOnTheNextLaunch() {
		GameData.saveSensitivityValue(0.3f);
		GameData.saveGameMode(GameMode.Custom);
		GameData.saveGCount(20);
		// curMap is set before saving the level, so the level is stored in map 2's slot.
		GameData.curMap = 2;
		GameData.saveLevelDefaultMode(5);
		GameData.saveDefensePower(10000);
		GameData.saveTerroristsIntelligent(0.7f);
		GameData.saveGunBulletsClip(1, 3);
		GameData.saveGunBActivate(1, true);
		GameData.saveCurSelectedGun(1);
		GameData.saveCurSelectedAwp(1);
		// The array element is changed first, and saveGunBullets then writes the whole array.
		GameData.gunBullets[1] = 7;
		GameData.saveGunBullets();
		GameData.saveRateCount(4);
		GameData.saveBRemoveAds(true);
		Relaunch();
		Assert.Equal(0.3f, GameData.sensitivityValue);
		Assert.Equal("Mode:Custom", Text("mode"));
		Assert.Equal(20, GameData.gCount_CustomMode);
		Assert.Equal(5, GameData.level_DefaultMode_MAP2);
		// A saved defense power of 10000 reads back as a factor of 0.5.
		Assert.Equal(0.5, GameData.defensePowerFactor, 3);
		Assert.Equal(0.7f, GameData.terroristsIntelligent);
		Assert.Equal(3, GameData.gunsBulletsClip[1]);
		Assert.True(Shown("AK47Icon"));
		Assert.Equal(7, GameData.gunBullets[1]);
		Assert.Equal(4, GameData.rateCount);
		Assert.True(GameData.bRemoveAds);
	}
}
