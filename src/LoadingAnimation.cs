/*
 * Animates the loader text every 0.33 s by appending zero to three ". " groups, cycling "X", "X.
 * ", "X. . ", "X. . . ".
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingAnimation : MonoBehaviour {
    private Text txt;
    private int dotCount = 0;

    private string loadingText = string.Empty;

    private void Awake()
    {
        txt = GetComponent<Text>();

        InvokeRepeating("ChangeWriting", 0.33f, 0.33f);
    }

    private void ChangeWriting()
    {
        // The wrap happens before drawing, so dotCount is always 0 to 3 inside the loop.
        dotCount %= 4;
        string msg = loadingText;


        for (int i = 0; i < dotCount; i++)
        {
            msg += ". ";
        }

        txt.text = msg;
        dotCount++;
    }

    public void SetLoaderMessage(string msg)
    {
        loadingText = msg;
        // Redraws at once so a new message appears without waiting for the next tick.
        ChangeWriting();
    }
}
