using UnityEngine;
using System.Collections;

public class PlayerControl : MonoBehaviour
{
	[HideInInspector]
	public GameProgress gameStats;
	[HideInInspector]
	public bool facingRight = true;			// For determining which way the player is currently facing.
	[HideInInspector]
	public bool jump = false;				// Condition for whether the player should jump.
	public float moveForce = 365f;			// Amount of force added to move the player left and right.
	public float maxSpeed = 5f;				// The fastest the player can travel in the x axis.

	public AudioSource walkSoundSource;
	[HideInInspector]
	public bool walking = false;
	public float walkSoundDelay = 0.25f;
	public AudioClip landSound;
	public float landVolume = 0.5f;
	public AudioClip[] jumpSounds;			// Array of sounds for the player to play when jumping.
	public float jumpForce = 1000f;			// Amount of force added when the player jumps.
	public float jumpPressedForce = 50f;

	public GameObject bulletShot;
	public float bulletSpeed = 100f;		
	public AudioClip shootSound;
	public AudioClip emptyClipSound;

	public float shootDelay = 0.3f;
	
	private bool grounded = false;			// Whether or not the player is grounded.
    private float lastGroundedTime = 1f;

	private Transform groundCheckBack;		// A position marking where to check if the player is grounded.
	private Transform groundCheckFront;		// A position marking where to check if the player is grounded.
	private Animator anim;					// Reference to the player's animator component.
	private Player player;
	private bool jumpPressed = false;
	private float lastWalkTime;
	private float lastShootTime;

	void Awake()
	{
		// Setting up references.
		groundCheckBack = transform.Find("groundCheckBack");
		groundCheckFront = transform.Find("groundCheckFront");
		anim = GetComponent<Animator>();
		player = GetComponent<Player>();
		gameStats = GameProgress.Instance;
	}

	void Start()
	{
		StartCoroutine(PlayWalkSound());
	}
	
	void Update()
	{
		if (player.isDying || GUIManager.guiShown)
			return;
		UpdateGrounded();
		if (grounded)
		{
			lastGroundedTime = 0f;
		}
		else
		{
            lastGroundedTime += Time.deltaTime;
		}
		anim.SetBool("Jump", !grounded);
		jumpPressed = Input.GetButton("Jump");
		if (lastShootTime > 0)
			lastShootTime -= Time.deltaTime;
		// If the jump button is pressed and the player is grounded then the player should jump.
        if (Input.GetButtonDown("Jump"))
        {
            if (grounded || lastGroundedTime < 0.1f)
            {
                jump = true;
            }
        }

		if (Input.GetButtonDown("Fire1"))
			Shoot();
	}

	public bool UpdateGrounded()
	{
		grounded  = Physics2D.Linecast(transform.position, groundCheckBack.position, 1 << LayerMask.NameToLayer("Ground"));
		grounded |= Physics2D.Linecast(transform.position, groundCheckFront.position, 1 << LayerMask.NameToLayer("Ground"));
		return grounded;
	}

	public bool CheckGroundedOn(Collider2D ground)
	{
		RaycastHit2D backRaycast = Physics2D.Linecast(transform.position, groundCheckBack.position, 1 << LayerMask.NameToLayer("Ground"));
		if (backRaycast.collider != null && backRaycast.collider.Equals(ground))
			return true;
		RaycastHit2D frontRaycast = Physics2D.Linecast(transform.position, groundCheckFront.position, 1 << LayerMask.NameToLayer("Ground"));
		return frontRaycast.collider != null && frontRaycast.collider.Equals(ground);
	}

	void FixedUpdate ()
	{
		if (player.isDying || GUIManager.guiShown)
			return;

		// Cache the horizontal input.
		float h = Input.GetAxis("Horizontal");

		// The Moving animator parameter is set when there is horizontal input.
		anim.SetBool("Moving", Mathf.Abs(h) >= 0.01f);
		// If the player is moving or there is horizontal input...
		if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) > 0f || Mathf.Abs(h) >= 0.01f)
		{
			// ... add a force to the player unless it already moves at maxSpeed in the input direction.
			if (h * GetComponent<Rigidbody2D>().velocity.x < maxSpeed)
				GetComponent<Rigidbody2D>().AddForce(Vector2.right * h * moveForce);
		}

		// If the player's horizontal velocity is greater than the maxSpeed...
		if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) > maxSpeed)
			// ... set the player's velocity to the maxSpeed in the x axis.
			GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Sign(GetComponent<Rigidbody2D>().velocity.x) * maxSpeed, GetComponent<Rigidbody2D>().velocity.y);
		
		// If the input is moving the player right and the player is facing left...
		if (h > 0 && !facingRight)
			// ... flip the player.
			Flip();
		// Otherwise if the input is moving the player left and the player is facing right...
		else if (h < 0 && facingRight)
			// ... flip the player.
			Flip();

		// If the player should jump...
		if (jump)
		{
			anim.SetBool("Jump", true);
			int index = Random.Range(0, jumpSounds.Length);
			GetComponent<AudioSource>().PlayOneShot(jumpSounds[index]);
			// Add a vertical force to the player.
			GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, jumpForce), ForceMode2D.Impulse);
	
			jump = false;
		}

		if (!grounded && jumpPressed)
		{
			GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, jumpPressedForce));
		}
	}

	
	void Flip ()
	{
		// Switch the way the player is labelled as facing.
		facingRight = !facingRight;

		// Mirror the sprite horizontally when facing left.
		GetComponent<SpriteRenderer>().flipX = !facingRight;
	}

	public void Land()
	{
		GetComponent<AudioSource>().PlayOneShot(landSound, landVolume);
	}

	protected void Shoot()
	{
		if (lastShootTime <= 0)
		{
			anim.SetTrigger("Shoot");
			lastShootTime = shootDelay;

			if (gameStats.Bullets > 0)
			{
				gameStats.Bullets--;

				GameObject bullet = Instantiate<GameObject>(bulletShot);
				bullet.transform.position = transform.position + (facingRight ? new Vector3(14, -1.5f, 0) : new Vector3(-14, -1.5f, 0));
				bullet.GetComponent<Rigidbody2D>().AddForce(Vector2.right * bulletSpeed * (facingRight ? 1 : -1), ForceMode2D.Impulse);
				bullet.GetComponent<Bullet>().player = player;
				if (!facingRight)
					bullet.transform.localScale = new Vector3(bullet.transform.localScale.x * -1, 1, 1);

				GetComponent<AudioSource>().PlayOneShot(shootSound);
			}
			else
				GetComponent<AudioSource>().PlayOneShot(emptyClipSound);
		}
	}

    private IEnumerator PlayWalkSound()
    {
		while (true)
		{
			lastWalkTime += Time.deltaTime;
			if (walking && lastWalkTime >= walkSoundDelay)
			{
				int pitch = Random.Range(-1, 5);
				if (pitch == -1)
					walkSoundSource.pitch = 0.5f;
				else if (pitch == 0)
					walkSoundSource.pitch = 1.5f;
				else
					walkSoundSource.pitch = 1f;
				walkSoundSource.Play();
				lastWalkTime = 0f;
			}
			if (!walking && walkSoundSource.isPlaying)
			{
				walkSoundSource.Stop();
			}
			yield return null;
		}
    }
}
