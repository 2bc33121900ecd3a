/*
 * Chases the target along x once it is within attackDistance: pushes toward it while ground lies
 * below the point ahead and nothing blocks the way, otherwise jumps if the path at jumpHeight is
 * clear.
 */
using UnityEngine;

public class Enemy : Entity
{
  public float hitForce = 4;
  public float attackDistance = 200f;
  public float jumpForce = 200f;
  public float jumpHeight = 2f;
  public float topSpeed = 6f;
  public float speed = 10f;
  public float checkAhead = 3f;
  public float safeDrop = 10f;
  public Transform target;
  
  Rigidbody2D rb;

  void Awake()
  {
    rb = GetComponent<Rigidbody2D>();
  }

  void Update()
  {
    // The direction
    if (Util.Distance(transform, target) < attackDistance)
    {
      float direction = target.position.x < transform.position.x ? -1f : 1f;
      // && binds tighter than ||, so an airborne enemy keeps steering even toward a drop or a
      // wall.
      if (SafeDrop(direction) && ClearAhead(direction) || !grounded)
      {
        // Force is added below topSpeed or when pushing against current motion, so turning around
        // is never blocked.
        if (Mathf.Abs(rb.velocity.x) < topSpeed || Mathf.Sign(direction) != Mathf.Sign(rb.velocity.x))
        {
          rb.AddForce(Vector2.right * direction * speed * Time.deltaTime);
        }
      }
      else
      {
        // If we can jump ahead, then jump ahead
        if (CanJumpAhead(direction) && grounded)
        {
          rb.AddForce(Vector2.up * jumpForce);
          // Cleared at once so later frames do not jump again before the next FixedUpdate rechecks
          // the ground.
          grounded = false;
        }
      }
    }
  }

  bool ClearAhead(float dir)
  {
    return !Physics2D.Raycast(transform.position, Vector2.right * dir, checkAhead, whatIsGround);
  }

  bool SafeDrop(float dir)
  {
    return Physics2D.Raycast(new Vector2(transform.position.x + checkAhead * dir, transform.position.y), Vector2.down, safeDrop);
  }

  bool CanJumpAhead(float dir)
  {
    return !Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y + jumpHeight), Vector2.right * dir, checkAhead);
  }

  public void Kill()
  {
    Destroy(gameObject);
  }
}
