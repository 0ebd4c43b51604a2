/*
 * Moves a walker back and forth along the ground, turning around at ledges and walls. After an
 * initial half second, each check mirrors the sprite and reverses speed when a foot leaves Ground
 * or a short ray ahead hits the chosen layers. If both feet are off Ground after a turn it becomes
 * disabled; while disabled it must be grounded for one second to recover. Only while disabled can
 * spikes or explosions kill it, playing a sound and destroying it after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurtleBehavior : MonoBehaviour
{
    [SerializeField]
    Rigidbody2D rb;
    [SerializeField]
    BoxCollider2D bottom;
    [SerializeField]
    BoxCollider2D bottom2;
    [SerializeField]
    BoxCollider2D front;
    [SerializeField]
    float moveSpeed;
    /// <summary>
    /// Holds the signed walking speed so moveSpeed can be restored each frame after being zeroed.
    /// </summary>
    float permSpeed;

    
    SpriteRenderer rend;
    Transform trans;
    Animator anim;

    public LayerMask layers;

    float timer = .5f;
    

    float timeToRecover = 1f;
    bool dying = false;

    // Use this for initialization
    void Start()
    {
        permSpeed = moveSpeed;
        
        isDisabled = false;
        rend = GetComponent<SpriteRenderer>();
        trans = GetComponent<Transform>();
        anim = GetComponent<Animator>();
    }

    public bool isDisabled { get; set; }


    // Update is called once per frame
    void Update()
    {
        if (!isDisabled)
        {
            move();
            // Resetting here gives each disabled spell a full second of recovery.
            timeToRecover = 1.0f;
        }
        else
        {
            if(checkGround())
            {
                // The countdown only runs while grounded; airborne time neither counts nor resets
                // it.
                timeToRecover -= Time.deltaTime;
                if(timeToRecover < 0)
                {
                    isDisabled = false;
                }
            }
        }
    }

    

    public void move()
    {

        moveSpeed = permSpeed;
       

        transform.Translate(new Vector2((moveSpeed) * Time.deltaTime, 0));

        
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                // Origin sits 0.43 units ahead on the facing side and the ray points the same way,
                // e.g. scale.x -1 probes left.
                RaycastHit2D hit = Physics2D.Raycast(transform.position + new Vector3(0.43f * transform.localScale.x, 0, 0), Vector2.right * transform.localScale.x, 0.1f, layers);
                Debug.DrawLine(transform.position, hit.point);
                if (!bottom.IsTouchingLayers(LayerMask.GetMask("Ground")) || !bottom2.IsTouchingLayers(LayerMask.GetMask("Ground")) || hit)
                {
                    // Negating both speeds together keeps the new direction when move restores
                    // moveSpeed next frame.
                    trans.localScale = new Vector3(trans.localScale.x * -1, trans.localScale.y, trans.localScale.z);


                    moveSpeed *= -1;
                    permSpeed *= -1;

                    // The timer is reset only after a turn, so until one happens the check keeps
                    // running every frame.
                    timer = 0.5f;
                    if (!checkGround())
                    {
                        isDisabled = true;
                        moveSpeed = 0f;
                    }
                }
        }
    }

    /// <summary>
    /// Grounded means either bottom collider touches Ground; the animator's Disabled flag is set to
    /// the opposite.
    /// </summary>
    bool checkGround()
    {
        //Animation
        if (!bottom.IsTouchingLayers(LayerMask.GetMask("Ground")) && !bottom2.IsTouchingLayers(LayerMask.GetMask("Ground")))
        {
            anim.SetBool("Disabled", true);
            return false;
        }
        else
        {
            anim.SetBool("Disabled", false);
            return true;

        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.transform.tag == "Spikes" || collider.transform.tag == "Explosion")
        {
            if (isDisabled)
            {
                GetComponent<AudioSource>().clip = Resources.Load("Sounds/TurtleDeath") as AudioClip;
                GetComponent<AudioSource>().loop = false;
                GetComponent<AudioSource>().volume = 0.3f;
                GetComponent<AudioSource>().Play();
                    // The dying flag keeps later hits from starting a second destroy coroutine.
                    if (!dying)
                    {
                        StartCoroutine(DeathSound());
                    }
            }

        }
    }

    IEnumerator DeathSound()
    {
        dying = true;
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
        GameManager.Instance.EnemiesLeft--;
    }
}
