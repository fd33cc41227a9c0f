/*
 * On wake picks Polish if the system language is Polish, else English, and sets isPL, the two
 * server messages and the SmartLocalization language to match.
 */
using SmartLocalization;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    public static bool isPL;

    public static string serverLogin;
    public static string serverNetworkProblem;

    private void Awake()
    {
        isPL = Application.systemLanguage == SystemLanguage.Polish;
        if (isPL)
        {
            serverLogin = "Ten login jest już zajęty";
            serverNetworkProblem = "Brak połączenia z serwerem";
        }
        else
        {
            serverLogin = "This login is already taken";
            serverNetworkProblem = "No connection to the server";
        }
        LanguageManager.Instance.ChangeLanguage(isPL ? "pl" : "en");
    }
}
