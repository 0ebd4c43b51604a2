/*
 * Enables its collider every frame and destroys itself after timeTilExplosion seconds, so it
 * touches things only briefly.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
	[SerializeField]
	float timeTilExplosion;
	void Update ()
	{
		GetComponent<Collider2D>().enabled = true;
		timeTilExplosion -= Time.deltaTime;
		if (timeTilExplosion <= 0)
		{
			Destroy(this.gameObject);
		}
	}
}
