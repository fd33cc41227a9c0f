/*
 * Stores an int array as one comma-joined string, {3, 5} as "3,5", and parses it back.
 */
using System;
using UnityEngine;

public class PlayerPrefsX
{
    public static void SetIntArray(string key, int[] intArray)
    {
        PlayerPrefs.SetString(key, string.Join(",", intArray));
    }

    public static int[] GetIntArray(string key)
    {
        return Array.ConvertAll(PlayerPrefs.GetString(key).Split(','), int.Parse);
    }
}
