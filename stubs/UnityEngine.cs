// Stand-in for the Unity engine, which is not rebuilt: one scene, no drawing, no physics; the host
// steps its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => default;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color operator /(Color c, float f) => new Color(c.r / f, c.g / f, c.b / f, c.a / f);
}

public static class Random
{
    static readonly System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
    /// <summary>
    /// The max is never reached here, since NextDouble is below 1, while Unity's float Range can
    /// return max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Time
{
    public static float deltaTime;
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

// Kept beside the program, so they last between launches.
public static class PlayerPrefs
{
    static readonly string path = Path.Combine(AppContext.BaseDirectory, "prefs.txt");

    static Dictionary<string, int> Load() => File.Exists(path)
        ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
        : new();

    public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out int v) ? v : defaultValue;

    public static void SetInt(string key, int value) => File.WriteAllLines(path, Load().Where(p => p.Key != key).Select(p => p.Key + "=" + p.Value).Append(key + "=" + value));

    public static void DeleteAll() => File.Delete(path);
}

public class Transform
{
    public Vector3 position;
    public Vector3 localScale = new(1, 1, 1);
}

public class GameObject
{
    internal static readonly List<GameObject> scene = new();
    internal readonly List<Component> components = new();
    public string tag = "Untagged";
    public bool activeSelf { get; internal set; } = true;
    public Transform transform { get; } = new();

    public GameObject() { scene.Add(this); }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    internal List<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().ToList();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        if(activeSelf)
        {
            (component as MonoBehaviour)?.Switch(true);
        }
        return component;
    }

    public void SetActive(bool value)
    {
        if(value != activeSelf)
        {
            activeSelf = value;
            foreach(var b in Behaviours())
            {
                b.Switch(value);
            }
        }
    }

    /// <summary>
    /// A message no behaviour handles is silently skipped here, whereas Unity's default SendMessage
    /// logs an error.
    /// </summary>
    public void SendMessage(string methodName, object value)
    {
        foreach(var b in Behaviours())
        {
            b.Call(methodName, value);
        }
    }

    /// <summary>
    /// An undefined tag gives an empty array here, where Unity throws.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal Component Clone() => (Component)MemberwiseClone();
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;

    // Awake once, when first active; then OnEnable or OnDisable at each change.
    internal void Switch(bool on)
    {
        if(on && !awoken)
        {
            awoken = true;
            Call("Awake");
        }
        Call(on ? "OnEnable" : "OnDisable");
    }

    // By name, public or private, as the engine does.
    internal void Call(string message, object argument = null)
    {
        var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(this, method.GetParameters().Length == 0 ? null : [argument]);
    }

    public void StartCoroutine(IEnumerator routine) => Player.Resume(routine);

    public static GameObject Instantiate(GameObject original)
    {
        var copy = new GameObject { tag = original.tag, activeSelf = false, transform = { position = original.transform.position, localScale = original.transform.localScale } };
        copy.components.AddRange(original.components.Select(c => c.Clone()));
        copy.components.ForEach(c => c.gameObject = copy);
        copy.SetActive(true);
        return copy;
    }

    /// <summary>
    /// Removed at once here, while Unity destroys only after the current frame's update.
    /// </summary>
    public static void Destroy(GameObject obj)
    {
        obj.SetActive(false);
        GameObject.scene.Remove(obj);
    }
}

public class SpriteRenderer : Component
{
    public Color color = new(1, 1, 1);
}

public class Rigidbody2D : Component
{
    public float gravityScale = 1;
    public Vector2 velocity;
    public void MovePosition(Vector2 position) => transform.position = new Vector3(position.x, position.y, transform.position.z);
}

public class Collider2D : Component
{
    public bool isTrigger;
}

public class Collision2D
{
}

public static class Input
{
    public static bool buttonHeld;
    internal static bool heldLastFrame;
    public static Vector3 mousePosition;
    public static bool GetMouseButtonDown(int button) => buttonHeld && !heldLastFrame;
    public static bool GetMouseButton(int button) => buttonHeld;
    public static bool GetMouseButtonUp(int button) => !buttonHeld && heldLastFrame;
}

public class Camera
{
    public static Camera main = new();
    /// <summary>
    /// Returns the position unchanged, so screen and world coordinates are the same here, unlike
    /// Unity's camera.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 position) => position;
}

public static class Player
{
    static readonly List<(IEnumerator routine, double at)> routines = new();
    static double now;

    // Runs a coroutine to its next yield and keeps it until its wait is over.
    internal static void Resume(IEnumerator routine)
    {
        if(routine.MoveNext())
        {
            routines.Add((routine, now + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }

    /// <summary>
    /// Unity runs FixedUpdate on its own fixed clock, before Update, but here it runs once per
    /// frame after Update.
    /// </summary>
    public static void Step(float deltaTime = 1 / 60f)
    {
        Time.deltaTime = deltaTime;
        now += deltaTime;
        // Start for new behaviours, then Update and FixedUpdate for started ones.
        foreach(var message in new[] { "Start", "Update", "FixedUpdate" })
        {
            foreach(var b in GameObject.scene.ToList().SelectMany(g => g.Behaviours()).Where(b => b.gameObject.activeSelf && b.started == (message != "Start")))
            {
                b.started = true;
                b.Call(message);
            }
        }
        foreach(var r in routines.Where(r => r.at <= now).ToList())
        {
            routines.Remove(r);
            Resume(r.routine);
        }
        DG.Tweening.DOTween.Step(deltaTime);
        Input.heldLastFrame = Input.buttonHeld;
    }

    public static void Reset()
    {
        GameObject.scene.Clear();
        routines.Clear();
        DG.Tweening.DOTween.Clear(false);
    }
}
