using UnityEngine;

public class CheckPoint : MonoBehaviour
{
  public Transform checkPointPos;

  void Start()
  {
    // Registers itself in Start, so CheckPointManager's Awake must already have set the singleton.
    CheckPointManager.singleton.checkPoints.Add(this);
  }

  void OnTriggerEnter2D(Collider2D other)
  {
    // A later touch overwrites an earlier one, even going backwards.
    if (other.tag == "Player")
    {
      CheckPointManager.singleton.lastCompletedCheckPoint = this;
    }
  }
}
