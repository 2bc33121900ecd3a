/*
 * Adds frame time to a static total while timing is on, so the count is shared across instances,
 * and shows it as minutes and zero-padded seconds, e.g. 125.7 shows 2:05.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
  private static float time;
  public Text timeText;
  public bool timing;

  void Update()
  {
    if (timing)
    {
      time += Time.deltaTime;
      timeText.text = GetTime(time);
    }
  }

  static string GetTime(float time)
  {
    float minutes = Mathf.Floor(time / 60);
    float seconds = Mathf.FloorToInt(time % 60);
    string returnText = minutes.ToString() + ":";
    if (seconds < 10)
      returnText += "0";
    returnText += seconds.ToString();

    return returnText;
  }
}
