/*
 * Fills one chat bubble's avatar, name, date and text; a null avatar keeps the sprite the prefab
 * already shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMessage : MonoBehaviour
{
    public Image avatar;
    public Text nickname;
    public Text message;
    public Text date;

    public void SetMessageInfo(Sprite avatar,string nickname,string date, string message)
    {
        if(avatar != null)
            this.avatar.sprite = avatar;
        this.nickname.text = nickname;
        this.date.text = date;
        this.message.text = message;
    }
}
