/*
 * Intro screen shown after a new account. Next opens the quest screen on the first entry of
 * QuestManager's list, and showing the screen turns swiping back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreQuestScreen : IHUD {

    public static PreQuestScreen instance { get; private set; }
    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public void OnNext()
    {
        SetActive(false);
        QuestScreen.instance.SetActive(true);
        QuestScreen.instance.SetQuestInfo(QuestManager.instance.questList[0]);
    }

    private void OnEnable()
    {
        swipeManager.enabled = true;
    }
}
