/*
 * Menu button handlers that load a named scene or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonBehavior : MonoBehaviour
{
	public void newGame(string startLevel)
	{
		SceneManager.LoadScene(startLevel);
	}

	public void quitGame()
	{
		Application.Quit();
	}
}
