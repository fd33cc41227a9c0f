/*
 * Shows one quest and takes its answers. SetQuestInfo keeps the quest, fills title and description
 * in the chosen language, shows either the scan button or the answer fields and clears them.
 * CheckAnswers compares those fields with the quest's answers and, if enough match, completes the
 * quest and switches to the win screen; otherwise a popup gives the count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestScreen : IHUD
{
    public static QuestScreen instance { get; private set; }

    public Text title;
    public Text description;
    public GameObject scanButton;
    public GameObject answersPanel;
    public InputField[] answerFields;

    private Quest currentQuest;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public void SetQuestInfo(Quest quest)
    {
        currentQuest = quest;
        title.text = LocalizationManager.isPL ? quest.titlePL : quest.titleEN;
        description.text = LocalizationManager.isPL ? quest.descriptionPL : quest.desctiptionEN;
        scanButton.SetActive(quest.typeOfQuest == Quest.TypeOfQuest.scan);
        answersPanel.SetActive(quest.typeOfQuest == Quest.TypeOfQuest.answers);
        foreach (InputField field in answerFields)
        {
            field.text = string.Empty;
        }
    }

    /// <summary>
    /// Each distinct good answer counts once, whatever its case and the spaces around it.
    /// </summary>
    public void CheckAnswers()
    {
        HashSet<string> goodAnswers = new HashSet<string>();
        foreach (InputField field in answerFields)
        {
            string answer = field.text.Trim().ToLower();
            foreach (string goodAnswer in currentQuest.answers)
            {
                if (answer == goodAnswer.Trim().ToLower())
                {
                    // For quest 1 (needs 2), fields "elrond", " Elrond" and "" give the set
                    // {"elrond"}, so a count of 1.
                    goodAnswers.Add(answer);
                }
            }
        }

        // With that count of 1, the popup reads "Not enough good answers: 1 of 2" and the screen
        // stays.
        if (goodAnswers.Count < currentQuest.minNoOfGoodAnswers)
        {
            ServerManager.instance.messagePopup.ShowMessagePopup(LocalizationManager.isPL
                ? "Za mało dobrych odpowiedzi: " + goodAnswers.Count + " z " + currentQuest.minNoOfGoodAnswers
                : "Not enough good answers: " + goodAnswers.Count + " of " + currentQuest.minNoOfGoodAnswers);
            return;
        }

        // A quest is completed once, but an already completed quest still passes to the win
        // screen.
        if (!currentQuest.isCompleted)
        {
            currentQuest.CompleteQuest();
        }
        SetActive(false);
        WinScreen.instance.SetActive(true);
    }
}
