/*
 * Draws an FPS label in the top left corner and survives scene loads.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
  public Font font;
  private float deltaTime = 0.0f;

  void Awake()
  {
    DontDestroyOnLoad(this);
  }

  void Update()
  {
    // Moves the estimate 10% toward each frame's time, e.g. 0.02 and 0.01 give 0.019.
    deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
  }

  void OnGUI()
  {
    GUI.skin.font = font;
    GUI.Label(new Rect(10, 10, Screen.width, 20), "FPS: " + (1 / deltaTime).ToString());
  }
}
