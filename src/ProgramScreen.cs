/*
 * Screen that opens the program page in Polish or English depending on LocalizationManager.isPL;
 * it registers itself as the static instance after the base setup.
 */
using UnityEngine;

public class ProgramScreen : SwipableScreen
{

    public static ProgramScreen instance { get; private set; }
    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public void OnProgram()
    {
        if (LocalizationManager.isPL)
        {
            Application.OpenURL("http://festival-pl.example/2016/program/");
        }
        else
        {
            Application.OpenURL("http://festival-en.example/2016/program/");
        }
    }
}
