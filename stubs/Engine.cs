// A plain stand-in for the Unity engine: the parts that src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static System.Reflection.BindingFlags;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
  public string name;
  internal bool destroyed;

  public static implicit operator bool(Object o) => o != null && !o.destroyed;

  public static GameObject Instantiate(GameObject original, Transform parent)
  {
    GameObject copy = new(original.name);
    // Unlike Unity's Instantiate, the copy here keeps neither the original's tag, layer, active
    // state nor local position. It starts Untagged, on layer 0, active and at its parent's origin,
    // and its components are shallow member copies rather than serialized clones.
    copy.components.AddRange(original.components.Skip(1).Select(c => (Component)c.MemberwiseClone()));
    copy.components.ForEach(c => c.gameObject = copy);
    copy.transform.SetParent(parent, false);
    original.transform.children.ForEach(child => Instantiate(child.gameObject, copy.transform));
    return copy;
  }

  public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

  public static void DontDestroyOnLoad(Component target) => Engine.kept.Add(target.transform.root.gameObject);
}

public class GameObject : Object
{
  public string tag = "Untagged";
  public int layer;
  public bool activeSelf = true;
  public Transform transform;
  internal List<Component> components = new();

  public GameObject(string name)
  {
    this.name = name;
    transform = AddComponent<Transform>();
    Engine.objects.Add(this);
  }

  public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

  public void SetActive(bool value) => activeSelf = value;

  public T AddComponent<T>() where T : Component, new()
  {
    T c = new T { gameObject = this };
    components.Add(c);
    return c;
  }

  public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

  public T GetComponentInChildren<T>() where T : class => !activeInHierarchy ? null : GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).OfType<T>().FirstOrDefault();

  public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.activeInHierarchy);

  /// <summary>
  /// A method name that no behaviour declares does nothing here, whereas Unity's SendMessage logs
  /// an error for a missing receiver by default.
  /// </summary>
  public void SendMessage(string methodName, object value = null) => components.OfType<MonoBehaviour>().ToList().ForEach(b => Engine.Call(b, methodName, value));
}

public class Component : Object
{
  public GameObject gameObject;
  public Transform transform => gameObject.transform;
  public string tag => gameObject.tag;
  public T GetComponent<T>() => gameObject.GetComponent<T>();
  public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
  public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
}

public class Transform : Component
{
  public Vector3 localPosition;
  float angle;
  Transform parentTransform;
  internal List<Transform> children => Engine.objects.Select(o => o.transform).Where(t => t.parent == this).ToList();

  public Vector3 position
  {
    // Parent rotation and scale are ignored here; in Unity, the world position also passes through
    // the parent's rotation and scale.
    get => parent ? parent.position + localPosition : localPosition;
    set => localPosition = parent ? value - parent.position : value;
  }

  public Transform parent
  {
    get => parentTransform;
    set => SetParent(value, true);
  }

  public void SetParent(Transform parent, bool worldPositionStays)
  {
    Vector3 world = position;
    parentTransform = parent;
    if (worldPositionStays)
    {
      position = world;
    }
  }

  public Transform root => parent ? parent.root : this;
  public Vector3 up => new(-MathF.Sin(angle * MathF.PI / 180), MathF.Cos(angle * MathF.PI / 180));
  public void Rotate(Vector3 eulers) => angle += eulers.z;
  public void Translate(Vector3 translation) => position += translation;
}

public class MonoBehaviour : Component
{
  public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
}

public class WaitForSeconds(float seconds)
{
  internal float seconds = seconds;
}

public static class Engine
{
  public static List<GameObject> objects = new();
  internal static HashSet<GameObject> kept = new();
  internal static List<GameObject> doomed = new();
  static HashSet<MonoBehaviour> awoken = new(), started = new();
  static List<(IEnumerator routine, double at)> waiting = new();
  static double now;

  public static void Frame()
  {
    now += Time.deltaTime;
    // Awake runs in the first frame in which the behaviour is live, alongside Start, whereas Unity
    // calls Awake as soon as the object is loaded, created or first activated.
    Each("Awake", awoken);
    Each("Start", started);
    // FixedUpdate, the physics step and Update each run once per frame with the same fixed 0.02
    // step; Unity may run FixedUpdate zero or several times in one frame.
    Each("FixedUpdate");
    Physics2D.Step();
    Each("Update");
    foreach (var w in waiting.Where(w => w.at <= now).ToList())
    {
      waiting.Remove(w);
      Resume(w.routine);
    }
    Each("LateUpdate");
    GUI.labels.Clear();
    Each("OnGUI");
    doomed.ForEach(Wipe);
    doomed.Clear();
    if (SceneManager.next != null)
    {
      objects.Where(o => !o.transform.parent && !kept.Contains(o)).ToList().ForEach(Wipe);
      SceneManager.activeScene = SceneManager.next;
      SceneManager.next = null;
      SceneManager.scenes[SceneManager.activeScene]();
    }
    Array.ForEach(Enum.GetNames<KeyCode>(), key => Input.values.Remove(key));
  }

  internal static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

  static void Each(string message, HashSet<MonoBehaviour> once = null)
  {
    foreach (MonoBehaviour b in Live<MonoBehaviour>())
    {
      if (once == null || once.Add(b))
      {
        Call(b, message);
      }
    }
  }

  internal static void Call(MonoBehaviour b, string message, object value = null)
  {
    for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
    {
      var m = t.GetMethod(message, Instance | Public | NonPublic | DeclaredOnly);
      if (m != null)
      {
        m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
        return;
      }
    }
  }

  internal static void Resume(IEnumerator routine)
  {
    if (routine.MoveNext())
    {
      // Any yield other than WaitForSeconds is due at once. A coroutine started before this
      // frame's resume pass therefore steps again in the same frame, whereas Unity resumes it in
      // the next frame.
      waiting.Add((routine, now + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
    }
  }

  static void Wipe(GameObject o)
  {
    o.transform.children.ForEach(child => Wipe(child.gameObject));
    o.destroyed = true;
    o.components.ForEach(c => c.destroyed = true);
    objects.Remove(o);
  }
}

public static class Time
{
  public const float deltaTime = 0.02f;
}

public static class Input
{
  public static Dictionary<string, float> values = new();
  public static float GetAxisRaw(string axisName) => values.GetValueOrDefault(axisName);
  public static bool GetButton(string buttonName) => GetAxisRaw(buttonName) != 0;
  public static bool GetKeyDown(KeyCode key) => GetButton(key.ToString());
}

public enum KeyCode
{
  G
}

public static class Application
{
  public static event Action quitting;
  public static void Quit() => quitting?.Invoke();
}

public static class Debug
{
  public static void Log(object message) => Console.WriteLine(message);
}

public static class Screen
{
  public const int width = 800;
}

public class Font : Object;

public class GUISkin
{
  public Font font;
}

public static class GUI
{
  public static GUISkin skin = new();
  public static List<string> labels = new();
  public static void Label(Rect position, string text) => labels.Add(text);
}

public struct Rect(float x, float y, float width, float height);

public class SpriteRenderer : Component;

public class RequireComponent(Type requiredComponent) : Attribute;

public struct LayerMask
{
  public int value;
  public static implicit operator int(LayerMask mask) => mask.value;
}

public static class Mathf
{
  public const float Epsilon = float.Epsilon;
  public static float Abs(float f) => Math.Abs(f);
  public static float Sign(float f) => f >= 0 ? 1 : -1;
  public static float Floor(float f) => MathF.Floor(f);
  public static int FloorToInt(float f) => (int)MathF.Floor(f);
  public static float Sqrt(float f) => MathF.Sqrt(f);
  public static float Pow(float f, float p) => MathF.Pow(f, p);
}

public struct Vector2(float x, float y)
{
  public float x = x, y = y;
  public float this[int i] => i == 0 ? x : y;
  public static Vector2 right => new(1, 0);
  public static Vector2 up => new(0, 1);
  public static Vector2 down => new(0, -1);
  public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
  public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
  public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
  public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
}

public struct Vector3(float x, float y, float z = 0)
{
  public float x = x, y = y, z = z;
  public static Vector3 zero => new();
  public static Vector3 right => new(1, 0);
  public static Vector3 forward => new(0, 0, 1);
  public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
  public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
  public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
  public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
  public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
}

public enum ForceMode2D
{
  Force,
  Impulse
}

public class Rigidbody2D : Component
{
  public Vector2 velocity;
  public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
}

public class Collider2D : Component
{
  public bool isTrigger;
  public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
}

public class BoxCollider2D : Collider2D
{
  public Vector2 size = new(1, 1);
}

public struct ContactPoint2D
{
  public Vector2 normal;
}

public class Collision2D(Collider2D other, Vector2 normal)
{
  public Collider2D collider = other;
  public ContactPoint2D[] contacts = { new ContactPoint2D { normal = normal } };
}

public static class Physics2D
{
  public static Vector2 gravity = new(0, -9.81f);
  const float skin = 0.01f;
  static HashSet<(Collider2D, Collider2D)> contacts = new();

  public static bool Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = -1) => Engine.Live<BoxCollider2D>().Any(box =>
  {
    Vector2 centre = box.transform.position;
    float near = 0, far = distance;
    for (int i = 0; i < 2; i++)
    {
      float d = direction[i] == 0 ? 1e-9f : direction[i], lo = (centre[i] - box.size[i] / 2 - origin[i]) / d, hi = lo + box.size[i] / d;
      near = Math.Max(near, Math.Min(lo, hi));
      far = Math.Min(far, Math.Max(lo, hi));
    }
    return (layerMask >> box.gameObject.layer & 1) != 0 && near <= far;
  });

  internal static void Step()
  {
    foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
    {
      body.velocity += gravity * Time.deltaTime;
      body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
    }
    List<BoxCollider2D> boxes = Engine.Live<BoxCollider2D>();
    HashSet<(Collider2D, Collider2D)> touching = new();
    foreach (var (a, b) in boxes.SelectMany((a, i) => boxes.Skip(i + 1).Select(b => (a, b))))
    {
      Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
      if (bodyA == bodyB)
      {
        continue;
      }
      Vector2 d = a.transform.position - b.transform.position;
      Vector2 overlap = new((a.size.x + b.size.x) / 2 - Math.Abs(d.x), (a.size.y + b.size.y) / 2 - Math.Abs(d.y));
      int k = overlap.x < overlap.y ? 0 : 1;
      Vector2 normal = k == 0 ? new(Mathf.Sign(d.x), 0) : new(0, Mathf.Sign(d.y));
      bool inside = overlap.x > 0 && overlap.y > 0, touch = overlap.x > -skin && overlap.y > -skin, was = contacts.Contains((a, b));
      // Only OnTriggerEnter2D is sent, and only while the boxes strictly overlap; Unity also sends
      // OnTriggerStay2D and OnTriggerExit2D.
      if (a.isTrigger || b.isTrigger)
      {
        if (inside && touching.Add((a, b)) && !was)
        {
          a.gameObject.SendMessage("OnTriggerEnter2D", b);
          b.gameObject.SendMessage("OnTriggerEnter2D", a);
        }
        continue;
      }
      if (inside)
      {
        float share = bodyA && bodyB ? overlap[k] / 2 : overlap[k];
        Push(bodyA, normal, share);
        Push(bodyB, normal * -1, share);
      }
      if (touch && touching.Add((a, b)) || was)
      {
        string message = !touch ? "OnCollisionExit2D" : was ? "OnCollisionStay2D" : "OnCollisionEnter2D";
        a.gameObject.SendMessage(message, new Collision2D(b, normal));
        b.gameObject.SendMessage(message, new Collision2D(a, normal * -1));
      }
    }
    contacts = touching;
  }

  static void Push(Rigidbody2D body, Vector2 normal, float amount)
  {
    if (body)
    {
      body.transform.position += (Vector3)(normal * amount);
      float into = body.velocity.x * normal.x + body.velocity.y * normal.y;
      body.velocity += normal * -Math.Min(into, 0);
    }
  }
}
