/*
 * Owns one reusable bubble object that the player charges and fires. BubbleStart builds it once,
 * hidden and without collisions. RenderBubble shows and sizes it in front of the barrel while
 * charging. LaunchBubble gives it speed and turns on its collider, and ResetBubble hides it again.
 * Every other method uses components fetched in BubbleStart, so it must run first.
 */
using UnityEngine;

public class BubbleClass : MonoBehaviour
{
	private float size;
	private float speed;
	private Vector2 fireDir;
	public float maxSize = 1f;
	public float maxSpeed = 2f;
	private Sprite circle;
	private SpriteRenderer bubRend;
	private Transform bubTrans;
	private AudioSource bubAud;
	private GameObject bubble;
	private Rigidbody2D bubRb;
	private CircleCollider2D col;
	private int t;
	private Color bCol = new Color(1f,1f,1f,0.4f);
	private Color pCol = new Color(1f,1f,1f,0.6f);
	bool colorChange = true;
	public void BubbleStart(Sprite circleIn) // creates the bubble
	{
		// setup different components for the bubble
		bubble = new GameObject("bubble", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(AudioSource));
		bubble.transform.tag = "bubble";
		// getting the different components
		bubRend = bubble.GetComponent<SpriteRenderer>();
		bubTrans = bubble.GetComponent<Transform>();
		bubAud = bubble.GetComponent<AudioSource>();
		bubAud.clip = Resources.Load("Sounds/BubbleAmb") as AudioClip;
		bubAud.loop = true;
		bubAud.volume = 0.2f;
		bubRend.enabled = false;
		col = bubble.GetComponent<CircleCollider2D>();
		col.enabled = false;
		// As a trigger, the bubble is passed through and raises enter/exit callbacks instead of
		// pushing objects.
		col.isTrigger = true;
		// creates a circle and its rigidbody
		col.radius = 2f;
		circle = circleIn;
		bubRend.sprite = circle;
		bubRend.sortingOrder = 5;
		bubRend.color = bCol;
		bubRb = bubble.AddComponent<Rigidbody2D>();
		// the bubbles have a constant velocity
		bubRb.gravityScale = 0;
	}

	public void ColorFlow()
	{
		// PingPong(Time.time, 1) swings alpha from 0.4 to 0.6 and back every two seconds.
		bubRend.color = Color.Lerp(bCol,pCol,Mathf.PingPong(Time.time, 1));
	}

	public void RenderBubble(float sizeIn, Vector2 player, Vector2 barrel, Vector2 direction)
	{
		// The collider stays off while the bubble follows the barrel, so a bubble still being
		// charged affects nothing.
		col.enabled = false;
		fireDir = direction;
		size = sizeIn * maxSize;
		bubTrans.localScale = new Vector2(size, size);
		bubTrans.position = player + barrel + direction * 2f * size;
		bubRend.enabled = true;
	}

	public void LaunchBubble(float sizeIn)
	{
		bubAud.Play();
		size = sizeIn * maxSize;
		// Speed is inverse to size: with maxSize 1 and maxSpeed 2, sizeIn 0.5 gives speed 4, and
		// sizeIn 1 gives 2.
		speed = (maxSize / size) * maxSpeed;
		bubRb.velocity = fireDir * speed;
		col.enabled = true;
	}

	public void ResetBubble()
	{
		bubAud.Stop();
		bubRend.enabled = false;
	}
	public void StopAudio()
	{
		bubAud.Stop();
	}

}
