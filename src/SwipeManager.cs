/*
 * Moves between neighbouring screens on a horizontal drag: a drag to the left shows the next
 * screen in screens, to the right the previous, and the chat is opened or closed as it is entered
 * or left.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeManager : MonoBehaviour, IEndDragHandler
{
    public SwipableScreen[] screens;

    public void OnEndDrag(PointerEventData eventData)
    {
        Vector2 drag = eventData.position - eventData.pressPosition;
        if (Mathf.Abs(drag.x) > Mathf.Abs(drag.y))
        {
            Swipe(drag.x < 0 ? 1 : -1);
        }
    }

    private void Swipe(int direction)
    {
        int current = System.Array.FindIndex(screens, s => s.gameObject.activeSelf);
        int next = current + direction;
        // Nothing happens when no screen is shown or at either end; there is no wrap.
        if (current < 0 || next < 0 || next >= screens.Length)
        {
            return;
        }

        screens[current].SetActive(false);
        screens[next].SetActive(true);
        if (screens[current] == ChatScreen.instance)
        {
            ChatScreen.instance.OpenChatWindow(false);
        }
        if (screens[next] == ChatScreen.instance)
        {
            ChatScreen.instance.OpenChatWindow(true);
        }
    }
}
