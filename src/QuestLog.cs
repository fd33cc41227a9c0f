/*
 * A swipable screen that registers itself as instance on wake and shows the saved player's name
 * and avatar.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestLog : SwipableScreen
{
    public static QuestLog instance { get; private set; }

    public Text nickName;
    public Image avatar;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public void SetAvatarAndNickName()
    {
        nickName.text = MyPlayerInfo.myPlayer.Name;
        avatar.sprite = MyPlayerInfo.myPlayer.Avatar;
    }
}
