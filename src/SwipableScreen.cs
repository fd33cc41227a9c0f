using UnityEngine;

/// <summary>
/// A screen that the swipe reaches; SwipeManager holds them in order.
/// </summary>
public class SwipableScreen : IHUD
{
}
