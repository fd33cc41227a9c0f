/*
 * While the chat window is open, this asks the server for messages every 15 seconds. ServerManager
 * calls back into RefreshChat with the parsed list, which rebuilds every bubble from scratch. The
 * player's own messages use the "whitechat" prefab labelled "YOU"; others use "blackchat" with the
 * sender's cached name and avatar. SendChatMessage posts typed text through ServerManager and
 * clears the field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChatScreen : SwipableScreen
{
    private bool isActive = false;

    public Transform chatHolder;

    public Image myPlayerAvatar;

    public static ChatScreen instance { get; private set; }

    /// <summary>
    /// Each true call schedules another 15-second repeat, while false cancels all of them at once.
    /// </summary>
    public void OpenChatWindow(bool state)
    {
        isActive = state;
        if(state)
        {
            // A delay of 0 makes the first poll happen immediately on opening.
            InvokeRepeating("RefreshChat", 0, 15f);
        }
        else
        {
            CancelInvoke("RefreshChat");
        }
    }

    private void RefreshChat()
    {
        ServerManager.instance.GetChatMessages();
    }

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public void SendChatMessage(InputField message)
    {
        // Empty input is ignored; the field is cleared once the send coroutine has been started.
        if(message.text != string.Empty)
        {
            ServerManager.instance.SendChatMessage(message.text);
            message.text = string.Empty;
        }
    }

    internal void RefreshChat(List<Message> msgs)
    {
        ClearOldMsgs();

        // Walks the list from last to first, so the last entry received becomes the first child of
        // chatHolder.
        for (int i = msgs.Count - 1; i >= 0; i--)
        {
            GameObject msg;
            Player p;
            if (msgs[i].userid == MyPlayerInfo.myPlayer.ID)
            {
                msg = Instantiate((Resources.Load("whitechat") as GameObject));
                p = MyPlayerInfo.myPlayer;
            }
            else
            {
                msg = Instantiate((Resources.Load("blackchat") as GameObject));
                p = ServerManager.instance.GetPlayerData(msgs[i].userid);
            }
            
            msg.transform.SetParent(chatHolder);

            msg.transform.position = Vector2.zero;
            msg.transform.rotation = Quaternion.identity;
            msg.transform.localScale = Vector3.one;
            ChatMessage myMsg = msg.GetComponent<ChatMessage>();

            // Senders missing from ServerManager's profile cache, for example after a failed
            // lookup, are dropped, and the bubble already created is destroyed.
            if(p == null)
            {
                Destroy(msg);
                continue;
            }
            string nick = msgs[i].userid == MyPlayerInfo.myPlayer.ID ? "YOU" : p.Name;

            myMsg.SetMessageInfo(p.Avatar, nick, msgs[i].date, msgs[i].desc);
        }
        // Waits about one frame so the Destroy calls on old bubbles, which Unity applies at the
        // end of the frame, have taken effect before the scroll width is recomputed.
        Invoke("RefreshScrollRect", Time.deltaTime);
    }

    private void RefreshScrollRect()
    {
        chatHolder.SendMessage("RefreshDynamicScrollWidth");
    }

    private void ClearOldMsgs()
    {
        foreach (Transform item in chatHolder)
        {
            Destroy(item.gameObject);
        }
    }

    public void SetMyAvatar()
    {
        myPlayerAvatar.sprite = MyPlayerInfo.myPlayer.Avatar;
    }
}
