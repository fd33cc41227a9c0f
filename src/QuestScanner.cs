using UnityEngine;

public class QuestScanner : IHUD
{
    public static QuestScanner instance { get; private set; }

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    /// <summary>
    /// A target seen counts only while the scanner is shown, and only for a quest not completed yet.
    /// </summary>
    public void TryUnlockQuest(int questID)
    {
        Quest quest = QuestManager.instance.questList[questID];
        if (gameObject.activeSelf && !quest.isCompleted)
        {
            quest.CompleteQuest();
            SetActive(false);
            WinScreen.instance.SetActive(true);
        }
    }
}
