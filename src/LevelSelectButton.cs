/*
 * Forwards its press, with the level number Setup gave it, to the menu that created it.
 */
using UnityEngine;

public class LevelSelectButton : MonoBehaviour
{
  LevelSelectMenu menu;
  byte level;

  public void Setup(LevelSelectMenu menu, byte level)
  {
    this.menu = menu;
    this.level = level;
  }

  public void ButtonPressed()
  {
    menu.ButtonPressed(level);
  }
}
