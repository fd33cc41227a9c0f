/*
 * Quest data edited in the inspector, with Polish and English texts and answer settings.
 * CompleteQuest marks the quest done, saves "quest"+_id = 1 in PlayerPrefs and runs every
 * registered callback.
 */
using UnityEngine;
[System.Serializable]
public class Quest
{
    public enum TypeOfQuest
    {
        scan = 0,
        answers = 1,
    }

    public string titlePL;
    public TypeOfQuest typeOfQuest;
    public int _id;
    public string descriptionPL;

    public string titleEN;
    public string desctiptionEN;
    public string[] answers;
    public int minNoOfGoodAnswers;

    public bool isCompleted;

    System.Action CompleteCallback;

    public void RegisterCompleteCallback(System.Action callback)
    {
        // Callbacks accumulate, so one registered twice runs twice.
        CompleteCallback += callback;
    }

    public void CompleteQuest()
    {
        isCompleted = true;
        // QuestManager reads progress back by array index, so _id must equal the quest's index in
        // questList.
        PlayerPrefs.SetInt("quest" + _id, 1);
        if(CompleteCallback != null)
        {
            CompleteCallback();
        }
    }
}
