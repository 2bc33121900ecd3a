/*
 * Builds numbered level buttons from a prefab at start, then hides itself; a press loads the scene
 * named Level plus the number, and Back swaps to the sibling MainMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectMenu : MonoBehaviour
{
  MainMenu mainMenu;
  public Transform levelSelectHolder;
  public GameObject buttonPrefab;

  void Awake()
  {
    mainMenu = transform.parent.GetComponentInChildren<MainMenu>();
  }

  void Start()
  {
    // Create 21 buttons
    for (byte i = 0; i <= 20; i++)
    {
      CreateLevelSelectButton(i);
    }
    // Hiding waits until Start, after every Awake, so MainMenu's search through the parent's
    // children can still find this object while it is active.
    SetActive(false);
  }

  void CreateLevelSelectButton(byte level)
  {
    string levelText = level.ToString();

    GameObject button = Instantiate(buttonPrefab, levelSelectHolder);
    button.name = "LevelSelect" + levelText;

    Text label = button.GetComponentInChildren<Text>();
    label.text = levelText;

    LevelSelectButton buttonScript = button.GetComponent<LevelSelectButton>();
    buttonScript.Setup(this, level);
  }

  public void ButtonPressed(byte level)
  {
    SceneManager.LoadScene("Level" + level.ToString());
  }

  public void BackButtonPressed()
  {
    SetActive(false);
    mainMenu.SetActive(true);
  }

  public void SetActive(bool active)
  {
    gameObject.SetActive(active);
  }
}
