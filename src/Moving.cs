/*
 * Drives a platform back and forth between two parent-relative points, moving in whole world units
 * each fixed step once its LevelScreen reports entry, and resetting on exit if respawn is set.
 * With movePlayer set, it parents a player grounded on it so the player rides along, and an
 * optional rail sprite cycles by the distance moved.
 */
using UnityEngine;

public class Moving : MonoBehaviour
{
    public LevelScreen myLevel;
    public Vector3 beginPos;
    public Vector3 endPos;
    public bool startTowardsEnd;
    public float pathTime;
    public float startTime;
    public bool movePlayer;
    public bool respawn = true;
    public SpriteRenderer railRenderer;
    public Sprite[] railSprites;

    protected bool moveTowardsEnd;
    public bool isMoving;
    protected float currentTime;
    protected bool playerAttached;
    protected Player player;
    protected int railFrame;
    protected bool railFollowX;
    protected Vector2 previousPos;

    void Start ()
    {
        // Converts the parent-relative offsets to world positions before Respawn uses them.
        beginPos += transform.parent.position;
        endPos += transform.parent.position;
        // Forced, so the platform is placed at its starting point whatever respawn says, and
        // isMoving is left unchanged.
        Respawn(true);
        myLevel.RegisterMovingObject(this);
        if (railRenderer != null)
        {
            railFollowX = railRenderer.size.x > railRenderer.size.y;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        OnCollisionStay2D(collision);
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (movePlayer && !playerAttached && collision.gameObject.CompareTag("Player"))
        {
            if (collision.gameObject.GetComponent<PlayerControl>().CheckGroundedOn(GetComponent<Collider2D>()))
            {
                // Keeps the player's world position while making it a child, so it then moves with
                // the platform.
                collision.transform.SetParent(transform, true);
                playerAttached = true;
                player = collision.gameObject.GetComponent<Player>();
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (movePlayer && playerAttached && collision.gameObject.CompareTag("Player"))
        {
            collision.transform.SetParent(null, true);
            playerAttached = false;
        }
    }

    private void Update()
    {
        // A dying player is detached so it no longer follows the platform.
        if (playerAttached && player.isDying)
        {
            player.transform.SetParent(null, true);
            playerAttached = false;
        }
    }

    private void FixedUpdate()
    {
        if (isMoving)
        {
            // Ping-pongs along the path: time runs backwards while heading to beginPos, and at
            // either end the direction flips and time is clamped to 0..pathTime.
            currentTime += Time.deltaTime * (moveTowardsEnd ? 1 : -1);

            if (currentTime <= 0 || currentTime >= pathTime)
            {
                moveTowardsEnd = !moveTowardsEnd;
                currentTime = Mathf.Clamp(currentTime, 0, pathTime);
            }

            previousPos = Integerize(transform.position);
            transform.Translate(Integerize(beginPos + (endPos - beginPos) * (currentTime / pathTime)) - transform.position);

            if (railRenderer != null)
            {
                if (railFollowX)
                {
                    // Shifts the frame by the whole units moved along the rail's long axis; adding
                    // Length * 10 keeps the left operand non-negative before %, e.g. 4 sprites,
                    // frame 1, moved +2 gives (1 - 2 + 40) % 4 = 3.
                    railFrame = ((railFrame - (int)((Vector2)Integerize(transform.position) - previousPos).x) + railSprites.Length * 10)
                                % railSprites.Length;
                }
                else
                {
                    railFrame = ((railFrame - (int)((Vector2)Integerize(transform.position) - previousPos).y) + railSprites.Length * 10)
                                % railSprites.Length;
                }

                railRenderer.sprite = railSprites[railFrame];
            }
        }
    }

    /// <summary>
    /// A normal call stops the platform and resets its direction, time and position only when
    /// respawn is true.
    /// </summary>
    protected void Respawn(bool forceRespawn = false)
    {
        if (respawn || forceRespawn)
        {
            if (!forceRespawn)
            {
                isMoving = false;
            }

            moveTowardsEnd = startTowardsEnd;
            currentTime = startTime;
            GetComponent<Rigidbody2D>().MovePosition(Integerize(beginPos + (endPos - beginPos) * (currentTime / pathTime)));
        }
    }

    /// <summary>
    /// Floors x and y but keeps z, e.g. (12.7, -3.2) becomes (12, -4).
    /// </summary>
    protected Vector3 Integerize(Vector3 pos)
    {
        pos.x = Mathf.Floor(pos.x);
        pos.y = Mathf.Floor(pos.y);
        return pos;
    }

    public void OnLevelScreenEnter()
    {
        isMoving = true;
    }

    public void OnLevelScreenExit()
    {
        Respawn();
    }

    private void OnValidate()
    {
        FindParentLevel();
    }

    private void Reset()
    {
        FindParentLevel();
    }

    protected void FindParentLevel()
    {
        myLevel = gameObject.GetComponentInParent<LevelScreen>();
    }
}
