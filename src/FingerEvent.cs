/*
 * Turns one-finger drags into rotation of GameSniper.playerController. A move-begin records the
 * first finger and its position. Each move of that finger rotates the controller by the change
 * since the last event, and the end clears the tracked finger, removes roll and re-enables moving.
 * Turning happens only during GAMEPLAY and while moving is enabled.
 */
using UnityEngine;

public class FingerEvent : MonoBehaviour {

    int beginFingerIndex = -1;
    Vector2 beginFingerPos;
    Quaternion lowerBodyDeltaRotation;
    Quaternion lowerBodyDeltaRotation2;
    public static float xRotateValue = 0;
    public static float yRotateValue = 0;
    Vector3 rotateVec3;
    public float xS;
    private float xSBase;
    private bool bFingerMoveEnable = true;

    private float xAimEdge = 750;

	// Use this for initialization
	void Start () 
	{
        // Scaled from an 800-wide layout: on a 1600-wide screen xS starts at 0.5 and xAimEdge
        // becomes 1500.
        xS = 800f / Screen.width;
        xSBase = xS;

        xAimEdge *= Screen.width / 800f;
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    public void FingerMoveEnable()
    {
        bFingerMoveEnable = true;
    }

    public void FingerMoveDisable()
    {
        bFingerMoveEnable = false;
    }

    void OnEnable()
    {
        Debug.Log("Registering finger gesture events from C# script");

        // Handlers are added in OnEnable and removed in OnDisable, so a disabled component gets no
        // gesture events.
        FingerGestures.OnFingerMoveBegin += FingerGestures_OnFingerMoveBegin;
        FingerGestures.OnFingerMove += FingerGestures_OnFingerMove;
        FingerGestures.OnFingerMoveEnd += FingerGestures_OnFingerMoveEnd;
    }
    void OnDisable()
    {

        FingerGestures.OnFingerMoveBegin -= FingerGestures_OnFingerMoveBegin;
        FingerGestures.OnFingerMove -= FingerGestures_OnFingerMove;
        FingerGestures.OnFingerMoveEnd -= FingerGestures_OnFingerMoveEnd;
    }

    void FingerGestures_OnFingerMoveBegin(int fingerIndex, Vector2 fingerPos)
    {
        // Only one finger is tracked; a second finger that goes down while one is held is ignored.
        if (beginFingerIndex == -1)
        {
            // A drag that starts right of xAimEdge aims nothing and blocks aiming until a lift
            // leaves no finger tracked.
            if (fingerPos.x > xAimEdge)
            {
                bFingerMoveEnable = false;
                return;
            }
            else
            {
                beginFingerPos = fingerPos;
                beginFingerIndex = fingerIndex;
            }
        }
    }

    void PlayerControllerRotate(Vector2 fingerPos)
    {
        // The 0.0167 factor makes fov 60 give about xSBase. With sensitivity 1 and fov 60, a
        // 100-pixel drag on an 800-wide screen turns about 100 degrees; a fov of 30 halves that.
        xS = xSBase * Camera.mainCamera.fov * 0.0167f * GameData.sensitivityValue;

        // Dragging up the screen (larger y) gives a negative x angle, and dragging right gives a
        // positive y angle.
        float xDelta = -(fingerPos.y - beginFingerPos.y) * xS;
        float yDelta = (fingerPos.x - beginFingerPos.x) * xS;


        GameSniper.playerController.Rotate(xDelta, yDelta, 0);


        Transform tf = GameSniper.playerController.transform;
        rotateVec3 = tf.eulerAngles;
        // Rotating about local axes builds up roll over time, so z is zeroed after each step.
        rotateVec3.z = 0;
        tf.eulerAngles = rotateVec3;

        // Storing the new position makes each call apply only the change since the previous event.
        beginFingerPos = fingerPos;
    }

    void FingerGestures_OnFingerMove(int fingerIndex, Vector2 fingerPos)
    {
        if (!GameSniper.playerController || GameData.gameState != GameState.GAMEPLAY)
            return;
        if (beginFingerIndex == fingerIndex && bFingerMoveEnable)
        {
            PlayerControllerRotate(fingerPos);
            return;
        }
    }

    void FingerGestures_OnFingerMoveEnd(int fingerIndex, Vector2 fingerPos)
    {
        if (beginFingerIndex == fingerIndex)
            beginFingerIndex = -1;

        // When there is no controller this returns before re-enabling, so bFingerMoveEnable keeps
        // its current value.
        if (!GameSniper.playerController)
            return;
        if (beginFingerIndex == -1)
        {
            Transform tf = GameSniper.playerController.transform;
            rotateVec3 = tf.eulerAngles;
            rotateVec3.z = 0;
            tf.eulerAngles = rotateVec3;

            bFingerMoveEnable = true;
        }
    }
}
