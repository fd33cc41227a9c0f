using UnityEngine;

public class QuestManager : MonoBehaviour
{
    public Quest[] questList;

    public static QuestManager instance;
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Reads completion flags by array index. Each saved completion fires the quest's callbacks
    /// again.
    /// </summary>
    public void CheckQuestsStatus()
    {
        for (int i = 0; i < questList.Length; i++)
        {
            if (PlayerPrefs.GetInt("quest" + i) == 1)
                questList[i].CompleteQuest();
        }
    }

    internal int GetCompleteQuestNumber()
    {
        int result = 0;
        for (int i = 0; i < questList.Length; i++)
        {
            if (questList[i].isCompleted)
                result++;
        }
        return result;
    }
}
