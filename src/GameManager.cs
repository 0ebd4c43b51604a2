/*
 * A scene singleton that shows remaining and total enemies. It loads nextScene once enemiesLeft
 * reaches zero, or reloadScene after gameOver is set. It then destroys itself, because Instance
 * marks it DontDestroyOnLoad and it would otherwise carry into the next scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : Singleton<GameManager> {
	[SerializeField]
	string nextScene;
	[SerializeField]
	string reloadScene;
	[SerializeField]
	int enemiesLeft;
	[SerializeField]
	Text ui;
	public bool gameOver { get; set; }
	public bool nextLevel { get; set; }
	public int EnemiesLeft { get { return enemiesLeft; } set { enemiesLeft = value; } }
	[SerializeField]
	int totalEnemies;
	Transition transition;

	void Start () {

	}

	void Update () {
		ui.text = enemiesLeft.ToString() + "/" + totalEnemies.ToString();
		// A death on the last enemy's frame still counts as a win.
		if (enemiesLeft <= 0)
		{
			SceneManager.LoadScene(nextScene);
			Destroy(this.gameObject);
		}
		else if (gameOver)
		{
			SceneManager.LoadScene(reloadScene);
			Destroy(this.gameObject);
		}
	}
}
