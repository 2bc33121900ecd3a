// A plain stand-in for the Unity engine: scene loading and UI text.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
  public static class SceneManager
  {
    public static Dictionary<string, Action> scenes = new();
    public static string activeScene;
    internal static string next;
    public static void LoadScene(string sceneName) => next = sceneName;
  }
}

namespace UnityEngine.UI
{
  public class Text : Component
  {
    public string text;
  }
}
