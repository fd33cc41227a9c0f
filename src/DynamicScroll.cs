using UnityEngine;

/// <summary>
/// On the chat's holder: sizes it to the messages it holds, so that its scroll reaches the newest.
/// </summary>
public class DynamicScroll : MonoBehaviour
{
    public void RefreshDynamicScrollWidth()
    {
        RectTransform holder = GetComponent<RectTransform>();
        float height = 0f;
        foreach (Transform message in transform)
        {
            height += message.GetComponent<RectTransform>().sizeDelta.y;
        }
        holder.sizeDelta = new Vector2(holder.sizeDelta.x, height);
    }
}
