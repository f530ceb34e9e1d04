/*
 * Drives the player's weapon object and the match setup. Start registers the switchWeapon,
 * startGame and FailLevel message handlers. switchWeapon replaces the "_Player" object with a new
 * weapon prefab, so Update finds the player and controller again whenever their cached references
 * are gone. Each frame it also copies touch and mouse presses into GameData's touch positions,
 * which the hit helpers there consume, and it may spawn a medkit during play. startGame clears the
 * field, places the player, equips the selected gun and then asks for enemies.
 */
using UnityEngine;

public class GameSniper : MonoBehaviour {
	
	public static CrossFireState	crossFireState = CrossFireState.NorStatus;
	public static Transform 		player;
	public static Transform			playerController;
	
	public Quaternion	playerControllerRotation;
	
	public Transform	medical;
	private float		makeMedicalTime;
	private bool		bMakeMedical;
	
	public GameObject[] weapons;
	
	void Start () {
		// When this check fails, Start returns before registering any handler, so none of the
		// messages below reach this object.
		if(!(U3dCallAndroid.isValidPackage())){
			return;
		}
		
		player = GameObject.Find("_Player").transform;
		
		Messenger<int>.AddListener("switchWeapon", switchWeapon);
		Messenger.AddListener("startGame", startGame);
		Messenger.AddListener("FailLevel", FailLevel);
		
		this.transform.position = Camera.mainCamera.transform.position;
	}
	
	void Update () {
		
		// Restores the rotation saved by switchWeapon whenever the controller has to be found
		// again.
		if(!playerController){
			playerController = GameObject.Find("PlayerController").transform;
			playerController.rotation = playerControllerRotation;
		}
		
		if(!(player)){
			player = GameObject.Find("_Player").transform;
			this.transform.position = Camera.mainCamera.transform.position;
		}
		
		UpDownPos();
		
		
		MakeMedical();
	}
	
	private void GoBack(){
	}
	
	private void MakeMedical(){
		if(GameData.gameState == GameState.GAMEPLAY){
			// Zero marks the timer as not started, so the first play frame starts the 10-second
			// count.
			if(makeMedicalTime == 0){
				makeMedicalTime = Time.time;
			}
			
			if(Time.time - makeMedicalTime > 10){
				// Range(0,10) yields 0..9, so only 6..9 pass: a 4-in-10 chance every 10 seconds.
				// The flag then waits until health is at most 70 and not zero.
				if(Random.Range(0,10) > 5){
					bMakeMedical = true;
				}
				makeMedicalTime = Time.time;
			}
			
			if(bMakeMedical && Player.lifeValue <= 70 && Player.lifeValue != 0){
				GameObject objM = GameObject.FindGameObjectWithTag("Medical");
				// At most one medkit exists at a time; it spawns at the object tagged "MedicalPos"
				// plus the current map number.
				if(objM == null){
					Transform pt = GameObject.FindGameObjectWithTag("MedicalPos"+GameData.curMap).transform;
					Instantiate(medical, pt.position, pt.rotation);
				}
				bMakeMedical = false;
			}
		}
	}
	
	void UpDownPos(){
		
		// A release zeroes the down position before storing the release point, so the pressed
		// button loses its highlight while the release is tested.
		for(int i=0; i<Input.touchCount; i++){
			Touch hit = Input.GetTouch(i);
			if(hit.phase == TouchPhase.Began){
				GameData.touchDownPosition = hit.position;
			}else if(hit.phase == TouchPhase.Ended){
				GameData.touchDownPosition.x = 0;
				GameData.touchDownPosition.y = 0;
				GameData.touchUpPosition = hit.position;
			}
		}
		
		if(Input.GetMouseButtonDown(0)){
			GameData.touchDownPosition = Input.mousePosition;
		}else if(Input.GetMouseButtonUp(0)){
			GameData.touchDownPosition.x = 0;
			GameData.touchDownPosition.y = 0;
			GameData.touchUpPosition = Input.mousePosition;
		}
	}
	
	public void switchWeapon(int index){
		GUNS gun = (GUNS)index;
		// GUNS.NULL swaps in its prefab but keeps the previous selection, so the reload check
		// below still refers to the last real gun.
		if(gun != GUNS.NULL){
			GameData.curSelectedGun = index;
		}
		
		GameObject objPlayer = GameObject.Find("_Player");
		playerController = GameObject.Find("PlayerController").transform;
		Vector3 ev = playerController.eulerAngles;
		FingerEvent.xRotateValue = 0;
		FingerEvent.yRotateValue = 0;
		playerController.eulerAngles = ev;
		
		// The new weapon takes the old player's pose and the "_Player" name that other scripts
		// look up, and then the old object is destroyed.
		GameObject newObj = Instantiate(weapons[index], player.position, player.rotation) as GameObject;
		
		newObj.name = "_Player";
		player = newObj.transform;
		playerControllerRotation = playerController.rotation;
		Destroy(objPlayer.gameObject);
		
		if(gun != GUNS.NULL){
			newObj.BroadcastMessage("initPlay");
		}
		
		// Auto-load from a spare clip: for example, an empty AK47 with 6 clips gets 15 rounds and
		// is left with 5 clips. Only the clip count is persisted here.
		if(GameData.gunBullets[GameData.curSelectedGun] == 0 && GameData.gunsBulletsClip[GameData.curSelectedGun] > 0){
			GameData.gunBullets[GameData.curSelectedGun] = GameData.gunsBulletsPerClip[GameData.curSelectedGun];
			GameData.saveGunBulletsClip(GameData.curSelectedGun, GameData.gunsBulletsClip[GameData.curSelectedGun]-1);
		}
		
		this.transform.position = Camera.mainCamera.transform.position;
		
		if(Player.bHide){
			newObj.SendMessage ("DoHide");
		}
	}
	
	public void setPlayerPosition(){
		GameObject[] objs = GameObject.FindGameObjectsWithTag("PlayerPos"+GameData.curMap);
		// Random.Range with ints excludes the upper bound, so any tagged spawn point can be
		// picked; at least one must exist for the current map.
		GameObject obj = objs[Random.Range(0, objs.Length)];
		player.position = obj.transform.position;
		player.rotation = obj.transform.rotation;
		
		playerController.rotation = player.rotation;
	}
	
	private void ClearGangsters(){
		GameObject[] objs = GameObject.FindGameObjectsWithTag("GangstersDeath");
		foreach (GameObject obj in objs) {
			Destroy(obj.gameObject);
		}
		
		objs = GameObject.FindGameObjectsWithTag("Gangsters");
		foreach (GameObject obj in objs) {
			Destroy(obj.gameObject);
		}
		
		objs = GameObject.FindGameObjectsWithTag("Medical");
		foreach (GameObject obj in objs) {
			Destroy(obj.gameObject);
		}
	}
	
	/// <summary>
	/// The player is placed before the weapon swap because switchWeapon spawns the new weapon at
	/// the current player pose.
	/// </summary>
	private void startGame(){
		ClearGangsters();
		setPlayerPosition();
		switchWeapon(GameData.curSelectedGun);
		Player.lifeValue = 100;
		Player.bGameOver = false;
		Messenger.Broadcast("makeGangsters");
	}
	
	public void FailLevel(){
		Messenger<int>.Broadcast("switchWeapon", (int)GUNS.NULL);
		if(GameData.curMode == GameMode.Level){
			Messenger<string,int>.Broadcast("PopMsg", "Sorry! Past Level Failure.", 2);
		}else{
			Messenger<string,int>.Broadcast("PopMsg", "Sorry! You Lost.", 2);
		}
	}
	
	/// <summary>
	/// coins must be an integer string; int.Parse throws on anything else before any save.
	/// </summary>
	public void AddPointsByAds(string coins){
		GameData.saveCoinCount(GameData.coinCount + int.Parse(coins));
		Messenger<string>.Broadcast("showMsg", "Get "+coins+" coins");
		Messenger.Broadcast("updateStoreData");
	}
	
	/// <summary>
	/// Sets the no-ads flag first, then adds coins the same way as AddPointsByAds.
	/// </summary>
	public void AddPointsByPay(string coins){
		GameData.saveBRemoveAds(true);
		GameData.saveCoinCount(GameData.coinCount + int.Parse(coins));
		Messenger<string>.Broadcast("showMsg", "Get "+coins+" coins");
		Messenger.Broadcast("updateStoreData");
	}

	public void ExitGame(string str){
		Application.Quit();
	}
}
