/*
 * Shows a modal popup through the "PopMsg" event and waits for its OK texture to be tapped. PopMsg
 * also saves bullets, flags game over, may ask for a rating and shows ads 1.5 s later. The tap
 * hides the popup and acts on the index passed with the message.
 */
using UnityEngine;

public class Msg : MonoBehaviour {

    public GameObject[] msgObjs;
    public UILabel msgLabel;
    public GUITexture okTexture;

    private bool bShowMsg = false;

    //msgIndex:1:MainGame 2:MenuGame
    private int msgIndex;

	// Use this for initialization
	void Start () 
	{
        Messenger<string, int>.AddListener("PopMsg", PopMsg);
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Taps count only while the popup is showing.
        if (bShowMsg && GameData.hitGuiTexture(okTexture))
        {
            foreach (GameObject o in msgObjs)
                o.SetActiveRecursively(false);

            bShowMsg = false;

            // Index 1 restarts play through "startGame" and index 2 sets Play.bBack. Any other
            // value only closes the popup.
            if (msgIndex == 1)
            {
                Messenger.Broadcast("startGame");
            }
            else if (msgIndex == 2)
            {
                Play.bBack = true;
            }

            Messenger.Broadcast("buttonClick");
        }
	}

    void InvokeAds()
    {
        U3dCallAndroid.showAllAds();
    }

    public void PopMsg(string msg, int msgi)
    {
        // Each prompt stores rateCount plus one, so prompts stop once the stored count goes above
        // 6.
        if (U3dCallAndroid.showAdsCount >= 1 && GameData.rateCount <= 6)
        {
            U3dCallAndroid.rateGame();

            GameData.saveRateCount(GameData.rateCount + 1);
        }

        GameData.saveGunBullets();
        Player.bGameOver = true;
        msgIndex = msgi;
        msgLabel.text = msg;
        bShowMsg = true;
        foreach (GameObject o in msgObjs)
            o.SetActiveRecursively(true);

        Invoke("InvokeAds", 1.5f);
    }
}
