/*
 * Holds the game's shared static state: gun tables, coins, settings, level progress and the last
 * touch positions, which the other scripts read and write directly. Persistent values go through
 * PreviewLabs.PlayerPrefs; each save method writes its key, updates the matching static field and
 * flushes at once. initData, run from Start, writes every missing key from the field's default and
 * otherwise loads the stored value into the field, so the fields hold defaults until that Start
 * runs. The touch helpers turn the positions GameSniper records each frame into press highlighting
 * and one-shot release hits for GUITexture buttons.
 */
using UnityEngine;

public class GameData : MonoBehaviour {
	
	public const float EnemyShootPlayerDistance = 20.0f; 
	public const float fireInterval = 0.5f;
	
	/// <summary>
	/// Written by GameSniper.UpDownPos: touchDownPosition holds the current press and is zeroed on
	/// release, while touchUpPosition keeps the last release point until a hit test consumes it.
	/// </summary>
	public static Vector2 touchDownPosition, touchUpPosition;
	
	public const float 	xWidth = 125, yHeight = 143;
	
	public static float leiDaWidth = 154;
	
	public static bool 	isSound = true;
	public static bool	bCh = false;
	
	public static GameState gameState = GameState.GAMEMENU;
	
	/// <summary>
	/// Press-highlight state shared by both hit helpers: only one pressed texture and its original
	/// color are remembered at a time.
	/// </summary>
	private static bool bPressed = false;
	private static Color preC;
	private static GUITexture pressedGuiTexture;
	
	/// <summary>
	/// Inclusive on all four edges, so a point exactly on the right or top border still counts as
	/// inside.
	/// </summary>
	public static bool inRect(Vector2 pos, Rect rect){
		if(pos.x >= rect.x && pos.x <= (rect.x + rect.width) &&
			pos.y >= rect.y && pos.y <= (rect.y + rect.height) ){
			return true;
		}else{
			return false;
		}
	}
	
	/// <summary>
	/// Hit-tests the background texture but recolors both it and the foreground, and both hit tests
	/// also need the foreground's GameObject to be active. It returns true only on the frame whose
	/// release point lies over the background; hitGuiTexture describes the press and release steps.
	/// </summary>
	public static bool hitGuiTextureBg(GUITexture guiTexturebg, GUITexture guiTexture){
		if(guiTexturebg.HitTest(touchDownPosition) && guiTexture.gameObject.active){
			// The original color is stored only at the start of a press, so later frames of the
			// same press don't overwrite it with the highlight color.
			if(!bPressed){
				preC = guiTexturebg.color;
				pressedGuiTexture = guiTexturebg;
			}
			Color c = guiTexturebg.color;
			c.r = c.g = c.b = 255;
			guiTexturebg.color = c;
			guiTexture.color = c;
			bPressed = true;
		}else if(bPressed && pressedGuiTexture == guiTexturebg){
			guiTexturebg.color = preC;
			guiTexture.color = preC;
			bPressed = false;	
		}
		
		if(guiTexturebg.HitTest(touchUpPosition) && guiTexture.gameObject.active){
			// Zeroing the release point consumes it, so one tap returns true only once.
			touchUpPosition.x = touchUpPosition.y = 0;
			return true;
		}else{
			return false;
		}
	}
	

	/// <summary>
	/// While touchDownPosition lies on an active texture, that texture is highlighted. When the
	/// press leaves it or ends (GameSniper zeroes the down position on release), its stored color
	/// comes back. A release inside returns true once.
	/// </summary>
	public static bool hitGuiTexture(GUITexture guiTexture){
		if(guiTexture.HitTest(touchDownPosition) && guiTexture.gameObject.active){
			if(!bPressed){
				preC = guiTexture.color;
				pressedGuiTexture = guiTexture;
			}
			Color c = guiTexture.color;
			c.r = c.g = c.b = 255;
			guiTexture.color = c;
			bPressed = true;
		}else if(bPressed && pressedGuiTexture == guiTexture){
			guiTexture.color = preC;
			bPressed = false;	
		}
		
		if(guiTexture.HitTest(touchUpPosition) && guiTexture.gameObject.active){
			touchUpPosition.x = touchUpPosition.y = 0;
			return true;
		}else{
			return false;
		}
	}
	
	/// <summary>
	/// Parallel gun tables: each array below is indexed by the same gun index, which GameSniper
	/// casts to GUNS, and every name here also serves as a PlayerPrefs key prefix.
	/// </summary>
	public static string[] guns = new string[]
		{
			"DESERTEAGLE",
			"AK47",
			"SG552",
			"M4A1",
			"MP5",
			"AUG",
			"P90",
			"Grenades",
			"MAC10",
			"NULL"
		};
	
	/// <summary>
	/// Spare clips per gun, persisted under the gun's name and decremented by
	/// GameSniper.switchWeapon when it loads a clip into an empty gun.
	/// </summary>
	public static int[] gunsBulletsClip = new int[]
		{
			10,
			6,
			6,
			8,
			6,
			5,
			10,
			4,
			0,
			0
		};
	
	/// <summary>
	/// Rounds currently loaded per gun, all zero until initData loads them; persisted under the gun
	/// name plus "G".
	/// </summary>
	public static int[] gunBullets = new int[10];
	
	/// <summary>
	/// Rounds that one clip adds when switchWeapon reloads an empty gun; for example, index 1
	/// refills to 15.
	/// </summary>
	public static int[] gunsBulletsPerClip = new int[]
		{
			15,
			15,
			15,
			15,
			15,
			15,
			12,
			5,
			0,
			0
		};
	
	public static float[] gunsAttackPower = new float[]
		{
			100,
			1000,
			100,
			130,
			1000,
			50,
			30,
			1000,
			0,
			0
		};
	
	public static int[] gunsBulletsPrice = new int[]
		{
			100,
			400,
			110,
			120,
			350,
			70,
			50,
			500,
			0,
			0
		};
	
	public static int[] gunsPrice = new int[]
		{
			800,
			30000,
			15000,
			20000,
			20000,
			12000,
			0,
			0,
			0,
			0
	};
	
	/// <summary>
	/// Per-gun activation flag, persisted under the gun name plus "A".
	/// </summary>
	public static bool[] gunBActivate = new bool[]
		{
			true,
			false,
			false,
			false,
			false,
			false,
			true,
			true,
			false,
			false
	};
	
	public static int coinCount = 1000;
	private static string coinCountStr = "coinCount";
	private static string rewardCoinsStr = "rewardCoins";
	public static void saveCoinCount(int cc){
		PreviewLabs.PlayerPrefs.SetInt(coinCountStr, cc);
		coinCount = cc;
		FlushAllData();
	}
	public static void saveGunBulletsClip(int gunIndex, int gb){
		PreviewLabs.PlayerPrefs.SetInt(guns[gunIndex], gb);
		gunsBulletsClip[gunIndex] = gb;
		FlushAllData();
	}
	/// <summary>
	/// Stores only the currently selected gun's loaded rounds; the array itself is changed
	/// elsewhere without being saved.
	/// </summary>
	public static void saveGunBullets(){
		PreviewLabs.PlayerPrefs.SetInt(guns[curSelectedGun]+"G", gunBullets[curSelectedGun]);
		FlushAllData();
	}
	
	public static void saveMedical(int mm){
		PreviewLabs.PlayerPrefs.SetInt(medical, mm);
		medicalCount = mm;
		FlushAllData();
	}
	
	public static int defensePower = 0;
	public static string defensePowerStr = "defensePower";
	public static float defensePowerFactor;
	public static void saveDefensePower(int dp){
		PreviewLabs.PlayerPrefs.SetInt(defensePowerStr, dp);
		defensePower = dp;
		// The damage factor shrinks as defense grows: 0 gives 1.0 and 10000 gives 1/(1+1) = 0.5.
		// From about 23334 onward the result would fall to 0.3 or below, so it is held at 0.3.
		defensePowerFactor = 1.0f/(defensePower*0.0001f+1.0f);
		if(defensePowerFactor <= 0.3f)
			defensePowerFactor = 0.3f;
		FlushAllData();
	}
	
	public static float terroristsIntelligent = 0.5f;
	public static string terroristsIntelligentStr = "terroristsIntelligent";
	public static void saveTerroristsIntelligent(float ti){
		PreviewLabs.PlayerPrefs.SetFloat(terroristsIntelligentStr, ti);
		terroristsIntelligent = ti;
		FlushAllData();
	}
	
	public static int curSelectedGun = 0;
	public static string curSelectedGunStr = "curSelectedGun";
	public static void saveCurSelectedGun(int sg){
		PreviewLabs.PlayerPrefs.SetInt(curSelectedGunStr, sg);
		curSelectedGun = sg;
		FlushAllData();
	}
	
	public static int curSelectedAwp = 0;
	public static string curSelectedAwpStr = "curSelectedAWP";
	public static void saveCurSelectedAwp(int sa){
		PreviewLabs.PlayerPrefs.SetInt(curSelectedAwpStr, sa);
		curSelectedAwp = sa;
		FlushAllData();
	}
	
	public static float sensitivityValue = 0.18f;
	public static string sensitivityValueStr = "sensitivityValue";
	public static void saveSensitivityValue(float sv){
		PreviewLabs.PlayerPrefs.SetFloat(sensitivityValueStr, sv);
		sensitivityValue = sv;
		FlushAllData();
	}

	public static void saveGunBActivate(int index, bool gb){
		PreviewLabs.PlayerPrefs.SetBool(guns[index]+"A", gb);
		gunBActivate[index] = gb;
		FlushAllData();
	}
	
	/// <summary>
	/// Every save method calls this right after its write, so each change is flushed on its own.
	/// </summary>
	public static void FlushAllData(){
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	public static int gangsterMinCount = 8;
	public static int gangsterMaxCount = 100;
	public static string packageName = "com.example.sniper";
	public static string enterNumbers = "Please Input Number!";
	public static string noCoins = "There is not enough coins.";
	public static string buySuccess = "Buy success, Spend $ Coins.";
	public static string greaterZero = "Please input greater than 0";

	
	/// <summary>
	/// Runs initData once when this component starts.
	/// </summary>
	void Start () {
		initData();
	}
	
	public static GameMode curMode = GameMode.Level;
	public static string modeStr = "GameMode";
	public static int level_DefaultMode = 1;
	public static string level_DefaultModeStr = "level_DefaultMode";
	public static int level_DefaultMode_MAP1 = 1;
	public static int level_DefaultMode_MAP2 = 1;
	public static int level_DefaultMode_MAP3 = 1;
	public static int gCountOneWave_DefaultMode = 4;
	public static int gCountOneLevel_DefaultMode = 6;
	public static int gCountKilled_DefaultMode = 0;
	public static int gCount_CustomMode = 10;
	public static string  gCountCustomModeStr = "GCountCustomMode";
	public static int gCountOneWave_CustomMode = 5;
	public static int gCountKilled_CustomMode = 0;
	
	public static bool bLookDownMap = true;
	
	/// <summary>
	/// Stays -1 until a map is chosen. It is combined into tag names and the level key; for
	/// example, map 2 gives "level_DefaultMode2".
	/// </summary>
	public static int curMap = -1;
	
	/// <summary>
	/// Camera field of view, set by Play from its slider within fovmin..fovmax.
	/// </summary>
	public static float fov = 30.0f;
	public static float fovmin = 5.0f;
	public static float fovmax = 50.0f;
	
	public static string medical = "medical";
	public static int medicalPrice = 90;
	public static int medicalCount = 5;
	
	public static bool bRemoveAds = false;
	public static string bRemoveAdsStr = "bRemoveAds";
	
	public static int rateCount = 0;
	public static string rateCountStr = "rateCount";
	
	/// <summary>
	/// Each block follows the same rule: an absent key gets the field's current value written, and
	/// a present one overwrites the field. All writes are flushed once at the end.
	/// </summary>
	public void initData(){
		// The gun loops index guns with the other arrays' lengths, so all ten-entry tables must
		// stay the same length.
		for(int i=0; i<gunsBulletsClip.Length; i++){
			if(!(PreviewLabs.PlayerPrefs.HasKey(guns[i]))){
				PreviewLabs.PlayerPrefs.SetInt(guns[i], gunsBulletsClip[i]);
			}else{
				gunsBulletsClip[i] = PreviewLabs.PlayerPrefs.GetInt(guns[i]);
			}
		}
		
		for(int i=0; i<gunBullets.Length; i++){
			if(!(PreviewLabs.PlayerPrefs.HasKey(guns[i]+"G"))){
				PreviewLabs.PlayerPrefs.SetInt(guns[i]+"G", gunBullets[i]);
			}else{
				gunBullets[i] = PreviewLabs.PlayerPrefs.GetInt(guns[i]+"G");
			}
		}
		
		for(int i=0; i<gunBActivate.Length; i++){
			if(!(PreviewLabs.PlayerPrefs.HasKey(guns[i]+"A"))){
				PreviewLabs.PlayerPrefs.SetBool(guns[i]+"A", gunBActivate[i]);
			}else{
				gunBActivate[i] = PreviewLabs.PlayerPrefs.GetBool(guns[i]+"A");
			}
		}
		
		if(!(PreviewLabs.PlayerPrefs.HasKey(coinCountStr))){
			PreviewLabs.PlayerPrefs.SetInt(coinCountStr,coinCount);
		}else{
			coinCount = PreviewLabs.PlayerPrefs.GetInt(coinCountStr);
		}
		
		if(!(PreviewLabs.PlayerPrefs.HasKey(defensePowerStr))){
			PreviewLabs.PlayerPrefs.SetInt(defensePowerStr,defensePower);
		}else{
			defensePower = PreviewLabs.PlayerPrefs.GetInt(defensePowerStr);
		}
		// Recomputed here with the same formula and 0.3 floor as saveDefensePower, since only
		// defensePower is stored.
		defensePowerFactor = 1.0f/(defensePower*0.0001f+1.0f);
		if(defensePowerFactor <= 0.3f)
			defensePowerFactor = 0.3f;
		
		if(!(PreviewLabs.PlayerPrefs.HasKey(terroristsIntelligentStr))){
			PreviewLabs.PlayerPrefs.SetFloat(terroristsIntelligentStr,terroristsIntelligent);
		}else{
			terroristsIntelligent = PreviewLabs.PlayerPrefs.GetFloat(terroristsIntelligentStr);
		}
		
		if(!(PreviewLabs.PlayerPrefs.HasKey(curSelectedGunStr))){
			PreviewLabs.PlayerPrefs.SetInt(curSelectedGunStr,curSelectedGun);
		}else{
			curSelectedGun = PreviewLabs.PlayerPrefs.GetInt(curSelectedGunStr);
		}
		
		if(!(PreviewLabs.PlayerPrefs.HasKey(curSelectedAwpStr))){
			PreviewLabs.PlayerPrefs.SetInt(curSelectedAwpStr,curSelectedAwp);
		}else{
			curSelectedAwp = PreviewLabs.PlayerPrefs.GetInt(curSelectedAwpStr);
		}
		
		if(!(PreviewLabs.PlayerPrefs.HasKey(sensitivityValueStr))){
			PreviewLabs.PlayerPrefs.SetFloat(sensitivityValueStr,sensitivityValue);
		}else{
			sensitivityValue = PreviewLabs.PlayerPrefs.GetFloat(sensitivityValueStr);
		}
		
		if(!(PreviewLabs.PlayerPrefs.HasKey(medical))){
			PreviewLabs.PlayerPrefs.SetInt(medical,medicalCount);
		}else{
			medicalCount = PreviewLabs.PlayerPrefs.GetInt(medical);
		}
		
		// The mode is stored as its integer value and cast back when loading.
		if(!(PreviewLabs.PlayerPrefs.HasKey(modeStr))){
			PreviewLabs.PlayerPrefs.SetInt(modeStr,(int)curMode);
		}else{
			curMode = (GameMode)PreviewLabs.PlayerPrefs.GetInt(modeStr);
		}
		
		if(!(PreviewLabs.PlayerPrefs.HasKey(gCountCustomModeStr))){
			PreviewLabs.PlayerPrefs.SetInt(gCountCustomModeStr,gCount_CustomMode);
		}else{
			gCount_CustomMode = PreviewLabs.PlayerPrefs.GetInt(gCountCustomModeStr);
		}
		
		if(!(PreviewLabs.PlayerPrefs.HasKey(bRemoveAdsStr))){
			PreviewLabs.PlayerPrefs.SetBool(bRemoveAdsStr,bRemoveAds);
		}else{
			bRemoveAds = PreviewLabs.PlayerPrefs.GetBool(bRemoveAdsStr);
		}
		
		// A first run only records the current time. Later, once more than 4 h (14,400,000 ms)
		// have passed, a player with 110 coins or fewer gets 700 more. The timestamp restarts
		// after any such interval, whether or not the reward was given.
		if(!(PreviewLabs.PlayerPrefs.HasKey(rewardCoinsStr))){
			PreviewLabs.PlayerPrefs.SetLong(rewardCoinsStr, currentTimeMillis());
		}else{
			long rTime = PreviewLabs.PlayerPrefs.GetLong(rewardCoinsStr);
			if(currentTimeMillis() - rTime > 4*3600*1000){
				if(coinCount <= 110){
					saveCoinCount(coinCount+700);
					Messenger<string>.Broadcast("showMsg", "Reward "+700+" coins");
				}
				PreviewLabs.PlayerPrefs.SetLong(rewardCoinsStr, currentTimeMillis());
			}
		}

		if(!(PreviewLabs.PlayerPrefs.HasKey(rateCountStr))){
			PreviewLabs.PlayerPrefs.SetInt(rateCountStr,rateCount);
		}else{
			rateCount = PreviewLabs.PlayerPrefs.GetInt(rateCountStr);
		}
		
		// Per-map level keys are the level key name plus the map number. A new key starts at level
		// 1, while a stored one overrides the per-map field; level_DefaultMode itself is not
		// loaded here.
		if(!(PreviewLabs.PlayerPrefs.HasKey(level_DefaultModeStr+1))){
			PreviewLabs.PlayerPrefs.SetInt(level_DefaultModeStr+1,1);
		}else{
			level_DefaultMode_MAP1 = PreviewLabs.PlayerPrefs.GetInt(level_DefaultModeStr+1);
		}
		
		if(!(PreviewLabs.PlayerPrefs.HasKey(level_DefaultModeStr+2))){
			PreviewLabs.PlayerPrefs.SetInt(level_DefaultModeStr+2,1);
		}else{
			level_DefaultMode_MAP2 = PreviewLabs.PlayerPrefs.GetInt(level_DefaultModeStr+2);
		}
		
		if(!(PreviewLabs.PlayerPrefs.HasKey(level_DefaultModeStr+3))){
			PreviewLabs.PlayerPrefs.SetInt(level_DefaultModeStr+3,1);
		}else{
			level_DefaultMode_MAP3 = PreviewLabs.PlayerPrefs.GetInt(level_DefaultModeStr+3);
		}
		
		FlushAllData();
	}
	
	/// <summary>
	/// Milliseconds since 1970-01-01, taken from DateTime.Now and used to time the coin reward.
	/// </summary>
	public static long currentTimeMillis(){
		System.DateTime t1 = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
		return (long)((System.DateTime.Now  - t1).TotalMilliseconds);
	}
	
	/// <summary>
	/// Writes the level under the current map's key and mirrors it into level_DefaultMode and the
	/// matching per-map field. A curMap other than 1..3 still writes its key but updates no per-map
	/// field.
	/// </summary>
	public static void saveLevelDefaultMode(int level){
		PreviewLabs.PlayerPrefs.SetInt(level_DefaultModeStr+curMap, level);
		level_DefaultMode = level;
		switch(curMap){
			case 1:
			level_DefaultMode_MAP1 = level;
			break;
			case 2:
			level_DefaultMode_MAP2 = level;
			break;
			case 3:
			level_DefaultMode_MAP3 = level;
			break;
		}
		FlushAllData();
	}
	
	public static void saveGameMode(GameMode mode){
		PreviewLabs.PlayerPrefs.SetInt(modeStr, (int)mode);
		curMode = mode;
		FlushAllData();
	}
	
	public static void saveGCount(int gc){
		PreviewLabs.PlayerPrefs.SetInt(gCountCustomModeStr, gc);
		gCount_CustomMode = gc;
		FlushAllData();
	}
	
	public static void saveBRemoveAds(bool ra){
		PreviewLabs.PlayerPrefs.SetBool(bRemoveAdsStr, ra);
		bRemoveAds = ra;
		FlushAllData();
	}
	
	public static void saveRateCount(int rc){
		PreviewLabs.PlayerPrefs.SetInt(rateCountStr, rc);
		rateCount = rc;
		FlushAllData();
	}
}
