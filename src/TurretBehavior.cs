/*
 * Drives a stationary turret that turns to face the tagged player every frame and cycles through
 * aiming, firing and cooling. While aiming, a ray along the barrel must stay on the player for
 * about aimTime seconds, tinting the circle from yellow to red, before it fires. Firing lasts
 * framesToFire frames and feeds a falling value into the camera effect, then a cool-down hides the
 * aim line. Whenever the base stops touching Ground, the turret is marked dead, its base is freed
 * to fall, and a delayed coroutine spawns a death prefab, destroys both objects and decrements the
 * enemy count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretBehavior : MonoBehaviour
{
    public float range = Mathf.Infinity;
    public float barrelLength;
    public LayerMask shootMask;
    public bool alive = true;
    public float aimTime = 3f;
    public float coolDown = 2f;
    public int framesToFire = 30;

    public GameObject circle;
    public GameObject tBase;
    public Material aimLine;
    public Material laserLine;

    LineRenderer line;
    GameObject player;
    SpriteRenderer circleRend;
    CircleCollider2D baseCol;
    Rigidbody2D baseRB;
    Vector2 line2player;
    Vector2 barrelPoint;
    int framesOnTarget;
    int fired;
    int cooled;
    bool cooling;
    bool firing;
    CameraEffects cam;

    // Use this for initialization
    void Start()
    {
        line = GetComponent<LineRenderer>();
        line.positionCount = 2;
        line.material = aimLine;
        player = GameObject.FindGameObjectWithTag("Player");
        // Barrel offset is captured once at start and later passed through TransformPoint to place
        // the line's start.
        barrelPoint = transform.right * barrelLength;

        circleRend = circle.GetComponent<SpriteRenderer>();
        baseCol = tBase.GetComponent<CircleCollider2D>();
        baseRB = tBase.GetComponent<Rigidbody2D>();
        cam = Camera.main.GetComponent<CameraEffects>();
    }

    // Update is called once per frame
    void Update()
    {
        if (alive)
        {
            if (player != null)
            {
                line.widthMultiplier = 1;
                line2player = transform.position - player.transform.position;
                // The angle of the player-to-turret vector minus 180 makes transform.right point
                // at the player, e.g. player directly right gives (-5,0), 180°, rotation 0.
                float angle = Mathf.Atan2(line2player.y, line2player.x) * (180 / Mathf.PI);
                transform.rotation = Quaternion.Euler(0f, 0f, angle - 180);
            }
            if (firing)
            {
                circleRend.color = Color.red;

                // Camera intensity falls linearly over the burst, e.g. with framesToFire 30 it is
                // 2 at fired 0, 1 at 15 and 0 at 30.
                cam.intensity = (framesToFire - fired) / (framesToFire / 2f);
                print(fired + " " + framesToFire + " " + ((framesToFire - fired) / (framesToFire / 2f)));

                if (fired > framesToFire)
                {
                    firing = false;
                    cooling = true;
                    cooled = 0;
                }
                fired++;
            }
            else if (cooling)
            {
                line.enabled = false;
                circleRend.color = Color.Lerp(Color.gray, Color.yellow, cooled / (coolDown / Time.fixedDeltaTime));
                // Converts coolDown seconds to a frame count at the current frame rate, e.g. 2 s
                // at 0.016 s per frame is 125 frames.
                if (cooled > coolDown / Time.deltaTime)
                {
                    cooling = false;
                    line.enabled = true;
                }
                cooled++;
            }
            else
            {
                Aim();
            }
            // Ground contact is tested every frame while alive, whatever the aim state.
            if (!baseCol.IsTouchingLayers(LayerMask.GetMask("Ground")))
            {
                print("died");
                alive = false;
                circleRend.color = Color.gray;
                // A solid, unconstrained base can now tumble and land under physics.
                baseCol.isTrigger = false;
                baseRB.constraints = RigidbodyConstraints2D.None;
                // Dividing by its own magnitude sets gravity to 1 or -1 with the same sign, e.g. 3
                // becomes 1.
                baseRB.gravityScale /= Mathf.Abs(baseRB.gravityScale);
                line.enabled = false;
            }
        }
        else
        {
            StartCoroutine(DeathSequence());
        }
    }

    //Aims at player
    void Aim()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.right, range, shootMask);
        print(hit.point);
        line.SetPosition(0, transform.TransformPoint(barrelPoint));
        line.SetPosition(1, hit.point);
        line.startWidth = 0.05f;
        line.endWidth = 0.05f;
        line.material = aimLine;

        // A ray that hits nothing has a null collider and is off target.
        if (hit.collider != null && hit.collider.tag == "Player")
        {
            // Colour fraction reaches 1 after aimTime/fixedDeltaTime frames, e.g. 3 / 0.02 = 150
            // frames; Lerp clamps beyond that.
            circleRend.color = Color.Lerp(Color.yellow, Color.red, framesOnTarget / (aimTime / Time.fixedDeltaTime));
            framesOnTarget++;
        }
        else
        {
            framesOnTarget = 0;

        }
        // Threshold is aimTime in frames at the current frame rate, e.g. 3 s at 60 fps is 180
        // frames.
        if (framesOnTarget >= aimTime / Time.deltaTime)
        {
            Fire();
            framesOnTarget = 0;
        }
    }

    //Fires laser
    void Fire()
    {

        GetComponent<AudioSource>().Play();

        StartCoroutine(cam.Shake(1f, 0.5f));

        RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.right, range, shootMask);
        line.material = laserLine;
        line.startWidth = 0.15f;
        line.endWidth = 0.15f;

        // Setting firing makes Update run the burst branch from the next frame instead of aiming.
        firing = true;
        fired = 0;

        if (hit.collider.tag == "Player")
        {

            hit.collider.gameObject.GetComponent<PlayerControl>().die();
        }
    }

    //Death Sequence
    IEnumerator DeathSequence()
    {
        // The wait lets the freed base fall before the effect spawns and both objects are removed.
        yield return new WaitForSeconds(3);
        
        Instantiate(Resources.Load("Prefabs/Death") as GameObject, transform.position, new Quaternion(0, 0, 0, 0));
        Destroy(baseCol.gameObject);
        Destroy(gameObject);
        GameManager.Instance.EnemiesLeft--;
    }
}
