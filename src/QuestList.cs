/*
 * Builds the quest log from a per-device quest order. The order is generated once, saved through
 * PlayerPrefsX under "questorder" and reloaded on later runs. InitQuestList labels and wires each
 * button, shows the first three and replays saved progress. Completing a quest restores button
 * order and reveals the next hidden button, with the last button held back until all others are
 * done. ListUp and ListDown rotate the visible buttons like a scrolling list.
 */
using UnityEngine;

public class QuestList : MonoBehaviour
{
    public QuestButton[] questButtons;

    [SerializeField]
    private int[] questOrder;

    private void Awake()
    {
        if (PlayerPrefs.HasKey("questorder"))
        {
            questOrder = PlayerPrefsX.GetIntArray("questorder");
        }
        else
        {
            GenerateQuestOrder();
        }
    }

    private void GenerateQuestOrder()
    {
        // Starts from identity order and swaps only middle positions, because integer Random.Range
        // excludes its upper bound and i and randomIndex stay within 1..Length-2. With 5 quests,
        // quests 1–3 are shuffled while quest 0 stays first and quest 4 last.
        questOrder = new int[QuestManager.instance.questList.Length];
        for (int i = 0; i < questOrder.Length; i++)
        {
            questOrder[i] = i;
        }
        for (int i = 1; i < questOrder.Length-1; i++)
        {
            int tempInt = questOrder[i];

            int randomIndex = Random.Range(i, questOrder.Length-1);
            questOrder[i] = questOrder[randomIndex];
            questOrder[randomIndex] = tempInt;
        }

        PlayerPrefsX.SetIntArray("questorder", questOrder);
    }


    public void InitQuestList()
    {
        for (int i = 0; i < questButtons.Length; i++)
        {
            // Buttons and saved order entries are paired by index, so there can be no more buttons
            // than order entries.
            int ID = questOrder[i];
            Quest thisQuest = QuestManager.instance.questList[ID];

            string q = LocalizationManager.isPL ? thisQuest.titlePL : thisQuest.titleEN;
            questButtons[i].SetQuestDesccription((i + 1) + ".  " + q);
            thisQuest.RegisterCompleteCallback(questButtons[i].DoQuest);
            // ReorderChildren is registered before ShowNextQuest, so sibling index matches button
            // index when the next child is picked.
            thisQuest.RegisterCompleteCallback(ReorderChildren);
            thisQuest.RegisterCompleteCallback(ShowNextQuest);
            questButtons[i].SetMyQuest(thisQuest);
        }

        for (int i = 3; i < questButtons.Length; i++)
        {
            questButtons[i].gameObject.SetActive(false);
        }

        // Must come after the callbacks are registered: replaying saved completions fires them,
        // which marks finished buttons and reveals further ones.
        QuestManager.instance.CheckQuestsStatus();
    }

    public void ListDown()
    {
        int childs = GetActiveChildCount();
        // Only rotates when more than four are visible. With 6 visible, child 0 moves to index 5,
        // the last visible slot, leaving hidden buttons after it.
        if (childs > 4)
        {
            Transform obj = transform.GetChild(0);
            obj.SetSiblingIndex(childs - 1);
        }
    }

    public void ListUp()
    {
        int childs = GetActiveChildCount();
        if (childs > 4)
        {
            Transform obj = transform.GetChild(childs - 1);
            obj.SetAsFirstSibling();
        }
    }

    private void ReorderChildren()
    {
        for (int i = 0; i < questButtons.Length; i++)
        {
            questButtons[i].transform.SetSiblingIndex(i);
        }
    }


    private int GetActiveChildCount()
    {
        int result = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                result++;
            }
        }
        return result;
    }
    private void ShowNextQuest()
    {
        int childs = GetActiveChildCount();
        // Visible buttons are the leading children, so index childs is the next hidden one;
        // nothing happens once all are shown.
        if (childs < transform.childCount)
        {
            if (childs == transform.childCount - 1)
            {
                if (CheckIfOtherQuestsCompleted())
                {
                    transform.GetChild(childs).gameObject.SetActive(true);
                }
                else
                {
                    return;
                }
            }
            else
            {
                transform.GetChild(childs).gameObject.SetActive(true);
            }
        }
    }

    private bool CheckIfOtherQuestsCompleted()
    {
        // Stops before the last button, since that is the one being gated.
        for (int i = 0; i < questButtons.Length-1; i++)
        {
            if(!questButtons[i].IsMyQuestComplete())
                return false;
        }
        return true;
    }

}
