// Stand-in for the Unity engine, which can't be had here: the objects, components and player loop
// that the game's scripts call, with Unity's lifecycle (Awake, OnEnable, Start, Update, OnDisable,
// OnDestroy), coroutines, Invoke and SendMessage, in game time. Engine is what the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    /// <summary>
    /// Every Object, a component too, has its own name here, null unless set; in Unity a
    /// component's name is its GameObject's.
    /// </summary>
    public string name;
    internal bool destroyed;
    internal static readonly List<Object> pendingDestroy = new();

    public static implicit operator bool(Object o) => o is not null && !o.destroyed;

    internal Object Copy() => (Object)MemberwiseClone();

    /// <summary>
    /// Objects are queued and destroyed at the end of Engine.Tick, where each is taken as a
    /// GameObject; Unity's Destroy also takes a component.
    /// </summary>
    public static void Destroy(Object o) => pendingDestroy.Add(o);

    /// <summary>
    /// Only a GameObject is cloned here; Unity's Instantiate also clones a component with its
    /// object and returns the copy's component.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object
    {
        var map = new Dictionary<Object, Object>();
        GameObject copy = (original as GameObject).Clone(null, map);
        foreach (Object o in map.Values)
            for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(o) is Object v && map.TryGetValue(v, out Object mapped))
                        f.SetValue(o, mapped);
        copy.Activate();
        return copy as T;
    }

    public static T FindObjectOfType<T>() where T : Object
    {
        return Engine.All().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }
}

public class GameObject : Object
{
    internal List<Component> components = new();
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        // Every object here gets a RectTransform; a new GameObject in Unity gets a plain
        // Transform.
        components.Add(new RectTransform { gameObject = this });
        Transform.roots.Add(transform);
    }

    public Transform transform => (Transform)components[0];
    public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Unlike Unity, adding a component calls neither Awake nor OnEnable, even on an active object;
    /// they come only when the object is next activated.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        if (value == activeSelf) return;
        bool was = activeInHierarchy;
        activeSelf = value;
        if (value) Activate();
        else if (was) Deactivate();
    }

    internal IEnumerable<GameObject> Subtree(bool includeInactive)
    {
        if (!includeInactive && !activeInHierarchy) yield break;
        yield return this;
        foreach (Transform child in transform.children.ToList())
            foreach (GameObject g in child.gameObject.Subtree(includeInactive)) yield return g;
    }

    internal void Activate()
    {
        if (!activeInHierarchy) return;
        foreach (Behaviour b in components.OfType<Behaviour>().ToList())
        {
            if (!b.awoken) { b.awoken = true; b.Call("Awake"); }
            if (!activeInHierarchy) return;
            if (b.enabled && !b.live) { b.live = true; b.Call("OnEnable"); }
        }
        foreach (Transform child in transform.children.ToList()) child.gameObject.Activate();
    }

    internal void Deactivate()
    {
        foreach (Transform child in transform.children.ToList())
            if (child.gameObject.activeSelf) child.gameObject.Deactivate();
        foreach (Behaviour b in components.OfType<Behaviour>().ToList())
        {
            Coroutine.all.RemoveAll(c => c.owner == b);
            if (b.live) { b.live = false; b.Call("OnDisable"); }
        }
    }

    internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
    {
        GameObject copy = (GameObject)Copy();
        map[this] = copy;
        copy.components = components.Select(c => { Component cc = (Component)c.Copy(); cc.gameObject = copy; map[c] = cc; return cc; }).ToList();
        Transform t = copy.transform;
        t.children = new List<Transform>();
        t.parent = parent;
        t.Siblings.Add(t);
        foreach (Transform child in transform.children) child.gameObject.Clone(copy.transform, map);
        return copy;
    }

    internal void DestroyNow()
    {
        if (activeInHierarchy) Deactivate();
        foreach (GameObject g in Subtree(true).ToList())
            foreach (Component c in g.components)
            {
                if (c is Behaviour b && b.awoken) b.Call("OnDestroy");
                c.destroyed = true;
            }
        destroyed = true;
        transform.Siblings.Remove(transform);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive)
    {
        return gameObject.Subtree(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public void SendMessage(string methodName)
    {
        bool received = false;
        foreach (Behaviour b in gameObject.components.OfType<Behaviour>().ToList()) received |= b.Call(methodName);
        if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }
}

public class Behaviour : Component
{
    private bool isEnabled = true;
    internal bool awoken, live, started;
    private static readonly Dictionary<string, MethodInfo> methods = new();

    public bool enabled
    {
        get { return isEnabled; }
        set
        {
            isEnabled = value;
            if (!awoken || !gameObject.activeInHierarchy || live == value) return;
            live = value;
            Call(value ? "OnEnable" : "OnDisable");
        }
    }

    public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;

    // Calls the most derived method of that name, private ones too, as Unity calls its messages.
    internal bool Call(string method, params object[] args)
    {
        string key = GetType().FullName + "." + method + "/" + args.Length;
        if (!methods.TryGetValue(key, out MethodInfo m))
        {
            for (Type t = GetType(); m == null && t != null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            methods[key] = m;
        }
        if (m == null) return false;
        try { m.Invoke(this, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        return true;
    }
}

public class MonoBehaviour : Behaviour
{
    private class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }
    private static readonly List<Invocation> invocations = new();

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        Coroutine c = new Coroutine { routine = routine, owner = this };
        if (!gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
            c.done = true;
            return c;
        }
        c.Step();
        return c;
    }

    public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        invocations.Add(new Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
    }

    public void CancelInvoke(string methodName) => invocations.RemoveAll(i => i.owner == this && i.method == methodName);

    // Invokes go on while the object is inactive, and end with it.
    internal static void RunInvocations()
    {
        foreach (Invocation i in invocations.ToList())
        {
            if (!i.owner) { invocations.Remove(i); continue; }
            if (Time.time < i.at || !invocations.Contains(i)) continue;
            if (i.rate > 0f) i.at += i.rate; else invocations.Remove(i);
            i.owner.Call(i.method);
        }
    }

    internal static void Reset() => invocations.Clear();
}

public class YieldInstruction { }
public class WaitForEndOfFrame : YieldInstruction { }
public class WaitForSeconds : YieldInstruction
{
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class Coroutine : YieldInstruction
{
    internal static readonly List<Coroutine> all = new();
    internal IEnumerator routine;
    internal MonoBehaviour owner;
    internal bool done;
    private object wait;
    private float resumeAt;
    private int frame;

    internal void Step()
    {
        all.Remove(this);
        try { done = !routine.MoveNext(); }
        catch (Exception e) { Debug.LogException(e); done = true; }
        if (done) return;
        wait = routine.Current;
        frame = Time.frameCount;
        if (wait is WaitForSeconds w) resumeAt = Time.time + w.seconds;
        all.Add(this);
    }

    internal bool Ready()
    {
        if (Time.frameCount <= frame) return false;
        switch (wait)
        {
            case WaitForSeconds _: return Time.time >= resumeAt;
            case WWW www: www.Wait(); return true;
            case Coroutine c: return c.done;
            // WaitForEndOfFrame lands here and resumes in the next Tick; Unity resumes it at the
            // end of the same frame.
            default: return true;
        }
    }
}

public class Transform : Component, IEnumerable
{
    internal static readonly List<Transform> roots = new();
    internal List<Transform> children = new();
    public Transform parent { get; internal set; }
    /// <summary>
    /// position is a plain field, not joined with the parent's as Unity's world position is.
    /// </summary>
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 localScale = Vector3.one;

    internal List<Transform> Siblings => parent is null ? roots : parent.children;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

    public void SetParent(Transform newParent)
    {
        bool was = gameObject.activeInHierarchy;
        Siblings.Remove(this);
        parent = newParent;
        Siblings.Add(this);
        if (was && !gameObject.activeInHierarchy) gameObject.Deactivate();
        else if (!was) gameObject.Activate();
    }

    public void SetSiblingIndex(int index)
    {
        List<Transform> siblings = Siblings;
        siblings.Remove(this);
        siblings.Insert(Math.Min(index, siblings.Count), this);
    }

    public void SetAsFirstSibling() => SetSiblingIndex(0);
}

public class RectTransform : Transform
{
    public Vector2 sizeDelta;
    public Vector2 pivot = new(0.5f, 0.5f);

    /// <summary>
    /// Corners come from sizeDelta and pivot alone; Unity's come from the rect, which matches
    /// sizeDelta only when the anchors meet at one point.
    /// </summary>
    public void GetLocalCorners(Vector3[] corners)
    {
        float x = -pivot.x * sizeDelta.x, y = -pivot.y * sizeDelta.y;
        corners[0] = new Vector3(x, y, 0f);
        corners[1] = new Vector3(x, y + sizeDelta.y, 0f);
        corners[2] = new Vector3(x + sizeDelta.x, y + sizeDelta.y, 0f);
        corners[3] = new Vector3(x + sizeDelta.x, y, 0f);
    }
}

// The player loop, as the host runs it.
public static class Engine
{
    public static IEnumerable<GameObject> All()
    {
        return Transform.roots.ToList().SelectMany(t => t.gameObject.Subtree(true));
    }

    public static void Tick()
    {
        Time.time += Time.deltaTime;
        Time.frameCount++;
        List<Behaviour> behaviours = All().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().ToList();
        foreach (Behaviour b in behaviours.Where(b => !b.started))
            if (b.isActiveAndEnabled) { b.started = true; b.Call("Start"); }
        foreach (Behaviour b in behaviours.Where(b => b.started))
            if (b.isActiveAndEnabled) b.Call("Update");
        MonoBehaviour.RunInvocations();
        foreach (Coroutine c in Coroutine.all.ToList())
        {
            if (!c.owner || !c.owner.gameObject.activeInHierarchy) Coroutine.all.Remove(c);
            else if (Coroutine.all.Contains(c) && c.Ready()) c.Step();
        }
        foreach (Object o in Object.pendingDestroy.ToList())
        {
            Object.pendingDestroy.Remove(o);
            ((GameObject)o).DestroyNow();
        }
    }

    public static void Broadcast(string message, params object[] args)
    {
        foreach (Behaviour b in All().SelectMany(g => g.components).OfType<Behaviour>().ToList()) b.Call(message, args);
    }

    // Unloads the scene, as a new start of the app would find it.
    public static void Reset()
    {
        foreach (Transform t in Transform.roots.ToList()) t.gameObject.DestroyNow();
        Coroutine.all.Clear();
        Object.pendingDestroy.Clear();
        MonoBehaviour.Reset();
        Resources.assets.Clear();
        Time.time = 0f;
        Time.frameCount = 0;
    }
}
