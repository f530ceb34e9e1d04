using UnityEngine;

/// <summary>
/// Store pages opened from the menu, driven only while the state is GAMESTORE. storeState picks the
/// page; each frame at most one button acts, the first in order that is hit, as in the menu.
/// </summary>
public class Store : MonoBehaviour {

    public static StoreState storeState = StoreState.StoreSetting;

    public GameObject[] storeObj;
    public GameObject[] menuObj;
    public GameObject[] settingObjs;
    public GameObject[] medicalObjs;
    public GameObject[] coinsObjs;
    public GameObject[] weaponsObjs;

    public GUITexture backTexture;
    public GUITexture modeTexture;
    public GUITexture buyMedicalTexture;
    // One per sniper gun, 0 to 5.
    public GUITexture[] weaponsTexture;

    public UILabel coinsCount;
    public UILabel medicalCount;
    public UILabel mode;
    public UILabel msgLabel;

    // The state the store was opened from, which back returns to.
    private GameState preState;

	void Start () 
	{
        Messenger<GameState>.AddListener("switchStore", switchStore);
        Messenger.AddListener("updateStoreData", updateStoreData);
        Messenger<string>.AddListener("showMsg", showMsg);
	}
	
	void Update () 
	{
        if (GameData.gameState != GameState.GAMESTORE)
            return;

        if (GameData.hitGuiTexture(backTexture))
        {
            GameData.gameState = preState;
            foreach (GameObject o in storeObj)
                o.SetActiveRecursively(false);
            foreach (GameObject o in menuObj)
                o.SetActiveRecursively(true);

            Messenger.Broadcast("buttonClick");
        }
        else if (GameData.hitGuiTexture(buyMedicalTexture))
        {
            if (pay(GameData.medicalPrice))
                GameData.saveMedical(GameData.medicalCount + 1);
            updateStoreData();

            Messenger.Broadcast("buttonClick");
        }
        else if (GameData.hitGuiTexture(modeTexture))
        {
            if (GameData.curMode == GameMode.Level)
                GameData.saveGameMode(GameMode.Custom);
            else
                GameData.saveGameMode(GameMode.Level);
            updateStoreData();

            Messenger.Broadcast("buttonClick");
        }
        else
        {
            for (int i = 0; i < weaponsTexture.Length; i++)
            {
                if (!GameData.hitGuiTexture(weaponsTexture[i]))
                    continue;

                // A locked gun is bought; an unlocked one becomes the selected sniper gun.
                if (!GameData.gunBActivate[i])
                {
                    if (pay(GameData.gunsPrice[i]))
                        GameData.saveGunBActivate(i, true);
                }
                else
                {
                    GameData.saveCurSelectedGun(i);
                    GameData.saveCurSelectedAwp(i);
                }
                updateStoreData();

                Messenger.Broadcast("buttonClick");
                break;
            }
        }
	}

    /// <summary>
    /// Spends the price and says so, or says the coins are short and spends nothing.
    /// </summary>
    bool pay(int price)
    {
        if (GameData.coinCount < price)
        {
            showMsg(GameData.noCoins);
            return false;
        }
        GameData.saveCoinCount(GameData.coinCount - price);
        showMsg(GameData.buySuccess.Replace("$", "" + price));
        return true;
    }

    public void switchStore(GameState state)
    {
        preState = state;
        showPage(settingObjs, StoreState.StoreSetting);
        showPage(medicalObjs, StoreState.StoreMedical);
        showPage(coinsObjs, StoreState.StoreCoins);
        showPage(weaponsObjs, StoreState.StoreWeapons);
        updateStoreData();
    }

    void showPage(GameObject[] page, StoreState state)
    {
        foreach (GameObject o in page)
            o.SetActiveRecursively(storeState == state);
    }

    public void updateStoreData()
    {
        coinsCount.text = "" + GameData.coinCount;
        medicalCount.text = "" + GameData.medicalCount;
        mode.text = "Mode:" + GameData.curMode;
    }

    public void showMsg(string msg)
    {
        msgLabel.text = msg;
    }
}
