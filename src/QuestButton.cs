/*
 * Button for one quest in the quest log. Clicking hides the log and opens the quest screen for its
 * quest, and DoQuest restyles the button as finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestButton : MonoBehaviour
{

    [SerializeField]
    private Button btn;
    private Image buttonImage;
    private Text questDesctription;

    private Quest myQuest;


    private void Awake()
    {
        // Replaces any serialized btn value with this object's own Button.
        btn = GetComponent<Button>();
        buttonImage = GetComponent<Image>();
        questDesctription = GetComponentInChildren<Text>();
    }

    public void DoQuest()
    {
        buttonImage.sprite = Resources.Load<Sprite>("donequest");
        questDesctription.color = Color.black;
    }

    public void SetQuestDesccription(string desc)
    {
        questDesctription.text = desc;
    }

    public void SetMyQuest(Quest q)
    {
        myQuest = q;
        // Each call adds another click listener, so calling it twice makes one click run
        // OpenQuestScreen twice.
        SetButtonAction();
    }

    private void SetButtonAction()
    {
        btn.onClick.AddListener(OpenQuestScreen);
    }
    private void OpenQuestScreen()
    {
        QuestLog.instance.SetActive(false);
        QuestScreen.instance.SetActive(true);
        QuestScreen.instance.SetQuestInfo(myQuest);
    }

    public bool IsMyQuestComplete()
    {
        // Reads the quest's flag directly; before SetMyQuest myQuest is null.
        return myQuest.isCompleted;
    }
}
