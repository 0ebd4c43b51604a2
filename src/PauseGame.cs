using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseGame : MonoBehaviour {

	public Transform canvas;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Pause();
		}
		if (Input.GetKeyDown("return"))
		{
			// Return loads the first scene in build order, even while paused, with time running again.
			Time.timeScale = 1;
			SceneManager.LoadScene(0);
		}
	}

	public void Pause()
	{
		// This toggles: showing the menu freezes time, and hiding it restores normal speed.
		if (canvas.gameObject.activeInHierarchy == false)
		{
			canvas.gameObject.SetActive(true);
			Time.timeScale = 0;
		}
		else
		{
			canvas.gameObject.SetActive(false);
			Time.timeScale = 1;
		}
	}
}
