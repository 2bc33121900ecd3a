// The host's part: it builds the scenes and feeds the input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the host's state and drives the game from text commands: the static constructor registers
/// scene builders, Start loads the menu, and Run reads one command per line until input ends or the
/// game quits.
/// </summary>
public static class Program
{
  /// <summary>
  /// Set by the Application.quitting handler and read by both of Run's loops, so a quit ends input
  /// at the next command or the next frame; Start clears it.
  /// </summary>
  static bool quit;

  public static void Main()
  {
    Start();
    Run(Console.In, Console.Out);
  }

  /// <summary>
  /// Registers the scene builders once per process: Menu, and Level0 through Level20, which all use
  /// the same Level builder, so there are 21 level names. The quitting handler is added here, so
  /// repeated Start calls do not stack up handlers.
  /// </summary>
  static Program()
  {
    SceneManager.scenes["Menu"] = Menu;
    for (int i = 0; i <= 20; i++)
    {
      SceneManager.scenes["Level" + i] = Level;
    }
    Application.quitting += () => quit = true;
  }

  public static void Start()
  {
    quit = false;
    // LoadScene only records the name. The first frame clears the old root objects and builds the
    // menu at its end, and the second frame gives the new behaviours their Awake and Start.
    SceneManager.LoadScene("Menu");
    Engine.Frame();
    Engine.Frame();
  }

  /// <summary>
  /// Commands: click NAME METHOD sends METHOD to the active object called NAME. run N KEY=VALUE...
  /// holds the inputs for N frames. show prints the scene, each active object and the GUI labels
  /// from the last frame. Any other first word is ignored.
  /// </summary>
  public static void Run(TextReader input, TextWriter output)
  {
    string line;
    while (!quit && (line = input.ReadLine()) != null)
    {
      string[] words = line.Split(' ');
      switch (words[0])
      {
        case "click":
          GameObject.Find(words[1]).SendMessage(words[2]);
          break;
        case "run":
          foreach (string[] held in words.Skip(2).Select(w => w.Split('=')))
          {
            // A word with no value counts as fully held: Dash gives 1, and Horizontal=-1 gives -1.
            Input.values[held[0]] = held.Length > 1 ? float.Parse(held[1]) : 1;
          }
          for (int n = int.Parse(words[1]); n > 0 && !quit; n--)
          {
            Engine.Frame();
          }
          // Held inputs last only for this run command.
          Input.values.Clear();
          break;
        case "show":
          output.WriteLine("scene " + SceneManager.activeScene);
          foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
          {
            // Positions print with at most two decimals, so -10 prints as -10 and 2.256 as 2.26; a
            // Text component adds its text in quotes.
            output.WriteLine($"{o.name} ({o.transform.position.x:0.##}, {o.transform.position.y:0.##})" + (o.GetComponent<Text>() is Text t ? $" \"{t.text}\"" : ""));
          }
          // Frame clears the labels before each OnGUI pass, so this lists only what the last frame
          // drew.
          GUI.labels.ForEach(output.WriteLine);
          break;
      }
    }
  }

  /// <summary>
  /// The x and y values are relative to the parent: SetParent keeps the zero local position, and
  /// then localPosition is set.
  /// </summary>
  static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
  {
    GameObject o = new(name);
    o.transform.SetParent(parent, false);
    o.transform.localPosition = new(x, y);
    return o;
  }

  static void Menu()
  {
    Transform canvas = Make("Canvas").transform;
    MainMenu mainMenu = Make("MainMenu", canvas).AddComponent<MainMenu>();
    mainMenu.controls = Make("Controls", canvas);
    mainMenu.controls.AddComponent<Text>().text = "Horizontal: run, Vertical: push up or down, Dash, Jump, G: jump in the air";
    mainMenu.controls.SetActive(false);
    LevelSelectMenu levelSelect = Make("LevelSelectMenu", canvas).AddComponent<LevelSelectMenu>();
    levelSelect.levelSelectHolder = Make("LevelSelectHolder", levelSelect.transform).transform;
    // The inactive Prefabs root keeps the button template and its label out of Find, show and the
    // frame calls; copies made from it with Instantiate start out active.
    GameObject prefabs = Make("Prefabs");
    prefabs.SetActive(false);
    levelSelect.buttonPrefab = Make("LevelSelectButton", prefabs.transform);
    levelSelect.buttonPrefab.AddComponent<LevelSelectButton>();
    Make("Label", levelSelect.buttonPrefab.transform).AddComponent<Text>();
  }

  static GameObject Box(string name, float x, float y, float width, float height, int layer = 0, bool isTrigger = false)
  {
    GameObject o = Make(name, null, x, y);
    o.layer = layer;
    BoxCollider2D box = o.AddComponent<BoxCollider2D>();
    box.size = new(width, height);
    box.isTrigger = isTrigger;
    return o;
  }

  /// <summary>
  /// Each entity is a 1 by 1 box centred at y 0.5, so it rests on the ground top at y 0. Its tag is
  /// its name, and GroundCheck sits on its bottom edge. The value 1 &lt;&lt; 8, which is 256,
  /// selects layer 8, the layer of the Ground, Wall and MovingPlatform boxes.
  /// </summary>
  static T Entity<T>(string name, float x) where T : Entity, new()
  {
    GameObject o = Box(name, x, 0.5f, 1, 1);
    o.tag = name;
    o.AddComponent<Rigidbody2D>();
    T entity = o.AddComponent<T>();
    entity.groundCheck = Make("GroundCheck", o.transform, 0, -0.5f).transform;
    entity.whatIsGround.value = 1 << 8;
    entity.isEntity = true;
    return entity;
  }

  /// <summary>
  /// The two ground boxes span x -15 to 15 and x 18 to 42, leaving a pit from 15 to 18. The wall
  /// rises from y 0 to 1.5 at x 35, and the platform's top is at y 0 around x -30.
  /// </summary>
  static void Level()
  {
    Box("Ground", 0, -1, 30, 2, 8);
    Box("Ground", 30, -1, 24, 2, 8);
    Box("Wall", 35, 0.75f, 1, 1.5f, 8);
    MovingPlatform platform = Box("MovingPlatform", -30, -0.25f, 3, 0.5f, 8).AddComponent<MovingPlatform>();
    platform.moveAmount = 6;
    platform.moveSpeed = 2;
    Player player = Entity<Player>("Player", -10);
    player.spawn = Make("Spawn", null, -10, 0.5f).transform;
    player.shouldAttach = true;
    Enemy enemy = Entity<Enemy>("Enemy", 12);
    enemy.target = player.transform;
    enemy.speed = 1000;
    for (int i = 0; i < 2; i++)
    {
      // 30 * i - 5 places CheckPoint0 at x -5 and CheckPoint1 at x 25. Both are layer 0 triggers,
      // so a mask for layer 8 does not match them.
      CheckPoint checkPoint = Box("CheckPoint" + i, 30 * i - 5, 0.5f, 1, 1, 0, true).AddComponent<CheckPoint>();
      checkPoint.checkPointPos = checkPoint.transform;
    }
    Make("CheckPointManager").AddComponent<CheckPointManager>();
    EndPoint end = Box("EndPoint", 40, 1, 1, 2, 0, true).AddComponent<EndPoint>();
    // Two spinners sit 0.5 to the left and right of the end point, 2 above its centre.
    end.spinners = new[] { -0.5f, 0.5f }.Select(x => Make("Spinner", end.transform, x, 2).AddComponent<SpriteRenderer>()).ToArray();
    FollowCamera followCamera = Make("Camera").AddComponent<FollowCamera>();
    followCamera.target = player.transform;
    followCamera.smooth = true;
    Timer timer = Make("Timer").AddComponent<Timer>();
    timer.timing = true;
    timer.timeText = timer.gameObject.AddComponent<Text>();
    Make("FPSCounter").AddComponent<FPSCounter>();
  }
}
