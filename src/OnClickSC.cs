/*
 * OnSliderChange has an empty body, so calling it does nothing.
 */
using UnityEngine;

public class OnClickSC : MonoBehaviour {

    public void OnSliderChange()
    {

    }
}
