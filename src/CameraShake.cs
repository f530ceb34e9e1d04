using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour {

	private Matrix4x4 originalProjection;

	private bool bShake = false;

	/// <summary>
	/// A broadcast only raises the flag and Update starts the coroutine, so several "ShakeCamera"
	/// broadcasts within one frame start a single shake.
	/// </summary>
	void Start () 
	{
        originalProjection = camera.projectionMatrix;
        Messenger.AddListener("ShakeCamera", ShakeCamera);
	}

    void Update()
    {
        if (bShake)
        {
            StartCoroutine(Shake());
            bShake = false;
            Debug.Log("TTTT");
        }
    }

    public void ShakeCamera()
    {
        bShake = true;
    }

	/// <summary>
	/// Shakes for 3 seconds and then resets the camera to its default projection rather than to the
	/// stored matrix.
	/// </summary>
	public IEnumerator Shake()
	{
		float gap = 3;

        
        
        float timer = Time.time;
        while(Time.time - timer <= gap)
        {
            // Each frame starts again from the projection for the current fov, so the zoom is kept
            // and the offsets never build up and stay within ±0.04.
            camera.ResetProjectionMatrix();
            originalProjection = camera.projectionMatrix;
            Matrix4x4 p = originalProjection;
            p.m01 += Mathf.Sin(Time.time * 120) * 0.04f;
            p.m10 += Mathf.Sin(Time.time * 150) * 0.04f;
            camera.projectionMatrix = p;

            yield return 0;
        }
        camera.ResetProjectionMatrix();
	}
}
