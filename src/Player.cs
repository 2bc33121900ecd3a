/*
 * Reads input each frame to drive the player's rigidbody: capped horizontal impulses, ground
 * friction, vertical thrust, a timed dash and jump, and respawn at the last checkpoint after
 * falling below dieLevel. Enemy contacts either kill the enemy from above or knock the player
 * back, with coroutines setting the dash, jump and hit flags again after their delays.
 */
using UnityEngine;
using System.Collections;

public class Player : Entity
{
  public Transform spawn;
  Rigidbody2D rb;
  BoxCollider2D boxCollider;

  public float friction = 0.98f;
  public float speed = 15;
  public float jumpSpeed = 7.5f;
  public float dashForce = 8f;
  public float topSpeed = 5f;
  public float verticalForce = 200f;
  public float jumpDelay = 0.05f;
  public float hitDelay = 0.1f;
  public float dashDelay = 3f;
  public float dieLevel = -20f;

  bool canJump = true;
  bool canBeHit = true;
  bool canDash = true;

  void Awake()
  {
    rb = GetComponent<Rigidbody2D>();
    boxCollider = GetComponentInChildren<BoxCollider2D>();
  }

  void Update()
  {
    float horizontalInput = Input.GetAxisRaw("Horizontal");
    float verticalInput = Input.GetAxisRaw("Vertical");
    float dashInput = Input.GetAxisRaw("Dash");
    bool jumpInput = Input.GetButton("Jump");

    // Adds force only below topSpeed or when the input opposes the current motion, letting the
    // player turn around at full speed.
    if (Mathf.Abs(rb.velocity.x) < topSpeed || Mathf.Sign(horizontalInput) != Mathf.Sign(rb.velocity.x))
    {
      float force = horizontalInput * speed;
      rb.AddForce(Vector2.right * force * Time.deltaTime, ForceMode2D.Impulse);
    }

    // Apply friction if no input
    if (grounded && horizontalInput == 0)
    {
      Vector3 velocity = rb.velocity;
      // Scales x velocity by friction each frame and snaps anything at or below 0.1 to zero, e.g.
      // 5 drops to 4.9, then 4.802.
      velocity.x = Mathf.Abs(velocity.x) > 0.1f ? velocity.x * friction : 0f;
      rb.velocity = velocity;
    }

    // Vertical
    if (verticalInput != 0)
    {
      rb.AddForce(Vector2.up * verticalForce * verticalInput * Time.deltaTime);
    }

    // Dash
    if (dashInput != 0 && canDash)
    {
      StartCoroutine(Dash(dashInput));
    }

    if (grounded && jumpInput)
    {
      // canJump stops a held button from adding more impulses during jumpDelay, while grounded may
      // still be true until the next physics check.
      if (rb.velocity.y >= -Mathf.Epsilon && canJump)
      {
        StartCoroutine(Jump());
      }
    }

    if (transform.position.y < dieLevel)
    {
      Respawn();
    }

    if (Input.GetKeyDown(KeyCode.G))
    {
      rb.AddForce(transform.up * jumpSpeed, ForceMode2D.Impulse);
    }
  }

  void OnCollisionStay2D(Collision2D collision)
  {
    if (collision.collider.tag == "Enemy")
    {
      Enemy enemy = collision.collider.GetComponentInParent<Enemy>();

      Vector2 normal = collision.contacts[0].normal;
      // A contact normal with y above 0.1 counts as a stomp and kills the enemy; any other contact
      // knocks the player along the sign of the normal's x, at most once per hitDelay.
      if (normal.y > 0.1f)
      {
        enemy.Kill();
      }
      else
      {
        if (canBeHit)
        {
          Vector2 force = new Vector2(Mathf.Sign(normal.x) * enemy.hitForce, 0f);
          StartCoroutine(OnHit(force));
        }
      } 
    }
  }

  IEnumerator OnHit(Vector2 force)
  {
    rb.AddForce(force, ForceMode2D.Impulse);
    canBeHit = false;
    yield return new WaitForSeconds(hitDelay);
    canBeHit = true;
  }

  void Respawn()
  {
    transform.position = CheckPointManager.singleton.GetLastCheckpointPos(spawn);
    rb.velocity = Vector3.zero;
  }

  IEnumerator Jump()
  {
    canJump = false;

    rb.AddForce(transform.up * jumpSpeed, ForceMode2D.Impulse);

    yield return new WaitForSeconds(jumpDelay);
    canJump = true;
  }

  IEnumerator Dash(float dashInput)
  {
    canDash = false;

    rb.AddForce(new Vector2(dashInput * dashForce, 0), ForceMode2D.Impulse);

    yield return new WaitForSeconds(dashDelay);
    canDash = true;
  }
}
