/*
 * After each frame's updates, moves onto the target either directly or by closing smoothAmount of
 * the remaining gap.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
  public Transform target;
  public bool smooth;
  public float smoothAmount = 0.125f;

  void LateUpdate()
  {
    if (smooth)
    {
      transform.position = Vector3.Lerp(transform.position, target.position, smoothAmount);
    }
    else
    {
      transform.position = target.position;
    }
  }
}
