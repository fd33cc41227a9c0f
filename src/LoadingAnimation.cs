using UnityEngine;
using UnityEngine.UI;

public class LoadingAnimation : MonoBehaviour {
    private Text txt;
    private int j = 0;

    private string loadingText = string.Empty;

    private void Awake()
    {
        txt = GetComponent<Text>();

        InvokeRepeating("ChangeWriting", 0.33f, 0.33f);
    }

    private void ChangeWriting()
    {
        j %= 4;
        string msg = loadingText;


        for (int i = 0; i < j; i++)
        {
            msg += ". ";
        }

        txt.text = msg;
        j++;
    }

    public void SetLoaderMessage(string msg)
    {
        loadingText = msg;
        ChangeWriting();
    }
}
