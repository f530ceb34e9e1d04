// Stand-in for the FingerGestures input library: only the three finger-move events that the game
// listens to. Raised from the engine stand-in's touches and mouse (the mouse is finger 0): begin on
// press, move while held and moved, end on release.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour {

	public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);

	public static event FingerMoveEventHandler OnFingerMoveBegin;
	public static event FingerMoveEventHandler OnFingerMove;
	public static event FingerMoveEventHandler OnFingerMoveEnd;

	// Last position of each finger that is down.
	private Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();

	void Update () {
		for (int i = 0; i < Input.touchCount; i++) {
			Touch t = Input.GetTouch(i);
			Track(t.fingerId, t.position, t.phase == TouchPhase.Began, t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
		}
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
			Track(0, Input.mousePosition, Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0));
	}

	void Track (int finger, Vector2 pos, bool began, bool ended) {
		Vector2 last;
		if (began) {
			fingers[finger] = pos;
			if (OnFingerMoveBegin != null) OnFingerMoveBegin(finger, pos);
			return;
		}
		if (!fingers.TryGetValue(finger, out last))
			return;
		if (pos.x != last.x || pos.y != last.y) {
			fingers[finger] = pos;
			if (OnFingerMove != null) OnFingerMove(finger, pos);
		}
		if (ended) {
			fingers.Remove(finger);
			if (OnFingerMoveEnd != null) OnFingerMoveEnd(finger, pos);
		}
	}
}
