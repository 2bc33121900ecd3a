/*
 * Keeps the scene's checkpoints and the last one the player touched, and returns that checkpoint's
 * position for respawning, or the given spawn when none is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckPointManager : MonoBehaviour
{
  public static CheckPointManager singleton;

  public CheckPoint lastCompletedCheckPoint;

  public List<CheckPoint> checkPoints = new List<CheckPoint>();

  void Awake()
  {
    singleton = this;
  }

  public Vector3 GetLastCheckpointPos(Transform spawn)
  {
    if (lastCompletedCheckPoint)
    {
      return lastCompletedCheckPoint.checkPointPos.position;
    }
    else
    {
      return spawn.position;
    }
  }
}
