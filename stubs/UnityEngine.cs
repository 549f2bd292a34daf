// Stand-in for the Unity engine: objects, messages, a frame loop with 2D trigger physics, input and camera.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public static List<GameObject> objects = new List<GameObject>();
    internal static bool load;
    static Action scene;
    static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

    public static void Start(Action build)
    {
        scene = build;
        Application.quit = Input.held = Input.was = false;
        Input.mousePosition = new Vector3(400, 300);
        Load();
    }

    static void Load()
    {
        load = false;
        objects.Clear();
        touching.Clear();
        scene();
        foreach (var o in objects.ToArray())
            o.Wake();
    }

    public static void Frame()
    {
        // Each frame is a fixed sixtieth of a second times timeScale, unlike Unity, which measures
        // real frame time.
        Time.deltaTime = Time.timeScale / 60;
        foreach (var o in objects.ToArray())
            foreach (var c in o.components.ToArray())
                if (o.activeSelf && c is MonoBehaviour m)
                {
                    if (!m.started)
                    {
                        m.started = true;
                        Send(c, "Start");
                    }
                    Send(c, "Update");
                }
        if (Time.timeScale > 0)
            Step();
        Input.was = Input.held;
        Input.key = KeyCode.None;
        if (load)
            Load();
    }

    static void Step()
    {
        var live = new List<CircleCollider2D>();
        foreach (var o in objects.FindAll(o => o.activeSelf))
            foreach (var c in o.components)
                if (c is Rigidbody2D r)
                    o.transform.position += (Vector3)(r.velocity * Time.deltaTime);
                else if (c is CircleCollider2D col)
                    live.Add(col);
        var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        // Any two circles within reach touch, trigger flag or Rigidbody2D aside, unlike Unity,
        // which needs a trigger collider and a Rigidbody2D in the pair.
        for (int i = 0; i < live.Count; i++)
            for (int j = i + 1; j < live.Count; j++)
                if (Vector3.Distance(live[i].transform.position, live[j].transform.position) < live[i].Size + live[j].Size)
                    now.Add((live[i], live[j]));
        // As in the engine, a pair whose object an earlier message of this step deactivated gets no more.
        foreach (var p in now)
            if (p.Item1.gameObject.activeSelf && p.Item2.gameObject.activeSelf)
                Touch(p, touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
        foreach (var p in touching)
            if (!now.Contains(p))
                Touch(p, "OnTriggerExit2D");
        touching = now;
    }

    static void Touch((CircleCollider2D a, CircleCollider2D b) p, string message)
    {
        p.a.gameObject.Send(message, p.b);
        p.b.gameObject.Send(message, p.a);
    }

    internal static void Send(Component c, string message, params object[] args)
    {
        c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
    }
}

public class Object
{
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
    {
        // The copy always starts active, unlike Unity, which keeps the original's active state.
        var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        var map = new Dictionary<Object, Object> { [original] = copy, [original.transform] = copy.transform };
        foreach (var c in original.components)
            if (c != original.transform)
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                copy.components.Add(n);
                map[c] = n;
            }
        foreach (var c in original.components)
            for (var t = c.GetType(); t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    f.SetValue(map[c], v is Object o && map.ContainsKey(o) ? map[o] : v);
                }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.transform.parent = parent;
        copy.Wake();
        return copy;
    }
}

public class GameObject : Object
{
    public string name;
    public string tag;
    public bool activeSelf = true;
    public Transform transform;
    public List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public static GameObject Find(string name)
    {
        return Engine.objects.Find(o => o.activeSelf && o.name == name);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() where T : Component
    {
        return (T)components.Find(c => c is T);
    }

    /// <summary>
    /// Deactivating sends no OnDisable, unlike Unity.
    /// </summary>
    public void SetActive(bool value)
    {
        var enable = value && !activeSelf;
        activeSelf = value;
        if (enable)
            Send("OnEnable");
    }

    internal void Wake()
    {
        Send("Awake");
        Send("OnEnable");
    }

    internal void Send(string message, params object[] args)
    {
        foreach (var c in components.ToArray())
            Engine.Send(c, message, args);
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() where T : Component
    {
        return gameObject.GetComponent<T>();
    }
}

public class MonoBehaviour : Component
{
    internal bool started;
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Transform parent;

    public Vector3 up
    {
        get => rotation * new Vector3(0, 1);
        set => rotation = Quaternion.Euler(0, 0, MathF.Atan2(-value.x, value.y) * 180 / MathF.PI);
    }

    public void Rotate(float x, float y, float z)
    {
        rotation = Quaternion.Euler(0, 0, rotation.angle + z);
    }

    /// <summary>
    /// Only the parent is recorded and positions stay world positions, unlike Unity, where children
    /// move with their parent.
    /// </summary>
    public void SetParent(Transform parent)
    {
        this.parent = parent;
    }
}

public class RectTransform : Component
{
    public Vector2 sizeDelta;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
}

public class Collider2D : Component
{
}

public class CircleCollider2D : Collider2D
{
    public float radius;
    internal float Size => radius * transform.localScale.x;
}

public class Camera : Component
{
    /// <summary>
    /// With no active MainCamera this throws, unlike Unity, which gives null.
    /// </summary>
    public static Camera main => Engine.objects.Find(o => o.activeSelf && o.tag == "MainCamera").GetComponent<Camera>();

    // Orthographic size 5 on an 800 x 600 screen: 60 pixels a unit, the centre at the camera.
    public Vector3 ScreenToWorldPoint(Vector3 p)
    {
        return new Vector3(transform.position.x + (p.x - 400) / 60, transform.position.y + (p.y - 300) / 60);
    }
}

public static class Time
{
    public static float deltaTime;
    public static float timeScale = 1;
}

public enum KeyCode
{
    None,
    R,
    Escape
}

public static class Input
{
    public static float h, v;
    public static bool held, was;
    public static KeyCode key;
    public static Vector3 mousePosition;

    public static float GetAxis(string axis) => axis == "Horizontal" ? h : v;
    public static bool GetKeyDown(KeyCode k) => k == key;
    /// <summary>
    /// The button number is ignored, unlike Unity, which tells buttons apart.
    /// </summary>
    public static bool GetMouseButton(int button) => held;
    public static bool GetMouseButtonDown(int button) => held && !was;
    public static bool GetMouseButtonUp(int button) => !held && was;
}

public static class Resources
{
    public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    /// <summary>
    /// A missing path throws here, unlike Unity, which gives null.
    /// </summary>
    public static T Load<T>(string path) where T : Object => prefabs[path] as T;
}

public static class Application
{
    public static bool quit;

    public static void Quit() => quit = true;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}
