/*
 * On scene start, fades the main camera's CameraEffects brightness from startBright up to 1, and
 * FadeOut runs the reverse. Both coroutines add rate to t each physics step, so a rate of 0.02
 * takes about 50 steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Transition : MonoBehaviour {
	public float startBright;
	public float rate;
	float t;
	CameraEffects camera;
	void Start () {
		camera = Camera.main.GetComponent<CameraEffects>();
		camera.brightness = startBright;
		StartCoroutine(FadeIn());
	}

	public IEnumerator FadeIn()
	{
		// t is shared with FadeOut, which starts it again from 0.
		while (t <= 1f)
		{
			camera.brightness = Mathf.Lerp(startBright, 1f, t);
			t += rate;
			yield return new WaitForFixedUpdate();
		}
	}
	public IEnumerator FadeOut()
	{
		t = 0;
		while(t <= 1f)
		{
			camera.brightness = Mathf.Lerp(1f, startBright, t);
			t += rate;
			yield return new WaitForFixedUpdate();
		}
	}
}
