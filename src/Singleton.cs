/*
 * Lazily finds the scene's T on first access and destroys another found copy if one differs. It
 * then marks the kept instance to survive scene loads.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance {
		get {
			if(instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			else if(instance != FindObjectOfType<T>())
			{
				Destroy(FindObjectOfType<T>());
			}
			DontDestroyOnLoad(instance);
			return instance;
		}
	}
}
