// A plain stand-in for the Unity engine, which can't be had here: only the members that the game's
// scripts and the example call, with boxes and gravity in place of physics, and no rendering or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

    public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
    {
        float distance = Distance(current, target);
        if (distance == 0 || distance <= maxDistanceDelta)
            return target;
        return current + (target - current) * (maxDistanceDelta / distance);
    }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
}

// A 2D turn is all the scripts make: degrees about z.
public struct Quaternion
{
    public float angle;
    public static Quaternion identity => default;
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
}

public static class Random
{
    static System.Random random = new System.Random();
    public static void InitState(int seed) => random = new System.Random(seed);
    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Time
{
    public static float deltaTime;
}

// What the host sets for the frame.
public static class Input
{
    public static float horizontal;
    public static bool spaceDown;
    public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : 0;
    public static bool GetKeyDown(string name) => name == "space" && spaceDown;
}

public class Object
{
    internal bool destroyed;

    public static implicit operator bool(Object o) => o != null && !o.destroyed;

    // Takes effect at the end of the frame.
    public static void Destroy(GameObject obj) => Engine.destroying.Add(obj);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject { tag = original.tag, layer = original.layer };
        // Copies only the object's own components, shallowly, and no children; Unity also copies
        // child objects and points references to the original and its parts at the copy, which
        // this copy leaves on the original.
        foreach (var component in original.components.Where(c => c is not Transform))
            component.CopyTo(copy);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        Engine.scene.Add(copy);
        return copy;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf { get; private set; } = true;
    public readonly Transform transform;
    internal readonly List<Component> components = new();

    public GameObject() => transform = AddComponent<Transform>();

    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component, new() => (T)new T().CopyTo(this);
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject FindGameObjectWithTag(string tag) => Engine.Active().FirstOrDefault(o => o.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject { get; private set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    // Calls the method, public or private, on each script of the object.
    public void SendMessage(string methodName, object value) => Engine.Call(gameObject, methodName, value);

    internal Component CopyTo(GameObject owner)
    {
        var copy = gameObject == null ? this : (Component)MemberwiseClone();
        copy.gameObject = owner;
        owner.components.Add(copy);
        return copy;
    }
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion rotation;

    public Vector3 position
    {
        get => parent ? parent.position + localPosition : localPosition;
        set => localPosition = parent ? value - parent.position : value;
    }

    public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);
    public void Rotate(float x, float y, float z) => rotation.angle += z;
}

public class WaitForSeconds
{
    public readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class MonoBehaviour : Component
{
    internal bool started;
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
}

public class Sprite : Object { }
public class AudioClip : Object { }
public class AudioSource : Component { }

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public bool flipX;
}

/// <summary>
/// Collider2D here is a box with a size of its own; in Unity the class is abstract and size belongs
/// to BoxCollider2D, so AddComponent&lt;Collider2D&gt; works only in this stub.
/// </summary>
public class Collider2D : Component
{
    public Vector2 size = new Vector2(1, 1);
    public bool isTrigger;
    internal float Top => transform.position.y + size.y / 2;
    internal float Bottom => transform.position.y - size.y / 2;

    internal bool Touches(Collider2D other) =>
        Math.Abs(transform.position.x - other.transform.position.x) <= (size.x + other.size.x) / 2 + 1e-4f &&
        Math.Abs(transform.position.y - other.transform.position.y) <= (size.y + other.size.y) / 2 + 1e-4f;
}

public class Collision2D
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
}

[Flags]
public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezeAll = 7 }

public enum ForceMode2D { Force, Impulse }

// A body of mass 1.
public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public RigidbodyConstraints2D constraints;
    public void AddForce(Vector2 force, ForceMode2D mode) => velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public static class Physics2D
{
    // The first box on a layer of the mask within the circle, else null.
    public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
        Engine.Boxes().FirstOrDefault(box => (layerMask & 1 << box.gameObject.layer) != 0 && Vector2.Distance(point, new Vector2(
            Math.Clamp(point.x, box.transform.position.x - box.size.x / 2, box.transform.position.x + box.size.x / 2),
            Math.Clamp(point.y, box.Bottom, box.Top))) <= radius);
}

// The loop that Unity itself runs, for the host to call.
public static class Engine
{
    const float gravity = 9.81f;
    public static readonly List<GameObject> scene = new();
    internal static readonly List<GameObject> destroying = new();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, float until)> routines = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();
    static float time;

    public static void Load(params GameObject[] objects)
    {
        scene.Clear();
        scene.AddRange(objects);
        destroying.Clear();
        routines.Clear();
        touching.Clear();
        time = 0;
    }

    internal static IEnumerable<GameObject> Active() => scene.Where(o => o.activeSelf);
    internal static List<Collider2D> Boxes() => Active().SelectMany(o => o.components.OfType<Collider2D>()).ToList();

    internal static void Call(GameObject target, string methodName, params object[] args) =>
        target.components.OfType<MonoBehaviour>().ToList().ForEach(script => Invoke(script, methodName, args));

    static void Invoke(MonoBehaviour script, string methodName, params object[] args) =>
        script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);

    // Runs a coroutine on to its next wait.
    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
            routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
    }

    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        time += deltaTime;
        var scripts = Active().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        foreach (var script in scripts.Where(s => !s.started))
        {
            script.started = true;
            Invoke(script, "Start");
        }
        // Each step calls Update and then FixedUpdate once; Unity calls FixedUpdate on its own
        // fixed timestep, before Update, zero or more times a frame.
        scripts.ForEach(s => Invoke(s, "Update"));
        scripts.ForEach(s => Invoke(s, "FixedUpdate"));
        foreach (var due in routines.Where(r => r.until <= time).ToList())
        {
            routines.Remove(due);
            Resume(due.owner, due.routine);
        }

        var boxes = Boxes();
        foreach (var body in Active().Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b && (b.constraints & RigidbodyConstraints2D.FreezePositionY) == 0))
        {
            var box = body.GetComponent<Collider2D>();
            float bottom = box.Bottom;
            body.velocity.y -= gravity * deltaTime;
            body.transform.position += (Vector3)(body.velocity * deltaTime);
            var floor = boxes.FirstOrDefault(b => b != box && !b.isTrigger && b.Top <= bottom + 1e-4f && box.Touches(b));
            if (floor)
            {
                body.transform.position = new Vector2(body.transform.position.x, floor.Top + box.size.y / 2);
                body.velocity.y = 0;
            }
        }

        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < boxes.Count; i++)
            for (int j = i + 1; j < boxes.Count; j++)
                if (boxes[i].Touches(boxes[j]))
                    now.Add((boxes[i], boxes[j]));
        // Enter messages go to any two touching boxes; Unity sends them only when at least one
        // side has a Rigidbody2D.
        foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)))
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                if (a.isTrigger || b.isTrigger)
                    Call(self.gameObject, "OnTriggerEnter2D", other);
                else
                    Call(self.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
        }
        touching = now;

        foreach (var gone in destroying)
        {
            scene.Remove(gone);
            gone.destroyed = true;
            gone.components.ForEach(c => c.destroyed = true);
            routines.RemoveAll(r => r.owner.gameObject == gone);
        }
        destroying.Clear();
    }
}
