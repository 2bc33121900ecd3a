/*
 * Slides back and forth at moveSpeed between its starting x and moveAmount further right.
 */
using UnityEngine;

public class MovingPlatform : PlatformObject
{
  public float moveSpeed = 20;
  public float moveAmount;
  float start, end;
  float direction = 1;

  void Start()
  {
    start = transform.position.x;
    end = transform.position.x + moveAmount;
  }

  void Update()
  {
    // If moved to end then go back to start
    if (transform.position.x > end)
    {
      direction = -1;
    }
    else if (transform.position.x < start)
    {
      direction = 1;
    }

    transform.Translate(Vector3.right * direction * moveSpeed * Time.deltaTime);
  }
}
