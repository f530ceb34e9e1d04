// The start: builds the game's scene in code, as the engine's scene and prefabs would (no art: each
// texture is a blank rectangle on the 800 x 480 screen), then runs it on the engine stand-in and takes
// typed commands from standard input. The screen goes to standard output, log lines to standard error.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program {

	public static void Main(string[] args) {
		// The first argument, if there is one, is the folder for saved data, and PlayerPrefs reads
		// and writes its file there.
		Application.persistentDataPath = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
		BuildScene();
		// One frame runs before any command, so each script on an active object has had its Start,
		// including any Messenger listeners it adds, before the first tap.
		Engine.Frame();
		string line;
		// quitRequested is checked before each read, so a command that quits the game ends the
		// host without waiting for another line.
		while (!Application.quitRequested && (line = System.Console.ReadLine()) != null)
			Command(line);
	}

	/// <summary>
	/// The 70 x 50 rectangle has its lower-left corner at (x, y), which HitTest and Centre both
	/// use. Some buttons share a spot, such as soundOpen and soundClose at 470, 400, so which one a
	/// tap finds depends on which is visible.
	/// </summary>
	static GUITexture Button(string name, float x, float y) {
		GUITexture t = new GameObject(name).AddComponent<GUITexture>();
		t.pixelInset = new Rect(x, y, 70, 50);
		return t;
	}

	static UILabel Label(string name) { return new GameObject(name).AddComponent<UILabel>(); }

	static UISlider Slider(string name, float x, float y) {
		UISlider s = new GameObject(name).AddComponent<UISlider>();
		s.transform.position = new Vector3(x, y, 0);
		return s;
	}

	/// <summary>
	/// One icon per gun, all at 680, 400. It is called once for the menu and once for play, so each
	/// page has its own objects under the same names.
	/// </summary>
	static GUITexture[] GunIcons() { return GameData.guns.Select(g => Button(g + "Icon", 680, 400)).ToArray(); }

	/// <summary>
	/// Collects the objects of the parts and shows or hides them all, giving back the array that
	/// the page scripts later switch as one. Changing active sends OnEnable or OnDisable to their
	/// scripts.
	/// </summary>
	static GameObject[] Page(bool shown, IEnumerable<Component> parts) {
		GameObject[] page = parts.Select(p => p.gameObject).ToArray();
		foreach (GameObject o in page) o.active = shown;
		return page;
	}

	static GameObject Tagged(string name, string tag, Vector3 position) {
		GameObject o = new GameObject(name);
		o.tag = tag;
		o.transform.position = position;
		return o;
	}

	/// <summary>
	/// The game's scene. GameSniper comes first, so the touch positions are read before the pages
	/// look at them; GameData comes last, so the store hears a reward message from its Start.
	/// </summary>
	public static void BuildScene() {
		// Frame gathers scripts in scene order, so this object's Start and Update come before
		// those of every object made after it.
		GameSniper sniper = new GameObject("GameSniper").AddComponent<GameSniper>();
		sniper.playerControllerRotation = Quaternion.identity;
		// Camera.mainCamera finds the camera by this tag; Player moves it and changes its fov.
		GameObject cameraObj = Tagged("Main Camera", "MainCamera", new Vector3(0, 1.5f, 0));
		cameraObj.AddComponent<Camera>();
		cameraObj.AddComponent<CameraShake>();
		GameObject fingers = new GameObject("FingerGestures");
		fingers.AddComponent<FingerGestures>();
		fingers.AddComponent<FingerEvent>();
		new GameObject("PlayerController");
		// Each map gets two player spots and one medkit spot, tagged by its number. For example,
		// map 2 gives PlayerPos2 at (200, 2, 0) turned 90 degrees about y, PlayerPos2 at (200, 2,
		// 40) turned 180 degrees, and MedicalPos2 at (200, 0, 20).
		for (int map = 1; map <= 3; map++) {
			Tagged("PlayerPos", "PlayerPos" + map, new Vector3(100 * map, 2, 0)).transform.rotation = Quaternion.Euler(0, 90, 0);
			Tagged("PlayerPos", "PlayerPos" + map, new Vector3(100 * map, 2, 40)).transform.rotation = Quaternion.Euler(0, 180, 0);
			Tagged("MedicalPos", "MedicalPos" + map, new Vector3(100 * map, 0, 20));
		}

		// It shares its spot with the menu's mode button, but the two are on different pages:
		// sight is in playObjs and mode is in menuObj.
		GUITexture sight = Button("sight", 380, 400);
		// Each gun becomes a prefab, kept out of the scene, with a Player that points at the one
		// shared sight button.
		sniper.weapons = GameData.guns.Select(g => {
			GameObject weapon = Engine.Prefab(g);
			weapon.AddComponent<Player>().sightTexture = sight;
			return weapon;
		}).ToArray();
		GameObject pack = Engine.Prefab("Medical");
		pack.tag = "Medical";
		sniper.medical = pack.AddComponent<Medical>().transform;
		// The first gun is cloned into the scene as the player. The copied Player keeps the same
		// sightTexture, and the clone's name "(Clone)" is replaced by "_Player".
		GameObject player = (GameObject)Object.Instantiate(sniper.weapons[0], new Vector3(0, 1.5f, 0), Quaternion.identity);
		player.name = "_Player";

		MenuSniper menu = new GameObject("MenuSniper").AddComponent<MenuSniper>();
		menu.settingTexture = Button("setting", 20, 400);
		menu.addMedicalTexture = Button("addMedical", 110, 400);
		menu.addCoinsTexture = Button("addCoins", 200, 400);
		menu.switchWeaponsTexture = Button("switchWeapons", 290, 400);
		menu.modeTexture = Button("mode", 380, 400);
		menu.soundOpenTexture = Button("soundOpen", 470, 400);
		menu.soundCloseTexture = Button("soundClose", 470, 400);
		menu.rateTexture = Button("rate", 560, 400);
		menu.mapsTexture = new GUITexture[] { Button("map1", 100, 200), Button("map2", 350, 200), Button("map3", 600, 200) };
		menu.medicalCount = Label("medkits");
		menu.coinsCount = Label("coins");
		menu.mode = Label("mode");
		menu.gunsTexture = GunIcons();
		// The map prefabs stay out of the scene, so FindGameObjectsWithTag("MAP") finds none of
		// them until one is instantiated.
		menu.maps = Enumerable.Range(1, 3).Select(i => { GameObject m = Engine.Prefab("Map" + i); m.tag = "MAP"; return m; }).ToArray();
		// The menu is the only page shown at the start. Its labels share names with the play and
		// store labels, so Find takes the first visible one in scene order.
		menu.menuObj = Page(true, new Component[] { menu.settingTexture, menu.addMedicalTexture, menu.addCoinsTexture,
			menu.switchWeaponsTexture, menu.modeTexture, menu.soundOpenTexture, menu.soundCloseTexture, menu.rateTexture,
			menu.medicalCount, menu.coinsCount, menu.mode }.Concat(menu.mapsTexture).Concat(menu.gunsTexture));

		Play play = new GameObject("Play").AddComponent<Play>();
		play.backTexture = Button("back", 20, 400);
		play.switchTexture = Button("switch", 110, 400);
		play.medicalTexture = Button("medical", 200, 400);
		play.hideTexture = Button("hide", 290, 400);
		play.noHideTexture = Button("noHide", 290, 400);
		play.levelTexture = Button("levelIcon", 560, 400);
		play.gunsTexture = GunIcons();
		play.gunClip = Label("rounds");
		play.medicalCount = Label("medkits");
		play.coinsCount = Label("coins");
		play.level = Label("level");
		play.bloodV = Label("health");
		play.bloodValue = Slider("healthBar", 400, 40);
		// At the right edge, where a drag does not aim.
		play.cameraFovS = Slider("fov", 780, 240);
		// A slide command on fov clamps the value to 0 to 1 and calls DoCameraFovS on the Play
		// object through SendMessage.
		play.cameraFovS.sliderValue = 0.5f;
		play.cameraFovS.eventReceiver = play.gameObject;
		play.cameraFovS.functionName = "DoCameraFovS";
		// The sight button is on this page, so it is hidden outside play.
		play.playObjs = Page(false, new Component[] { play.backTexture, play.switchTexture, play.medicalTexture, play.hideTexture,
			play.noHideTexture, sight, play.levelTexture, play.gunClip, play.medicalCount, play.coinsCount, play.level,
			play.bloodV, play.bloodValue, play.cameraFovS }.Concat(play.gunsTexture));

		Store store = new GameObject("Store").AddComponent<Store>();
		store.backTexture = Button("back", 20, 400);
		store.modeTexture = Button("mode", 110, 300);
		store.buyMedicalTexture = Button("buyMedical", 200, 300);
		// Six buttons named after the first six guns, 90 px apart: i = 5 sits at x = 470.
		// GameData.guns needs at least six entries.
		store.weaponsTexture = Enumerable.Range(0, 6).Select(i => Button(GameData.guns[i], 20 + 90 * i, 200)).ToArray();
		store.coinsCount = Label("coins");
		store.medicalCount = Label("medkits");
		store.mode = Label("mode");
		store.msgLabel = Label("message");
		// Each store sub-page starts hidden; switchStore later shows only the one that matches
		// storeState. storeObj joins the sub-pages and the shared parts, so back hides them all.
		store.settingObjs = Page(false, new Component[] { store.modeTexture });
		store.medicalObjs = Page(false, new Component[] { store.buyMedicalTexture });
		store.coinsObjs = Page(false, new Component[] { store.coinsCount });
		store.weaponsObjs = Page(false, store.weaponsTexture);
		store.storeObj = store.settingObjs.Concat(store.medicalObjs).Concat(store.coinsObjs).Concat(store.weaponsObjs)
			.Concat(Page(false, new Component[] { store.backTexture, store.medicalCount, store.mode, store.msgLabel })).ToArray();

		// The scripts hold the same arrays, so they show and hide the very same objects.
		menu.storeObj = play.storeObjs = store.storeObj;
		menu.mainGameObj = play.playObjs;
		play.menuObjs = store.menuObj = menu.menuObj;

		Msg msg = new GameObject("Msg").AddComponent<Msg>();
		msg.msgLabel = Label("popMsg");
		msg.okTexture = Button("ok", 365, 100);
		msg.msgObjs = Page(false, new Component[] { msg.msgLabel, msg.okTexture });

		EnemyBlood enemy = new GameObject("EnemyBlood").AddComponent<EnemyBlood>();
		enemy.enemyBlood = Slider("enemyHealth", 400, 440);
		enemy.enemyBloodS = Slider("enemyHealthS", 400, 300);
		enemy.enemyMsg = Label("killMsg");
		enemy.enemyMsg.transform.position = new Vector3(400, 200, 0);
		enemy.enemyMsgS = Label("killMsgS");
		enemy.enemyMsgS.transform.position = new Vector3(400, 260, 0);
		enemy.wave = Label("wave");
		// The array is not kept; the enemy widgets only start hidden.
		Page(false, new Component[] { enemy.enemyBlood, enemy.enemyBloodS, enemy.enemyMsg, enemy.enemyMsgS, enemy.wave });

		new GameObject("GameData").AddComponent<GameData>();
	}

	/// <summary>
	/// The visible object of that name that has a T, or null.
	/// </summary>
	public static T Find<T>(string name) where T : Component {
		// Objects are searched in scene order. Hidden objects are skipped, so a hidden page's
		// button with the same name never matches.
		return Engine.scene.Where(o => o.active && o.name == name).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	/// <summary>
	/// For example, a button at (20, 400) has its centre at (55, 425).
	/// </summary>
	static Vector2 Centre(GUITexture t) {
		return new Vector2(t.pixelInset.x + t.pixelInset.width / 2, t.pixelInset.y + t.pixelInset.height / 2);
	}

	/// <summary>
	/// The invariant culture makes "." the decimal separator in any locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>
	/// Runs one typed command; an unknown command or name prints a line and changes nothing.
	/// </summary>
	public static void Command(string line) {
		// Repeated spaces give no empty words. An empty line makes what equal to "", which falls
		// through to the unknown-command line.
		string[] w = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		string what = w.Length > 0 ? w[0] : "";
		if (what == "tap" && w.Length == 2) {
			GUITexture button = Find<GUITexture>(w[1]);
			if (button == null) {
				System.Console.WriteLine("no visible button " + w[1]);
				return;
			}
			// Input.EndFrame clears the press and release flags after each frame, so
			// GetMouseButtonDown is true only in the press frame and GetMouseButtonUp only in the
			// release frame.
			Input.PressMouse(Centre(button));
			Engine.Frame();
			Input.ReleaseMouse(Centre(button));
			Engine.Frame();
			Engine.Frame();
		} else if (what == "drag" && w.Length == 5) {
			Vector2 from = new Vector2(Number(w[1]), Number(w[2])), to = new Vector2(Number(w[3]), Number(w[4]));
			Input.PressMouse(from);
			Engine.Frame();
			// Five moves, each one fifth of the way. From (0, 0) to (100, 50) the mouse goes to
			// (20, 10), (40, 20) and so on up to (100, 50). The release is then at the same spot,
			// so FingerGestures reports the end with no further move.
			for (int i = 1; i <= 5; i++) {
				Input.MoveMouse(new Vector2(from.x + (to.x - from.x) * i / 5, from.y + (to.y - from.y) * i / 5));
				Engine.Frame();
			}
			Input.ReleaseMouse(to);
			Engine.Frame();
		} else if (what == "key" && w.Length == 2 && w[1] == "escape") {
			Input.PressKey(KeyCode.Escape);
			Engine.Frame();
		} else if (what == "slide" && w.Length == 3) {
			UISlider slider = Find<UISlider>(w[1]);
			if (slider == null) {
				System.Console.WriteLine("no visible slider " + w[1]);
				return;
			}
			slider.Drag(Number(w[2]));
			Engine.Frame();
		} else if (what == "wait" && w.Length == 2) {
			// The seconds are rounded to whole frames of 0.02 s, so wait 1 runs 50 frames.
			Engine.Run(Number(w[1]));
		} else if (what == "show") {
			Show();
		} else {
			System.Console.WriteLine("unknown command: " + line);
		}
	}

	static void Show() {
		System.Console.WriteLine("state " + GameData.gameState);
		// One line for each kind of widget on each visible object, in scene order. The last line
		// needs the PlayerController object that BuildScene makes.
		foreach (GameObject o in Engine.scene.Where(o => o.active)) {
			if (o.GetComponent<GUITexture>() != null)
				System.Console.WriteLine("button " + o.name);
			if (o.GetComponent<UILabel>() != null)
				System.Console.WriteLine("label " + o.name + ": " + o.GetComponent<UILabel>().text);
			if (o.GetComponent<UISlider>() != null)
				System.Console.WriteLine("slider " + o.name + ": " + o.GetComponent<UISlider>().sliderValue.ToString("F2", CultureInfo.InvariantCulture));
		}
		Camera camera = Camera.mainCamera;
		System.Console.WriteLine("camera fov " + camera.fov.ToString("F1", CultureInfo.InvariantCulture) + " at " + camera.transform.position);
		System.Console.WriteLine("PlayerController angles " + GameObject.Find("PlayerController").transform.eulerAngles);
	}
}
