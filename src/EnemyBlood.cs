/*
 * Shows three timed HUD overlays driven by Messenger events: an enemy health bar, a kill message
 * that drifts upward, and a wave banner that slides sideways while blinking. Each show handler
 * records Time.time and sets a flag, and Update hides the overlay once its span has passed: 2 s
 * for the bar, 1.5 s for the message and 5 s for the banner. For the bar and the message,
 * Player.bSight picks which widget of the pair (plain or S) is used, and the other one is hidden.
 * Leaving GAMEPLAY hides every flagged overlay at once.
 */
using UnityEngine;

public class EnemyBlood : MonoBehaviour {

    public UISlider enemyBlood;
    public UISlider enemyBloodS;
    public UILabel enemyMsg;
    public UILabel enemyMsgS;

    private float showBloodSTime;
    private bool bShowBlood = false;
    private float showMsgSTime;
    private bool bShowMsg = false;

    public UILabel wave;
    private bool bShowWave = false;
    private float showWaveSTime;

    private Vector3 moveVec3;
    private Vector3 moveWave;

    private Vector3 preMsgPos;
    private Vector3 preMsgSPos;
    private Vector3 preWavePos;

	// Use this for initialization
	void Start () 
	{
        Messenger<float>.AddListener("showEnemyBlood", showEnemyBlood);
        Messenger<string>.AddListener("showKillEnemyMsg", showKillEnemyMsg);
        Messenger<string>.AddListener("showWave", showWave);

        moveVec3.x = moveVec3.z = 0;
        // Speeds are in units per second, scaled from a 480-high, 800-wide layout. A
        // 960-pixel-high screen gives 200 upward, and a 1600-wide screen gives 960 sideways.
        moveVec3.y = 100 * Screen.height / 480f;
        moveWave.y = moveWave.z = 0;
        moveWave.x = 480 * Screen.width / 800f;

        // These positions are captured once, so each new message or banner can be put back before
        // it drifts again.
        preMsgPos = enemyMsg.gameObject.transform.position;
        preMsgSPos = enemyMsgS.gameObject.transform.position;
        preWavePos = wave.gameObject.transform.position;

	}
	
	// Update is called once per frame
	void Update () 
	{
        //check msg state
        if (GameData.gameState != GameState.GAMEPLAY)
        {
            // Only flagged overlays are hidden, and each flag is cleared so this block does not
            // hide it again on later frames.
            if (bShowBlood)
            {
                enemyBlood.gameObject.SetActiveRecursively(false);
                enemyBloodS.gameObject.SetActiveRecursively(false);
                bShowBlood = false;
            }
            if (bShowMsg)
            {
                enemyMsg.gameObject.SetActiveRecursively(false);
                enemyMsgS.gameObject.SetActiveRecursively(false);
                bShowMsg = false;
            }
            if (bShowWave)
            {
                wave.gameObject.SetActiveRecursively(false);
                bShowWave = false;
            }

            return;
        }

        //check msg show state.
        if (bShowBlood && Time.time - showBloodSTime > 2)
        {
            enemyBlood.gameObject.SetActiveRecursively(false);
            enemyBloodS.gameObject.SetActiveRecursively(false);
            bShowBlood = false;
        }
        if (bShowMsg)
        {
            if(Time.time - showMsgSTime > 1.5f)
            {
                enemyMsg.gameObject.SetActiveRecursively(false);
                enemyMsgS.gameObject.SetActiveRecursively(false);
                bShowMsg = false;
            }
            else
            {
                // Only the active widget of the pair is moved, so the hidden one keeps its
                // position until showKillEnemyMsg resets it.
                if(enemyMsg.gameObject.active)
                    enemyMsg.gameObject.transform.Translate(moveVec3 * Time.deltaTime);
                if(enemyMsgS.gameObject.active)
                    enemyMsgS.gameObject.transform.Translate(moveVec3 * Time.deltaTime);
            }
        }
        if (bShowWave)
        {
            if (Time.time - showWaveSTime > 5)
            {
                wave.gameObject.SetActiveRecursively(false);
                bShowWave = false;
            }
            else
            {
                // Scaling by Time.deltaTime keeps the slide at moveWave.x per second whatever the
                // frame rate; Translate moves along the object's local axes.
                wave.gameObject.transform.Translate(moveWave * Time.deltaTime);
            }
        }

	}

    public void showEnemyBlood(float val)
    {
        // A zero value hides both bars at once but leaves bShowBlood and its start time unchanged.
        // Any other value restarts the 2-second span.
        if (val == 0)
        {
            enemyBlood.gameObject.SetActiveRecursively(false);
            enemyBloodS.gameObject.SetActiveRecursively(false);
        }
        else
        {
            if (Player.bSight)
            {
                enemyBloodS.gameObject.SetActiveRecursively(true);
                enemyBloodS.sliderValue = val;

                enemyBlood.gameObject.SetActiveRecursively(false);
            }
            else
            {
                enemyBloodS.gameObject.SetActiveRecursively(false);

                enemyBlood.gameObject.SetActiveRecursively(true);
                enemyBlood.sliderValue = val;
            }
            showBloodSTime = Time.time;
            bShowBlood = true;
        }
    }

    public void showKillEnemyMsg(string msg)
    {
        if (Player.bSight)
        {
            enemyMsgS.gameObject.SetActiveRecursively(true);
            // Resetting to the Start position before setting the text makes every message rise
            // from the same spot, even if the previous one was mid-flight.
            enemyMsgS.gameObject.transform.position = preMsgSPos;
            enemyMsgS.text = msg;

            enemyMsg.gameObject.SetActiveRecursively(false);
        }
        else
        {
            enemyMsgS.gameObject.SetActiveRecursively(false);

            enemyMsg.gameObject.SetActiveRecursively(true);
            enemyMsg.gameObject.transform.position = preMsgPos;
            enemyMsg.text = msg;
        }
        showMsgSTime = Time.time;
        bShowMsg = true;
        
    }

    public void changeColor()
    {
        // Any colour other than green, including the starting one, flips to green first, so from
        // then on the banner alternates green and red every 0.3 s.
        if (wave.color == Color.green)
        {
            wave.color = Color.red;
        }
        else
        {
            wave.color = Color.green;
        }

        // The chain reschedules itself only while bShowWave holds. Once Update clears the flag
        // after 5 s, the next call hides the banner and stops.
        if (bShowWave)
        {
            Invoke("changeColor", 0.3f);
        }
        else
        {
            wave.gameObject.SetActiveRecursively(false);
        }
    }

    public void showWave(string str)
    {
        wave.text = str;
        wave.gameObject.transform.position = preWavePos;
        bShowWave = true;
        showWaveSTime = Time.time;
        wave.gameObject.SetActiveRecursively(true);
        // Cancelling any pending changeColor keeps a single blink chain running when showWave is
        // called again before the last banner has ended.
        CancelInvoke("changeColor");
        Invoke("changeColor", 0.3f);
    }

    
}
