/*
 * Full-screen loading panel that shows a message with animated dots and hides again. Its own Awake
 * replaces IHUD.Awake without calling it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loader : IHUD
{
    private LoadingAnimation loadingAnimation;

    private void Awake()
    {
        loadingAnimation = GetComponentInChildren<LoadingAnimation>();
    }

    public void ShowLoader(string msg)
    {
        gameObject.SetActive(true);
        loadingAnimation.SetLoaderMessage(msg);
    }

    public void HideLoader()
    {
        SetActive(false);
    }
}
