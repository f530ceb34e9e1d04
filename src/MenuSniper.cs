/*
 * Runs the main menu while GameData.gameState is GAMEMENU. It refreshes the medical, coin, mode
 * and gun displays once per visit, keeps the sound icons in step with GameData.isSound, and checks
 * the GUI textures for taps each frame. Store buttons switch to GAMESTORE with a chosen store
 * page. Map buttons load the map if it changed, set its play settings, switch to GAMEPLAY and
 * broadcast "startGame". Page changes go through switchPage, which hides one set of objects and
 * shows another, and Escape opens the exit dialog.
 */
using UnityEngine;

public class MenuSniper : MonoBehaviour {

    public GameObject[] menuObj;
    public GameObject[] mainGameObj;
    public GameObject[] storeObj;
    public GameObject[] maps;

    public GUITexture settingTexture;
    public GUITexture addMedicalTexture;
    public GUITexture addCoinsTexture;
    public GUITexture switchWeaponsTexture;
    public GUITexture modeTexture;

    public GUITexture soundOpenTexture;
    public GUITexture soundCloseTexture;
    public GUITexture rateTexture;

    public GUITexture[] mapsTexture;
    
    public UILabel medicalCount;
    public UILabel coinsCount;
    public UILabel mode;

    public GUITexture[] gunsTexture;

    private bool bInit = false;

    // Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Clearing bInit on every frame outside the menu makes the labels and gun icon refresh
        // each time the menu is entered again.
        if (GameData.gameState != GameState.GAMEMENU)
        {
            bInit = false;
            return;
        }

        if (!bInit)
        {
            medicalCount.text = "" + GameData.medicalCount;
            coinsCount.text = "" + GameData.coinCount;
            mode.text = "Mode:" + GameData.curMode;

            // All gun icons are hidden first, then only the one at curSelectedGun is shown. That
            // index must lie within gunsTexture.
            foreach (GUITexture t in gunsTexture)
                t.gameObject.SetActiveRecursively(false);
            gunsTexture[GameData.curSelectedGun].gameObject.SetActiveRecursively(true);

            bInit = true;
        }

        //sound
        if (GameData.isSound)
        {
            // Setting these every frame keeps the icons right even when isSound is changed
            // elsewhere.
            soundOpenTexture.gameObject.SetActiveRecursively(true);
            soundCloseTexture.gameObject.SetActiveRecursively(false);
        }
        else
        {
            soundOpenTexture.gameObject.SetActiveRecursively(false);
            soundCloseTexture.gameObject.SetActiveRecursively(true);
        }


        // The else-if chain handles at most one tap per frame, checked in this order.
        if (GameData.hitGuiTexture(settingTexture))
        {
            GameData.gameState = GameState.GAMESTORE;
            Store.storeState = StoreState.StoreSetting;
            switchPage(menuObj, storeObj);
            // Every store button passes GAMEMENU with "switchStore". The mode button opens the
            // same StoreSetting page as the settings button.
            Messenger<GameState>.Broadcast("switchStore", GameState.GAMEMENU);

            Messenger.Broadcast("buttonClick");
        }
        else if (GameData.hitGuiTexture(addMedicalTexture))
        {
            GameData.gameState = GameState.GAMESTORE;
            Store.storeState = StoreState.StoreMedical;
            switchPage(menuObj, storeObj);
            Messenger<GameState>.Broadcast("switchStore", GameState.GAMEMENU);

            Messenger.Broadcast("buttonClick");
        }
        else if (GameData.hitGuiTexture(addCoinsTexture))
        {
            GameData.gameState = GameState.GAMESTORE;
            Store.storeState = StoreState.StoreCoins;
            switchPage(menuObj, storeObj);
            Messenger<GameState>.Broadcast("switchStore", GameState.GAMEMENU);

            Messenger.Broadcast("buttonClick");
        }
        else if (GameData.hitGuiTexture(switchWeaponsTexture))
        {
            GameData.gameState = GameState.GAMESTORE;
            Store.storeState = StoreState.StoreWeapons;
            switchPage(menuObj, storeObj);
            Messenger<GameState>.Broadcast("switchStore", GameState.GAMEMENU);

            Messenger.Broadcast("buttonClick");
        }
        else if (GameData.hitGuiTexture(modeTexture))
        {
            GameData.gameState = GameState.GAMESTORE;
            Store.storeState = StoreState.StoreSetting;
            switchPage(menuObj, storeObj);
            Messenger<GameState>.Broadcast("switchStore", GameState.GAMEMENU);

            Messenger.Broadcast("buttonClick");
        }
        else if (GameData.hitGuiTexture(soundOpenTexture))
        {
            // Either sound icon flips isSound; the icon swap above shows the change on the next
            // frame.
            GameData.isSound = !GameData.isSound;

            Messenger.Broadcast("buttonClick");
        }
        else if (GameData.hitGuiTexture(soundCloseTexture))
        {
            GameData.isSound = !GameData.isSound;

            Messenger.Broadcast("buttonClick");
        }
        else if (GameData.hitGuiTexture(mapsTexture[0]))
        {

            // CreateMap takes a zero-based index but curMap is one-based, so button 0 pairs with
            // curMap 1. The map is rebuilt only when a different one was loaded, so replaying the
            // same map keeps the existing instance.
            if (GameData.curMap != 1)
            {
                CreateMap(0);
            }
            GameData.curMap = 1;
            GameData.bLookDownMap = true;


            GameData.level_DefaultMode = GameData.level_DefaultMode_MAP1;


            GameData.gameState = GameState.GAMEPLAY;
            switchPage(menuObj, mainGameObj);

            Messenger.Broadcast("buttonClick");
            Messenger.Broadcast("startGame");
        }
        else if (GameData.hitGuiTexture(mapsTexture[1]))
        {
            if (GameData.curMap != 2)
            {
                CreateMap(1);
            }
            GameData.curMap = 2;

            GameData.bLookDownMap = true;
            GameData.level_DefaultMode = GameData.level_DefaultMode_MAP2;

            
            
            GameData.gameState = GameState.GAMEPLAY;
            switchPage(menuObj, mainGameObj);

            Messenger.Broadcast("buttonClick");
            Messenger.Broadcast("startGame");
        }
        else if (GameData.hitGuiTexture(mapsTexture[2]))
        {
            if (GameData.curMap != 3)
            {
                CreateMap(2);
            }
            GameData.curMap = 3;

            
            // Map 3 is the only one that sets bLookDownMap to false.
            GameData.bLookDownMap = false;
            GameData.level_DefaultMode = GameData.level_DefaultMode_MAP3;
            

            GameData.gameState = GameState.GAMEPLAY;
            switchPage(menuObj, mainGameObj);

            Messenger.Broadcast("buttonClick");
            Messenger.Broadcast("startGame");
        }
        else if (GameData.hitGuiTexture(rateTexture))
        {
            U3dCallAndroid.rateGame();

            Messenger.Broadcast("buttonClick");
        }
        // This is checked after the button chain, so Escape is handled even in a frame that also
        // has a tap.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            U3dCallAndroid.showAllAdsX();
            U3dCallAndroid.OpenExitDialog();
        }
	}

    void switchPage(GameObject[] curPage, GameObject[] nextPage)
    {
        // Hiding runs before showing, so an object that is in both arrays ends up active.
        foreach (GameObject o in curPage)
            o.SetActiveRecursively(false);
        foreach (GameObject t in nextPage)
            t.SetActiveRecursively(true);
    }

    void CreateMap(int index)
    {
        // Only active objects tagged "MAP" are found. Their destruction takes effect at the end of
        // the frame, so the old and new maps exist together until then.
        GameObject[] maps = GameObject.FindGameObjectsWithTag("MAP");
        foreach (GameObject map in maps)
        {
            Object.DestroyObject(map.gameObject);
        }

        // this.maps refers to the prefab field, because the local maps above hides it.
        Instantiate(this.maps[index]);
    }
}
