/*
 * Reverses gravity on its object while it is inside a bubble trigger and restores it on exit. The
 * sign checks mean repeated enters or exits never flip twice.
 */
using UnityEngine;

public class BubbleReactor : MonoBehaviour {

	Collider2D coll;
	Rigidbody2D rb;
	// Use this for initialization
	void Start ()
	{
		coll = GetComponent<Collider2D>();
		rb = GetComponent<Rigidbody2D>();
	}
	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.transform.tag == "bubble" && rb.gravityScale > 0) 
		{
			rb.gravityScale *= -1;
		}
	}

	void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.transform.tag == "bubble" && rb.gravityScale < 0) 
		{
			rb.gravityScale *= -1;
		}
	}
}
