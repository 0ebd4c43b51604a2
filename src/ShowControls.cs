using UnityEngine;

public class ShowControls : MonoBehaviour
{
	[SerializeField]
	Transform canvus;
	[SerializeField]
	float timeLeft;
	// Use this for initialization
	void Start ()
	{
		// Undoes a zero time scale left by a pause before the scene loaded.
		Time.timeScale = 1f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0)
		{
			canvus.gameObject.SetActive(false);
			Time.timeScale = 1f;
			// Refilling to 1 repeats the hide every second.
			timeLeft = 1f;
		}
	}
}
