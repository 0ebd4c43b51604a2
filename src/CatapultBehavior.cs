/*
 * An enemy that fires bombs on a fixed timer and is removed, with its parent, once it touches the
 * Explosion layer. Each shot plays audio, launches a bomb along its facing and shakes the camera
 * when the camera is within 8 units.
 */
using UnityEngine;

public class CatapultBehavior : MonoBehaviour
{

	bool isDisabled { get; set; }

	[SerializeField]
	float timePershot;

	float tempTime;
	Vector3 shotPos = Vector3.zero;

	GameObject bomb;
	GameObject instancebomb;
	BoxCollider2D coll;

	public float force;
	// Use this for initialization
	void Start ()
	{
		coll = GetComponent<BoxCollider2D>();
		// timePershot is counted down in place, and tempTime keeps the starting interval to
		// restore after each shot.
		tempTime = timePershot;
		isDisabled = false;
		bomb = Resources.Load("Prefabs/Bomb") as GameObject;
	}
	public void fire()
	{
		timePershot -= Time.deltaTime;
		if (timePershot <= 0)
		{
			createBomb();
			timePershot = tempTime;
		}
	}
	void Update ()
	{
		fire();
		checkExplosion();
	}
	public void createBomb()
	{
		GetComponent<AudioSource>().Play();
		instancebomb = Instantiate(bomb, transform.position + shotPos + new Vector3(0,0.3f,0), new Quaternion());
		// Multiplying by localScale.x makes a mirrored catapult (negative x scale) fire the other
		// way.
		instancebomb.GetComponent<Rigidbody2D>().velocity = transform.right * transform.localScale.x * force;
		Vector2 dist = new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.y) - new Vector2(transform.position.x, transform.position.y);
		if (dist.magnitude <= 8f)
		{
			StartCoroutine(Camera.main.GetComponent<CameraEffects>().Shake(0.5f,0.5f));
		}
	}
	public void checkExplosion()
	{
		if (coll.IsTouchingLayers(LayerMask.GetMask("Explosion")))
		{
			GameManager.Instance.EnemiesLeft -= 1;
			Destroy(transform.parent.gameObject);
			Destroy(this.gameObject);
		}
	}
}
