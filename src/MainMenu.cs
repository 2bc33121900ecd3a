/*
 * Switches from itself to the sibling level select menu, toggles the controls panel on and off,
 * and quits the application on its button presses.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
  LevelSelectMenu levelSelectMenu;
  public GameObject controls;

  void Awake()
  {
    levelSelectMenu = transform.parent.GetComponentInChildren<LevelSelectMenu>();
  }

  public void SetActive(bool active)
  {
    gameObject.SetActive(active);
  }

  public void LevelSelectButtonPressed()
  {
    SetActive(false);
    levelSelectMenu.SetActive(true);
  }

  public void ControlsButtonPressed()
  {
    controls.SetActive(!controls.activeSelf);
  }

  public void QuitButtonPressed()
  {
    Application.Quit();
  }
}
