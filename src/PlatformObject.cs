/*
 * When shouldAttach is set, parents this object to a non-entity PlatformObject it collides with,
 * keeping its world position, and unparents it when a contact not tagged Enemy ends.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
// Sticks to the object that it is sitting on
public class PlatformObject : MonoBehaviour
{
  public bool isEntity;
  public bool shouldAttach;

  void OnCollisionEnter2D(Collision2D collision)
  {
    if (shouldAttach)
    {
      PlatformObject platformObject = collision.collider.GetComponent<PlatformObject>();
      if (platformObject != null)
      {
        if (!platformObject.isEntity)
        {
          Attach(platformObject.transform);
        }
      }
    }
  }

  void Attach(Transform toAttach)
  {
    transform.SetParent(toAttach, true);
  }

  void OnCollisionExit2D(Collision2D collision)
  {
    if (shouldAttach && collision.collider.tag != "Enemy")
    {
      transform.parent = null;
    }
  }
}
