// Stand-in for the Unity engine; the host drives its frames (RunFrame) and activates new GameObjects.
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public static implicit operator bool(Object exists) => exists is not null;
}

public class GameObject : Object
{
    readonly List<Component> components = new();
    /// <summary>
    /// A new GameObject starts inactive here, unlike Unity, where it starts active.
    /// </summary>
    public bool activeSelf { get; private set; }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        if (component is MonoBehaviour behaviour) MonoBehaviour.behaviours.Add(behaviour);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        if (activeSelf == value) return;
        activeSelf = value;
        foreach (var behaviour in components.OfType<MonoBehaviour>())
            behaviour.Activate(value);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal static readonly List<MonoBehaviour> behaviours = new();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, double resumeAt)> coroutines = new();
    static double time;
    bool awoken, started;

    public static void RunFrame(float seconds)
    {
        time += seconds;
        // The enabled flag is not checked here, unlike Unity, which skips Start and Update for
        // disabled behaviours.
        foreach (var behaviour in behaviours.Where(behaviour => behaviour.gameObject.activeSelf))
        {
            if (!behaviour.started) behaviour.Send("Start");
            behaviour.started = true;
            behaviour.Send("Update");
        }
        foreach (var coroutine in coroutines.Where(coroutine => coroutine.resumeAt <= time).ToList())
            if (coroutines.Remove(coroutine)) Resume(coroutine.owner, coroutine.routine);
    }

    static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
            coroutines.Add((owner, routine, time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
    }

    internal void Activate(bool value)
    {
        if (value && !awoken) Send("Awake");
        awoken = true;
        if (!value) coroutines.RemoveAll(coroutine => coroutine.owner == this);
        Send(value ? "OnEnable" : "OnDisable");
    }

    void Send(string methodName) =>
        GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

    public void StartCoroutine(IEnumerator routine) => Resume(this, routine);

    public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));

    IEnumerator InvokeLater(string methodName, float time)
    {
        yield return new WaitForSeconds(time);
        Send(methodName);
    }

    public static void print(object message) => Debug.Log(message);
}

public record WaitForSeconds(float seconds);

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

public static class Application
{
    public static string identifier, lastOpenedURL;
    public static NetworkReachability internetReachability;

    /// <summary>
    /// Prints and records the URL instead of opening it, as Unity does.
    /// </summary>
    public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + (lastOpenedURL = url));
}

public class Texture2D : Object
{
    public int width, height;

    public Texture2D(int width, int height) => (this.width, this.height) = (width, height);

    public bool LoadImage(byte[] data)
    {
        // Only a PNG header is read, for the size, unlike Unity, which decodes the pixels and also
        // accepts JPG.
        if (data == null || data.Length < 24 || !data.AsSpan(1, 3).SequenceEqual("PNG"u8)) return false;
        (width, height) = (data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]);
        return true;
    }
}

public class Sprite : Object
{
    public Texture2D texture;
    public Rect rect;

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { texture = texture, rect = rect };
}

public record struct Rect(float x, float y, float width, float height);

public record struct Vector2(float x, float y);

public class Animation : Behaviour
{
    public string playing;
    public void Play(string animation) => playing = animation;
}
