/*
 * Each physics step casts a ray of groundCheckAmount along groundCheck's down direction against
 * the whatIsGround layers and stores whether it hit in grounded.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Entity : PlatformObject
{
  public Transform groundCheck;
  public LayerMask whatIsGround;
  public bool grounded;
  public float groundCheckAmount = 0.1f;

  void FixedUpdate()
  {
    grounded = CheckGround();
  }

  bool CheckGround()
  {
    return Physics2D.Raycast(groundCheck.position, -groundCheck.up, groundCheckAmount, whatIsGround);
  }
}
