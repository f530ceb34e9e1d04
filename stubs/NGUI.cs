// Stand-in for the NGUI widgets that the game uses: a label's text and colour, and a slider's value.
// Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
	public Color color = Color.white;
}

public class UISlider : MonoBehaviour {
	public float sliderValue;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	// A user moving the slider: it takes the value and tells its receiver.
	public void Drag (float value) {
		sliderValue = value < 0 ? 0 : value > 1 ? 1 : value;
		if (eventReceiver) eventReceiver.SendMessage(functionName);
	}
}
