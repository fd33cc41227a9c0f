using UnityEngine;

/// <summary>
/// A screen that the swipe reaches; SwipeManager holds them in order. Swiping is on while one is shown.
/// </summary>
public class SwipableScreen : IHUD
{
    private void OnEnable()
    {
        swipeManager.enabled = true;
    }
}
