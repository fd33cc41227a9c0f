using UnityEngine;

public class Mathfx
{
    /// <summary>
    /// Cosine ease-in from start to end as value goes from 0 to 1.
    /// </summary>
    public static float Coserp(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, 1.0f - Mathf.Cos(value * Mathf.PI * 0.5f));
    }
}
