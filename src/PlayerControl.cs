/*
 * Drives the player each frame: it handles movement and facing, picks the aim direction with a
 * matching barrel offset, and reads Fire1. When nothing is held, a tap shorter than holdTime tries
 * a grab, while a longer hold grows the bubble and launches it on release. A held item is pinned
 * to the barrel with its colliders off; release restores them and throws it if Fire1 was held long
 * enough. Touching enemies or explosions ends the game through GameManager.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
	public Rigidbody2D rb;
	public CapsuleCollider2D feetCollider;
	public Transform trans;
	public GameObject sprite;
	public Animator top;
	public Animator legs;
	public float moveSpeed;
	public Sprite bubbleCircle;
	public Vector2 barrel;
	public Vector2 barrelUp;
	public Vector2 barrelDown;
	public float holdTime = 0.15f;
	BubbleClass bubbler = new BubbleClass();
	Vector2 aimDir = Vector2.right;
	Vector2 face = Vector2.right;
	public bool hasItem;
	public AudioClip grab;
	public AudioClip charge;
	public AudioClip fire;
	public AudioClip hold;
	float heldTime;
	float downTime;
	Vector2 useBarrel;
	GameObject nearest;
	AudioSource aud;

	void Start()
	{
		rb = GetComponent<Rigidbody2D>();
		trans = GetComponent<Transform>();
		bubbler.BubbleStart(bubbleCircle);
		feetCollider = GetComponent<CapsuleCollider2D>();
		aud = GetComponent<AudioSource>();
		useBarrel = barrel;
	}

	void Update()
	{
		bubbler.ColorFlow();

		if (Input.GetButton("Right"))
		{
			rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
			face = Vector2.right;
			legs.SetBool("Moving", true);
			// A positive x scale faces right and a negative one faces left, while Abs keeps the
			// size unchanged.
			sprite.transform.localScale = new Vector2(Mathf.Abs(sprite.transform.localScale.x), sprite.transform.localScale.y);
		}
		else if (Input.GetButton("Left"))
		{
			rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
			face = Vector2.left;
			legs.SetBool("Moving", true);
			sprite.transform.localScale = new Vector2(-1 * Mathf.Abs(sprite.transform.localScale.x), sprite.transform.localScale.y);
		}
		else
		{
			rb.velocity = new Vector2(0, rb.velocity.y);
			legs.SetBool("Moving", false);
		}
		if (Input.GetButton("Up"))
		{
			aimDir = Vector2.up;
			if (face == Vector2.left)
			{
				// Barrel offsets are authored facing right, so x is negated when facing left.
				useBarrel = new Vector2(-barrelUp.x, barrelUp.y);
			}
			else
			{
				useBarrel = barrelUp;
			}
			top.SetBool("Up", true);
			top.SetBool("Down", false);
		}
		else if (Input.GetButton("Down"))
		{
			aimDir = Vector2.down;
			if (face == Vector2.left)
			{
				useBarrel = new Vector2(-barrelDown.x, barrelDown.y);
			}
			else
			{
				useBarrel = barrelDown;
			}
			top.SetBool("Down", true);
			top.SetBool("Up", false);
		}
		else
		{
			useBarrel = new Vector2(barrel.x * face.x, barrel.y);
			aimDir = face;
			top.SetBool("Up", false);
			top.SetBool("Down", false);
		}

		if (!hasItem)
		{
			// Create ball with space bar
			if (Input.GetButtonDown("Fire1"))
			{
				downTime = Time.time;
				top.SetBool("Spin", true);
				bubbler.StopAudio();
				aud.clip = charge;
				aud.Play();
			}
			// Enlarge ball until shot
			if (Input.GetButton("Fire1"))
			{
				// Charge fraction is half the held seconds, capped at 1 after 2 s; for example, 1
				// s held gives 0.5.
				heldTime = Time.time - downTime;
				float am = heldTime / 2;
				if (heldTime > 2f) { am = 1; }
				bubbler.RenderBubble(am, transform.position, useBarrel, aimDir);
				// When the charge clip ends, downTime is reset, so the charge starts from zero and
				// the bubble shrinks back.
				if (aud.isPlaying == false)
				{
					downTime = Time.time;
					aud.clip = charge;
					aud.Play();
				}
			}
			// Shoot when space bar released
			if (Input.GetButtonUp("Fire1"))
			{
				top.SetBool("Spin", false);
				top.SetTrigger("Grab");
				heldTime = Time.time - downTime;
				print(heldTime);
				// A tap under holdTime (0.15 s by default) hides the bubble and tries a grab
				// instead of firing.
				if (heldTime < holdTime)
				{
					bubbler.ResetBubble();
					aud.clip = grab;
					aud.Play();
					Grab();
				}
				else
				{
					float am = heldTime / 2;
					if (heldTime > 2f) { am = 1; }
					bubbler.LaunchBubble(am);
					aud.clip = fire;
					aud.Play();
				}
			}

		}
		else
		{
			// A destroyed held object compares equal to null in Unity, which drops the hold.
			if (nearest == null)
			{
				hasItem = false;
			}
			else
			{
				nearest.transform.position = new Vector2(transform.position.x, transform.position.y) + useBarrel;
			}
			if (Input.GetButtonDown("Fire1"))
			{
				downTime = Time.time;
			}
			if (Input.GetButton("Fire1"))
			{
				heldTime = Time.time - downTime;
			}
			if (Input.GetButtonUp("Fire1"))
			{
				heldTime = Time.time - downTime;
				print(heldTime);
				SetAllCol(nearest, true);
				hasItem = false;
				// A short tap drops the item at the barrel. A longer hold throws it along aimDir
				// at 10 units/s per held second, capped at 50; for example, 0.5 s gives 5.
				if (heldTime >= holdTime)
				{
					nearest.GetComponent<Rigidbody2D>().velocity = aimDir * Mathf.Clamp((heldTime * 10f), 0f, 50f);
					print(nearest.GetComponent<Rigidbody2D>().velocity);
					aud.clip = fire;
					aud.Play();
				}
			}
		}
		checkGround();
		checkEnemies();
	}

	void Grab()
	{
		// Searches a circle of radius 0.8, centred half a unit past the barrel toward the facing
		// side, for the closest grabbable collider.
		Collider2D[] c = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y) + useBarrel + 0.5f * face, 0.8f);
		bool didIt = false;
		float smallestDist = 100;
		print(c.Length);
		foreach (Collider2D col in c)
		{
			float dist = Vector3.Distance(col.transform.position, transform.position);
			// Ground, spikes, explosions, the player and turrets are never picked up.
			if (dist < smallestDist && col.transform.tag != "Ground" && col.transform.tag != "Spikes" && col.transform.tag != "Explosion" && col.transform.tag != "Player" && col.transform.tag != "Turret")
			{
				if (col.transform.tag == "Turtle")
				{
					print("is turtle");
					if (col.gameObject.GetComponent<TurtleBehavior>().isDisabled == true)
					{
						print("is not disabled");
						smallestDist = dist;
						nearest = col.gameObject;
						didIt = true;
					}
				}
				else
				{
					print("is not turtle");
					smallestDist = dist;
					nearest = col.gameObject;
					didIt = true;
				}
			}
		}
		if (didIt)
		{
			print(nearest.name);
			// Colliders are off while the item is held, so it follows the barrel without
			// colliding.
			SetAllCol(nearest, false);
			nearest.transform.position = new Vector2(transform.position.x, transform.position.y) + useBarrel;
			hasItem = true;
		}
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.tag == "bubble")
		{
			// A bubble trigger turns the player upside down by making y scale negative, and
			// exiting restores it with Abs.
			trans.localScale = new Vector3(trans.localScale.x, Mathf.Abs(trans.localScale.y) * -1, trans.localScale.z);
		}
		if (collider.tag == "Enemy")
		{
			die();
		}
	}

	void OnTriggerExit2D(Collider2D collider)
	{
		if (collider.tag == "bubble")
		{
			trans.localScale = new Vector3(trans.localScale.x, Mathf.Abs(trans.localScale.y), trans.localScale.z);
		}
	}
	void checkGround()
	{
		if (feetCollider.IsTouchingLayers(LayerMask.GetMask("Ground")) == false)
		{
			legs.SetBool("Grounded", false);
		}
		else
		{
			legs.SetBool("Grounded", true);
		}
	}
	void checkEnemies()
	{
		if (feetCollider.IsTouchingLayers(LayerMask.GetMask("Enemy", "Explosion")))
		{
			die();
		}
	}

	public void die()
	{
		// Destroy is deferred to the end of the frame, so the following line still runs.
		Destroy(this.gameObject);
		GameManager.Instance.gameOver = true;
	}


	public void SetAllCol(GameObject go, bool active)
	{
		Collider2D[] cols = go.GetComponents<Collider2D>();
		foreach (Collider2D col in cols)
		{
			col.enabled = active;
		}
	}
}
