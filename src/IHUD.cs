/*
 * Base class for HUD panels. It finds the SwipeManager for subclasses and, every 15 seconds, takes
 * the current background from UIManager. An active panel fades bg1 out, swaps the sprite and fades
 * it back in. An inactive panel swaps at once, and disabling a panel snaps it to the latest sprite
 * at alpha 0.12.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IHUD : MonoBehaviour
{
    protected SwipeManager swipeManager;

    public Image bg1;
    private CanvasGroup bg1cg;
    private Sprite tempSprite;
    private float animTime = 1f;

    public virtual void Awake()
    {
        swipeManager = FindObjectOfType<SwipeManager>();
        if (bg1)
        {
            bg1cg = bg1.GetComponent<CanvasGroup>();
        }
        // The first background check happens after roughly one frame's time, then repeats every 15
        // seconds.
        InvokeRepeating("ChangeBG",Time.deltaTime, 15f);
    }

    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }

    private void ChangeBG()
    {
        if(bg1 != null)
        {
            tempSprite = UIManager.instance.GetCurrentBackground();
            if (gameObject.activeSelf)
            {
                StartCoroutine(GraphicChangeAnim());
            }
            else
            {
                SetBackground();
            }
        }
    }

    private void OnDisable()
    {
        SetBackground();
    }

    private void SetBackground()
    {
        // Does nothing until a background sprite has been fetched at least once.
        if (tempSprite)
        {
            bg1cg.alpha = 0.12f;
            bg1.sprite = tempSprite;
        }
    }

    private IEnumerator GraphicChangeAnim()
    {
        float startTime = Time.time;
        // Each fade phase lasts animTime (1 s) and ends on a time check, so its last alpha can
        // stop short of the target; the final SetBackground sets 0.12 exactly.
        while (Time.time < startTime + animTime)
        {
            bg1cg.alpha = Mathfx.Coserp(.12f, 0f, (Time.time - startTime) / animTime);
            yield return null;
        }
        
        startTime = Time.time;
        bg1.sprite = tempSprite;
        while (Time.time < startTime + animTime)
        {
            bg1cg.alpha = Mathfx.Coserp(0f, .12f, (Time.time - startTime) / animTime);
            yield return null;
        }
        SetBackground();
    }
}
