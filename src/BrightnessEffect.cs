/*
 * A camera image effect. Each rendered frame, it copies the brightness and contrast values (each
 * limited to 0–2 in the inspector) into the base class material and blits the camera image through
 * it.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Custom/Brightness Effect")]
public class BrightnessEffect : UnityStandardAssets.ImageEffects.ImageEffectBase
{
	[Range (0, 2)]
	public float _Brightness = 1.0f;
	[Range (0, 2)]
	public float _Contrast = 1.0f;


	// Called by camera to apply image effect
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_Brightness", _Brightness);
		material.SetFloat ("_Contrast", _Contrast);

		Graphics.Blit (source, destination, material);
	}

	/// <summary>
	/// Setters only store the value, which reaches the shader on the next OnRenderImage.
	/// </summary>
	public void SetBrightness(float value)
	{
		_Brightness = value;
	}

	public void SetContrast(float value)
	{
		_Contrast = value;
	}
}
