/*
 * Info screen that opens an external page in Polish or English according to
 * LocalizationManager.isPL, and publishes itself as instance after the base setup.
 */
using UnityEngine;

public class ElrodorINFO : SwipableScreen
{

    public static ElrodorINFO instance { get; private set; }
    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public void OpenElrodorSite()
    {
        if (LocalizationManager.isPL)
        {
            Application.OpenURL("http://festival-pl.example/2016/");
        }
        else
        {
            Application.OpenURL("http://festival-en.example/2016/");
        }
    }
}
