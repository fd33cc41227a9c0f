// Stand-in for the Unity engine: its value types and the static services the game calls (time,
// random, log, application, player preferences kept in a file, resources the host registers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0f, 0f);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 one => new Vector3(1f, 1f, 1f);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Quaternion
{
    public static Quaternion identity => new Quaternion();
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color black => new Color(0f, 0f, 0f);
    public static Color white => new Color(1f, 1f, 1f);
}

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public static class Mathf
{
    public const float PI = (float)Math.PI;
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    public static float Abs(float f) => Math.Abs(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
}

// Game time: each frame adds a fixed step.
public static class Time
{
    public static float time { get; internal set; }
    public static int frameCount { get; internal set; }
    public static float deltaTime => 1f / 30f;
}

public static class Random
{
    private static readonly System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
    public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
}

public enum SystemLanguage { English, Polish }

public static class Application
{
    public static SystemLanguage systemLanguage
    {
        // Unity reports the device's language; here it comes from LANG, where any value starting
        // with pl gives Polish and anything else, unset included, gives English.
        get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("pl") ? SystemLanguage.Polish : SystemLanguage.English; }
    }

    // The phone's browser: the address is printed.
    public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
}

// Kept in the file that PLAYERPREFS names (PlayerPrefs.txt by default), a key and its value a line.
public static class PlayerPrefs
{
    private static string FileName => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";

    private static Dictionary<string, string> Load()
    {
        if (!File.Exists(FileName)) return new Dictionary<string, string>();
        return File.ReadAllLines(FileName).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
    }

    /// <summary>
    /// Each set reads and rewrites the whole file, so the value is on disk at once; Unity keeps
    /// changes in memory until PlayerPrefs.Save or quitting.
    /// </summary>
    public static void SetString(string key, string value)
    {
        Dictionary<string, string> prefs = Load();
        prefs[key] = value;
        File.WriteAllLines(FileName, prefs.Select(p => p.Key + "\t" + p.Value));
    }

    public static string GetString(string key) => Load().TryGetValue(key, out string v) ? v : "";
    public static void SetInt(string key, int value) => SetString(key, value.ToString());
    public static int GetInt(string key) => int.TryParse(GetString(key), out int v) ? v : 0;
    public static bool HasKey(string key) => Load().ContainsKey(key);
}

public static class Resources
{
    internal static readonly Dictionary<string, Object> assets = new();

    // The host registers what the project's Resources folder would hold; a prefab leaves the scene.
    public static void Add(string path, Object asset)
    {
        if (asset is GameObject g) { g.transform.Siblings.Remove(g.transform); g.transform.parent = null; }
        assets[path] = asset;
    }

    public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;
    public static T Load<T>(string path) where T : Object { return Load(path) as T; }
}

public class SerializeField : Attribute { }

public class RequireComponent : Attribute
{
    /// <summary>
    /// The type is ignored; in Unity, adding a script with this attribute also adds the named
    /// component to its GameObject.
    /// </summary>
    public RequireComponent(Type type) { }
}
