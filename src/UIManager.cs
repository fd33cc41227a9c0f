/*
 * On start fills the quest list and hides every screen, then shows account creation if no player
 * was loaded, else the quest log with the player's name and avatar.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public Sprite[] backgrounds;
    public QuestList questList;
    public IHUD[] screens;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        questList.InitQuestList();

        foreach (IHUD screen in screens)
        {
            screen.SetActive(false);
        }

        if (MyPlayerInfo.myPlayer == null)
        {
            CreateAccountScreen.instance.SetActive(true);
        }
        else
        {
            QuestLog.instance.SetActive(true);
            QuestLog.instance.SetAvatarAndNickName();
            ChatScreen.instance.SetMyAvatar();
        }
    }

    /// <summary>
    /// The background changes every 15 seconds.
    /// </summary>
    public Sprite GetCurrentBackground()
    {
        // At Time.time 40 with three sprites, 40/15 gives 2, so the third is shown.
        return backgrounds[(int)(Time.time / 15f) % backgrounds.Length];
    }
}
