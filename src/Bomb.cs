/*
 * Counts down a fuse every frame. When it runs out, it spawns the explosion prefab loaded from
 * Resources at the bomb's position and destroys the bomb.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{

	[SerializeField]
	Rigidbody2D rb;
	[SerializeField]
	float timeToExplode;

	public bool isDisabled { get; set; }

	GameObject explosion;
	GameObject instanceExplosion;

	void Start ()
	{
		explosion = Resources.Load("Prefabs/Death") as GameObject;
	}
	
	void Update ()
	{
		timeToExplode -= Time.deltaTime;
		if (timeToExplode <= 0)
		{
			explode();
		}
	}

	public void explode()
	{
		instanceExplosion = Instantiate(explosion, transform.position, new Quaternion());
		Destroy(this.gameObject);
	}
}
