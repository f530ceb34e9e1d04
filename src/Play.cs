/*
 * Start subscribes updatePlayData to "updatePlayData" and seeds GameData.fov from the zoom slider.
 * Update shows the zoom slider only while aiming and swaps the hide icons each frame. Through
 * bInit, it refreshes the gun icon and labels once after each entry into GAMEPLAY or weapon
 * switch. The button checks form an else-if chain, so at most one action runs per frame and the
 * back button has first claim on a release.
 */
using UnityEngine;

/// <summary>
/// HUD controller for the play screen: it refreshes labels from GameData and Player, toggles
/// buttons by sight and hide state, and routes button hits while the game state is GAMEPLAY.
/// </summary>
public class Play : MonoBehaviour {
	
	public GameObject[] 	playObjs,menuObjs,storeObjs;
	public GUITexture 		backTexture;
	public GUITexture 		hideTexture,noHideTexture;
	public GUITexture 		medicalTexture;
	public GUITexture		levelTexture;
	public GUITexture[] 	gunsTexture;
	
	public GUITexture 		switchTexture;
	
	public UILabel 			gunClip;
	public UILabel 			medicalCount;
	public UILabel 			coinsCount;
	public UILabel 			level;
	
	public UISlider			bloodValue;
	public UILabel			bloodV;
	
	public UISlider			cameraFovS;
	
	private float 			preCameraFovSV;
	
	public static bool 		bBack = false;
	
	private bool 			bInit;
	
	void Start () {
		Messenger.AddListener("updatePlayData", updatePlayData);
		// The slider's 0..1 maps linearly onto fovmin..fovmax: 0.5 gives 0.5 × 45 + 5 = 27.5.
		preCameraFovSV = cameraFovS.sliderValue;
		GameData.fov = cameraFovS.sliderValue * (GameData.fovmax-GameData.fovmin) + GameData.fovmin;
	}
	
	public void updatePlayData(){
		gunClip.text = "" + GameData.gunBullets[GameData.curSelectedGun] + "/" + GameData.gunsBulletsClip[GameData.curSelectedGun];
		medicalCount.text = "" + GameData.medicalCount;
		coinsCount.text= "" + GameData.coinCount;
		
		// Health of 0..100 becomes a 0..1 slider value.
		bloodValue.sliderValue = Player.lifeValue * 0.01f;
		bloodV.text = "" + Player.lifeValue + "/100";
		if(GameData.curMode == GameMode.Level){
			// The level label and its icon are shown only in Level mode; the active checks avoid
			// toggling them again on every call.
			if(!(level.gameObject.active)){
				level.gameObject.SetActiveRecursively(true);
				levelTexture.gameObject.SetActiveRecursively(true);
			}
			level.text = "" + GameData.level_DefaultMode;
		}else{
			if(level.gameObject.active){
				level.gameObject.SetActiveRecursively(false);
				levelTexture.gameObject.SetActiveRecursively(false);
			}
		}
		
	}
	
	public void DoCameraFovS(){
		// Changes smaller than 0.05 of the slider, which is 2.25 degrees of view, are ignored.
		if(Mathf.Abs(preCameraFovSV - cameraFovS.sliderValue) >= 0.05f){
			// The same mapping as in Start: the slider's 0..1 onto fovmin..fovmax.
			GameData.fov = cameraFovS.sliderValue * (GameData.fovmax-GameData.fovmin) + GameData.fovmin;
			preCameraFovSV = cameraFovS.sliderValue;
			Camera.mainCamera.fov = GameData.fov;
		}
	}
	
	private void DoBack(){
		// Cleared first so that a pending back request runs only once.
		bBack = false;
		// Only gangster objects are removed here; medkits stay in the scene.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("GangstersDeath");
		foreach (GameObject obj in objs) {
			Destroy(obj.gameObject);
		}
		
		objs = GameObject.FindGameObjectsWithTag("Gangsters");
		foreach (GameObject gObj in objs) {
			Destroy(gObj.gameObject);
		}
		
		// Ammo for the current gun is saved before the state leaves GAMEPLAY.
		GameData.saveGunBullets();
		GameData.gameState = GameState.GAMEMENU;
		switchPage(playObjs, menuObjs);
		U3dCallAndroid.showAllAds();
		Messenger.Broadcast("buttonClick");
	}
	
	void Update () {
		if(GameData.gameState != GameState.GAMEPLAY){
			// Resetting bInit while away from play forces the icon and label refresh on the next
			// play frame.
			bInit = false;
			return;
		}
		
		if(Player.bGameOver){
			// After game over, only a back request set through bBack is handled.
			if(bBack){
				DoBack();
			}
			return;
		}
		
		if(Player.bSight){
			if(!cameraFovS.gameObject.active){
				cameraFovS.gameObject.SetActiveRecursively(true);
				switchTexture.gameObject.SetActiveRecursively(false);
				backTexture.gameObject.SetActiveRecursively(false);
			}
		}else{
			if(cameraFovS.gameObject.active){
				cameraFovS.gameObject.SetActiveRecursively(false);
				switchTexture.gameObject.SetActiveRecursively(true);
				backTexture.gameObject.SetActiveRecursively(true);
			}
		}

		
		
		if(!bInit){
			foreach(GUITexture gun in gunsTexture){
				gun.gameObject.SetActiveRecursively(false);
			}
			// gunsTexture must have an entry for every gun index that can be selected.
			gunsTexture[GameData.curSelectedGun].gameObject.SetActiveRecursively(true);
			updatePlayData();
			bInit = true;
		}
		
		if(Player.bHide){
			hideTexture.gameObject.SetActiveRecursively(true);
			noHideTexture.gameObject.SetActiveRecursively(false);
		}else{
			hideTexture.gameObject.SetActiveRecursively(false);
			noHideTexture.gameObject.SetActiveRecursively(true);
		}
		
		if(GameData.hitGuiTexture(backTexture) || Input.GetKeyDown(KeyCode.Escape)){
			DoBack();
		}
		else if(GameData.hitGuiTexture(medicalTexture)){
			// A tap at full health or with no medkits left is ignored. Otherwise health gains 20,
			// capped at 100 (90 becomes 100), and one medkit is used either way.
			if(Player.lifeValue >= 100){
				return;
			}
			if(GameData.medicalCount <= 0){
				return;
			}
			
			Messenger.Broadcast("DrinkMedkitSound");
			
			Player.lifeValue += 20;
			if(Player.lifeValue > 100){
				Player.lifeValue = 100;
			}
			GameData.saveMedical(GameData.medicalCount-1);
			updatePlayData();
		}
		else if(GameData.hitGuiTexture(hideTexture)){
			// hideTexture is the one shown while hidden, so tapping it leaves hiding and sends the
			// player object DoNoHide; noHideTexture does the reverse.
			Player.bHide = !Player.bHide;
			Messenger.Broadcast("buttonClick");
			GameObject pObj = GameObject.Find("_Player");
			if(pObj){
				pObj.SendMessage ("DoNoHide");
			}
		}
		else if(GameData.hitGuiTexture(noHideTexture)){
			Player.bHide = !Player.bHide;
			Messenger.Broadcast("buttonClick");
			GameObject pObj = GameObject.Find("_Player");
			if(pObj){
				pObj.SendMessage ("DoHide");
			}	
		}
		else if(GameData.hitGuiTexture(switchTexture)){
			if(Player.bGameOver){
				return;
			}
			// The P90 switches to the grenades, the grenades go back to the stored curSelectedAwp,
			// and any other gun switches to the P90.
			if(GameData.curSelectedGun == (int)GUNS.P90){
				Messenger<int>.Broadcast("switchWeapon", (int)GUNS.Grenades);
			}else if(GameData.curSelectedGun == (int)GUNS.Grenades){
				Messenger<int>.Broadcast("switchWeapon", GameData.curSelectedAwp);
			}else{
				Messenger<int>.Broadcast("switchWeapon", (int)GUNS.P90);
			}
			// Makes the next play frame show the new gun's icon and refresh the ammo label.
			bInit = false;
			Messenger.Broadcast("buttonClick");
		}
	}

	
	void switchPage(GameObject[] curPage, GameObject[] nextPage){
		foreach(GameObject obj in curPage){
			obj.SetActiveRecursively(false);
		}
		foreach(GameObject obj in nextPage){
			obj.SetActiveRecursively(true);
		}
	}
}
