/*
 * Plays the game end to end through the host's text commands: each test begins at the menu, sends
 * click, run and show lines through Do, and then checks the printed text or reads objects found by
 * name. Engine and program state is static, so every test reloads the menu scene in the same
 * process, and anything marked with DontDestroyOnLoad survives into later tests. EnterLevel
 * reaches Level7 and lets 50 frames, or one second, pass before any check. Place moves a body and
 * zeroes its velocity so that the next frames start from rest.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
  /// <summary>
  /// xUnit builds a new instance for each test, so each one starts from a freshly loaded menu.
  /// </summary>
  public GameTests() => Program.Start();

  /// <summary>
  /// Only show writes output, so this returns an empty string when no show runs or when a quit ends
  /// the loop first.
  /// </summary>
  static string Do(params string[] lines)
  {
    StringWriter output = new();
    Program.Run(new StringReader(string.Join("\n", lines)), output);
    return output.ToString();
  }

  static void EnterLevel() => Do("click MainMenu LevelSelectButtonPressed", "click LevelSelect7 ButtonPressed", "run 50");

  static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

  static void Place(string name, float x, float y = 0.5f)
  {
    Find<Rigidbody2D>(name).velocity = new();
    Find<Transform>(name).position = new(x, y);
  }

  [Fact]
  public void MainMenuOpensTheLevelSelectOfTwentyOneButtons()
  {
    string[] shown = Do("click MainMenu LevelSelectButtonPressed", "show").Split('\n');
    // Twenty-one labels, 0 to 20, match the registered levels; every copy prints at (0, 0) because
    // copies start at their parent's origin.
    Assert.Equal(Enumerable.Range(0, 21).Select(i => $"Label (0, 0) \"{i}\""), shown.Where(l => l.StartsWith("Label")));
  }

  [Fact]
  public void LevelButtonLoadsItsLevelAndBackReturns()
  {
    Assert.Contains("\nMainMenu (0, 0)", Do("click MainMenu LevelSelectButtonPressed", "click LevelSelectMenu BackButtonPressed", "show"));
    EnterLevel();
    Assert.StartsWith("scene Level7\n", Do("show"));
  }

  [Fact]
  public void QuitStopsTheProgram() => Assert.Equal("", Do("click MainMenu QuitButtonPressed", "show"));

  [Fact]
  public void ControlsButtonShowsThenHidesTheControls()
  {
    Assert.Contains("Controls (0, 0) \"Horizontal: run,", Do("click MainMenu ControlsButtonPressed", "show"));
    // The second click hides the controls again, so the name is absent from the whole printout.
    Assert.DoesNotContain("Controls", Do("click MainMenu ControlsButtonPressed", "show"));
  }

  [Fact]
  public void TimerShowsMinutesAndSecondsAndCarriesItsTime()
  {
    // The text must parse as m:ss, so "1:05" reads as 65 seconds, and any other format throws.
    Func<double> seconds = () => TimeSpan.ParseExact(Find<UnityEngine.UI.Text>("Timer").text, @"m\:ss", null).TotalSeconds;
    EnterLevel();
    // Sixty runs of 50 frames add 60 seconds to EnterLevel's one, giving at least 61. Parsing
    // inside the loop checks the format at every step, including past the first minute.
    for (int i = 0; i < 60; i++)
    {
      Do("run 50");
      seconds();
    }
    double before = seconds();
    Assert.True(before >= 61);
    Program.Start();
    EnterLevel();
    // Reloading from the menu gives a difference of 0 to 2 seconds only if the time carries over
    // instead of restarting at zero.
    Assert.InRange(seconds() - before, 0, 2);
  }

  [Fact]
  public void FPSCounterShowsTheAverageFrameRate()
  {
    EnterLevel();
    // 200 frames of 0.02 seconds each make 4 seconds, which is 50 frames per second.
    Assert.Contains("\nFPS: 50", Do("run 200", "show"));
  }

  [Fact]
  public void FollowCameraFollowsPlainAndSmooth()
  {
    EnterLevel();
    Transform camera = Find<Transform>("Camera"), player = Find<Transform>("Player");
    camera.position = new(100, 100);
    Do("run 1");
    // One frame closes an eighth of the gap; with the player at x -10, that gives 100 + (-110) *
    // 0.125 = 86.25.
    Assert.Equal(100 + (player.position.x - 100) * 0.125f, camera.position.x, 3);
    camera.GetComponent<FollowCamera>().smooth = false;
    Do("run 1");
    Assert.Equal(player.position, camera.position);
  }

  [Fact]
  public void MovingPlatformTurnsAtItsEnds()
  {
    EnterLevel();
    Do("run 200");
    Assert.InRange(Find<Transform>("MovingPlatform").position.x, -28, -27.9f);
    Do("run 200");
    Assert.InRange(Find<Transform>("MovingPlatform").position.x, -24.2f, -24);
  }

  [Fact]
  public void EndPointSpinnersTurn()
  {
    EnterLevel();
    Transform spinner = Find<Transform>("Spinner");
    Vector3 up = spinner.up;
    Do("run 45");
    // With up = (-sin a, cos a) starting at (0, 1), up.x = -1 means a quarter turn within 45
    // frames.
    Assert.Equal(-up.y, spinner.up.x, 3);
  }

  [Fact]
  public void PlayerDashesRunsStopsAndJumpsOnlyFromTheGround()
  {
    EnterLevel();
    // An inactive enemy is left out of every frame call and every physics pass.
    GameObject.Find("Enemy").SetActive(false);
    Rigidbody2D body = Find<Rigidbody2D>("Player");
    Do("run 1 Dash=1");
    Assert.Equal(8, body.velocity.x, 3);
    Do("run 148 Dash=1");
    Assert.InRange(body.velocity.x, 0, 1);
    Do("run 5 Dash=1");
    Assert.True(body.velocity.x > 8);
    Do("run 70 Horizontal=-1");
    Assert.InRange(body.velocity.x, -5.3f, -5);
    Do("run 200");
    Assert.Equal(0, body.velocity.x);
    Do("run 10 Jump");
    Assert.InRange(body.velocity.y, 5, 6);
  }

  [Fact]
  public void PlayerBelowDieLevelReturnsToSpawnThenToTheLastCheckPoint()
  {
    EnterLevel();
    Place("Enemy", 25);
    // Dropping to y -21 comes before any checkpoint, so the expected position is the spawn at
    // (-10, 0.5).
    Place("Player", 0, -21);
    Do("run 1");
    Assert.Equal(new Vector3(-10, 0.5f), Find<Transform>("Player").position);
    // One frame at x 25 overlaps the trigger of CheckPoint1.
    Place("Player", 25);
    Do("run 1");
    Place("Player", 0, -21);
    Do("run 1");
    Assert.Equal(new Vector3(25, 0.5f), Find<Transform>("Player").position);
  }

  [Fact]
  public void EnemyChasesAndJumpsPitsAndWallsThatItCanClear()
  {
    EnterLevel();
    Transform enemy = Find<Transform>("Enemy");
    Place("Player", 38);
    Place("Enemy", 13);
    Do("run 210");
    Assert.True(enemy.position.x > 35.5f);
    Place("Enemy", 33);
    Do("run 1", "click Enemy Update");
    Assert.True(Find<Rigidbody2D>("Enemy").velocity.y < 5);
    // A 6-high wall centred at y 0.75 reaches y 3.75, which the enemy is expected not to clear.
    Find<BoxCollider2D>("Wall").size = new(1, 6);
    Place("Enemy", 33);
    Do("run 50");
    Assert.Equal(33, enemy.position.x);
  }

  [Fact]
  public void LandingOnTheEnemyKillsItAndWalkingIntoItKnocksBack()
  {
    EnterLevel();
    Enemy enemy = Find<Enemy>("Enemy");
    Place("Enemy", 0);
    // Two 1-wide boxes centred 1.2 apart leave a 0.2 gap.
    Place("Player", -1.2f);
    Do("run 8 Horizontal=1");
    Assert.True(Find<Rigidbody2D>("Player").velocity.x < 0 && enemy);
    Place("Enemy", 0);
    Place("Player", 0, 1.6f);
    Do("run 20");
    Assert.False(enemy);
  }

  [Fact]
  public void PlayerReachingTheEndPointLoadsMenu()
  {
    EnterLevel();
    Place("Player", 40);
    // The scene swaps at the end of a frame, so show after two frames already names Menu.
    Assert.StartsWith("scene Menu", Do("run 2", "show"));
  }

  [Fact]
  public void MovingPlatformCarriesThePlayerUntilItLeaves()
  {
    EnterLevel();
    Transform platform = Find<Transform>("MovingPlatform"), player = Find<Transform>("Player");
    Place("Player", platform.position.x);
    Do("run 20");
    Assert.Equal(platform.position.x, player.position.x, 2);
    Do("run 10 Jump");
    Assert.Null(player.parent);
  }
}
