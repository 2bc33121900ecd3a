/*
 * Measures the distance between two transforms in the x-y plane, ignoring z.
 */
using UnityEngine;

// Useful functions
public static class Util
{
  public static float Distance(Transform a, Transform b)
  {
    return Mathf.Sqrt(Mathf.Pow(b.position.x - a.position.x, 2) + Mathf.Pow(b.position.y - a.position.y, 2));
  }
}
