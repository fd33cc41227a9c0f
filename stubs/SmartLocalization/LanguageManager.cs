// Stand-in for SmartLocalization's LanguageManager, which can't be had here: it reads the project's
// language files, Language.CODE.txt beside the program, a `key=value` a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SmartLocalization;

public class LanguageManager
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
    public event ChangeLanguageEventHandler OnChangeLanguage;

    private static LanguageManager instance;
    private Dictionary<string, string> texts = new();

    public static LanguageManager Instance => instance ?? (instance = new LanguageManager());
    public static bool HasInstance => instance != null;

    public void ChangeLanguage(string languageCode)
    {
        texts = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Language." + languageCode + ".txt"))
            .Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => p[1].Trim());
        OnChangeLanguage?.Invoke(this);
    }

    public string GetTextValue(string key) => texts.TryGetValue(key, out string value) ? value : key;
}
