// The start: builds the scene, then takes the user's input as typed commands, one a line
// (README lists them), running the player loop as the phone would between them.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vuforia;

public static class Commands
{
    /// <summary>
    /// Each line of input is one command until input ends; a command that throws prints only its
    /// message, and the loop goes on to the next line.
    /// </summary>
    public static void Main()
    {
        Scene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try { Run(line); }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }
    }

    /// <summary>
    /// Runs count frames of the player loop, each Engine.Tick moving game time on by
    /// Time.deltaTime.
    /// </summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Tick();
        }
    }

    // The first object of that name that is shown, else the first of that name.
    public static GameObject Find(string name)
    {
        GameObject[] named = Engine.All().Where(g => g.name == name).ToArray();
        return named.FirstOrDefault(g => g.activeInHierarchy) ?? named.FirstOrDefault();
    }

    public static void Run(string line)
    {
        // Splits into at most three parts, so what follows the target stays whole: "type Login Ann
        // Lee" gives type, Login and "Ann Lee".
        string[] words = line.Trim().Split(' ', 3);
        GameObject target = words.Length > 1 ? Find(words[1]) : null;
        bool onShown = words[0] == "type" || words[0] == "click";
        // type and click need their target shown; see and lose need only that it exists, so a
        // target under a hidden parent can still be tracked; other commands pass this check.
        if ((onShown || words[0] == "see" || words[0] == "lose") && (target == null || onShown && !target.activeInHierarchy))
        {
            Console.WriteLine("not shown: " + line);
            return;
        }
        switch (words[0])
        {
            case "type":
            case "click":
                // A target without an InputField, or without a Button, is left alone; "type Login"
                // with no text empties the field.
                if (words[0] == "type") target.GetComponent<InputField>()?.text = words.Length > 2 ? words[2] : "";
                else target.GetComponent<Button>()?.onClick.Invoke();
                break;
            case "swipe":
                SwipeManager swipe = UnityEngine.Object.FindObjectOfType<SwipeManager>();
                if (swipe.isActiveAndEnabled)
                {
                    // The drag starts at the middle of a 480-wide screen and ends 200 to the left
                    // for "left" and 200 to the right for any other word, so it always counts as
                    // horizontal.
                    swipe.OnEndDrag(new PointerEventData { pressPosition = new Vector2(240f, 400f), position = new Vector2(words[1] == "left" ? 40f : 440f, 400f) });
                }
                break;
            case "see":
            case "lose":
                target.GetComponent<TrackableBehaviour>().SetStatus(words[0] == "see" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
                break;
            case "camera":
                // Substring(7) drops "camera " so the rest, spaces included, is passed on.
                UnityEngine.Screen.ShowPicture(line.Trim().Substring(7));
                break;
            case "wait":
                // Seconds are divided by Time.deltaTime and rounded; were deltaTime 0.05, "wait
                // 1.5" would run 30 frames. It returns early because those frames are the wait
                // itself.
                Frames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.deltaTime));
                return;
            case "pause":
            case "resume":
                // pause sends OnApplicationPause(true) and OnApplicationFocus(false); resume sends
                // the opposite pair.
                Engine.Broadcast("OnApplicationPause", words[0] == "pause");
                Engine.Broadcast("OnApplicationFocus", words[0] == "resume");
                break;
            case "show":
                // Only prints, so no frames follow.
                Show(Scene.canvas, "");
                return;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        // Ten frames after each acting command let the Start, Update, invokes and coroutines it
        // set going run before the next line is read.
        Frames(10);
    }

    private static void Show(Transform t, string indent)
    {
        GameObject go = t.gameObject;
        // An object hidden by its own flag is skipped with everything below it, as are the bg1
        // backgrounds.
        if (!go.activeSelf || go.name == "bg1") return;
        string line = indent + go.name;
        if (go.GetComponent<Text>() is Text text) line += ": " + text.text;
        if (go.GetComponent<InputField>() is InputField field) line += " [" + field.text + "]";
        // Only a set sprite is listed; one with no name shows as photo.
        if (go.GetComponent<Image>() is Image image && image.sprite) line += " <" + (image.sprite.name ?? "photo") + ">";
        Console.WriteLine(line);
        foreach (Transform child in t)
        {
            Show(child, indent + "  ");
        }
    }
}
