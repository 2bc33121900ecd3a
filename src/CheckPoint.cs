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
    // Any collider entering the trigger counts, and a later touch overwrites an earlier one, even
    // going backwards.
    CheckPointManager.singleton.lastCompletedCheckPoint = this;
  }
}
