using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on the main camera beside its BrightnessEffect: brightness for fades and a shake whose
/// strength is scaled by intensity.
/// </summary>
public class CameraEffects : MonoBehaviour
{
	public float intensity = 1f;

	public float brightness
	{
		get { return GetComponent<BrightnessEffect>()._Brightness; }
		set { GetComponent<BrightnessEffect>().SetBrightness(value); }
	}

	public IEnumerator Shake(float duration, float magnitude)
	{
		Vector3 start = transform.localPosition;
		float elapsed = 0f;
		while (elapsed < duration)
		{
			float amount = magnitude * intensity;
			transform.localPosition = start + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
			elapsed += Time.deltaTime;
			yield return null;
		}
		transform.localPosition = start;
	}
}
