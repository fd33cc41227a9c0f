/*
 * Popup panel that shows a text message until CloseWindow is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePopup : IHUD {

    public Text popupText;

    public void ShowMessagePopup(string text)
    {
        SetActive(true);
        popupText.text = text;
    }

    public void CloseWindow()
    {
        SetActive(false);
    }
}
