/*
 * Runs the game end to end against the in-memory game server, one fresh server per test on a port
 * the system picks, with http_proxy, PLAYERPREFS and LANG set per test and console output
 * captured. Each test builds the scene through Scene.Build, drives it with host command strings
 * passed to Commands.Run (type, click, swipe, see, lose, wait, camera, pause, resume), then checks
 * components of found objects, the captured log and what the server holds, asked directly through
 * Ask. Environment variables, Console output and CameraDevice.Instance are shared by the whole
 * process, which is why parallel test runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using SkiaSharp;
using UnityEngine;
using UnityEngine.UI;
using static Vuforia.CameraDevice;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the server stand-in and the game as the README does, and plays through the host's commands.
public class GameTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the system choose a free port, and the address actually bound is read back from
    /// server.Urls; the Warning level silences the per-request information logs.
    /// </summary>
    private readonly WebApplication server = GameServer.Start(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
    private readonly StringWriter log = new();
    private readonly string picture = Path.GetTempFileName();

    public GameTests()
    {
        // WWW sends every request through this proxy and the server answers every path, so
        // whatever URL the game posts to ends up on this test's server.
        Environment.SetEnvironmentVariable("http_proxy", server.Urls.First());
        // A fresh, empty temp file per test, so saved preferences never carry over; PlayerPrefs
        // reads an empty file as holding no keys.
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        // Everything printed through Debug and Application.OpenURL lands here, and tests search
        // it.
        Console.SetOut(log);
        // A solid red picture that the camera command puts on screen; Red() later looks for it in
        // images.
        SKBitmap red = new(40, 40);
        red.Erase(SKColors.Red);
        File.WriteAllBytes(picture, red.Encode(SKEncodedImageFormat.Png, 100).ToArray());
    }

    public void Dispose() => server.StopAsync().Wait();

    private static void Run(params string[] commands) { foreach (string c in commands) Commands.Run(c); }
    private static T Get<T>(string name) => Commands.Find(name).GetComponent<T>();
    private static string Text(string name) => Get<Text>(name).text;
    private static bool Shown(string name) => Commands.Find(name).activeInHierarchy;
    private static Quest[] Quests => QuestManager.instance.questList;
    private static int[] Order => PlayerPrefsX.GetIntArray("questorder");
    /// <summary>
    /// One pixel counts as red when its red channel is above 240 and its green below 16; the margin
    /// lets copies that went through JPEG at quality 75 still pass.
    /// </summary>
    private static bool Red(string image) => Get<Image>(image).sprite.texture.bitmap.GetPixel(5, 5) is { Red: > 240, Green: < 16 };

    /// <summary>
    /// Signs up with no photo; the later clicks take the game past the screens that follow sign-up,
    /// and the tests that use this start from where they leave it.
    /// </summary>
    private static void SignUp(string name)
    {
        Scene.Build();
        Run("type Login " + name, "click Next", "click Next", "click Back");
    }

    /// <summary>
    /// Posts straight to the server as a multipart form like the one WWWForm builds, split on &amp;
    /// and then at each first =, so action=get_user&amp;id=1 sends two fields; values are not
    /// URL-decoded. The proxy is off because some tests point http_proxy at a dead port and still
    /// query the server.
    /// </summary>
    private string Ask(string fields)
    {
        MultipartFormDataContent form = new();
        foreach (string[] field in fields.Split('&').Select(f => f.Split('=', 2))) form.Add(new StringContent(field[1]), field[0]);
        using HttpClient client = new(new HttpClientHandler { UseProxy = false });
        return client.PostAsync(server.Urls.First(), form).Result.Content.ReadAsStringAsync().Result;
    }

    [Fact]
    public void CreateAccount()
    {
        Scene.Build(4f / 3f);
        Run("swipe left", "camera " + picture, "click PhotoButton");
        Assert.True(Shown("CreateAccountScreen"));
        Assert.True(Red("AvatarImage"));
        Run("click No");
        Assert.False(Shown("ConfirmAvatarScreen"));
        Run("click PhotoButton", "click Yes");
        Assert.False(Shown("PhotoButton"));
        Assert.True(Red("PlayerAvatar"));
        Run("type Login Ala", "click Next");
        Assert.StartsWith("L o a d i n g", Text("LoaderText"));
        Assert.False(Shown("Loader"));
        Assert.Equal("Ala", Text("NickName"));
        Assert.True(Red("Avatar"));
        Assert.True(Red("MyAvatar"));
        string[] user = Ask("action=get_user&id=1").Split("[@@]");
        Assert.Equal("Ala", user[0]);
        // The answer is name[@@]base64 photo; a second byte of 0xD8 follows the FF D8 marker that
        // starts a JPEG, so the avatar was uploaded as JPEG.
        Assert.Equal(0xD8, Convert.FromBase64String(user[1])[1]);
        Run("click Next");
        Assert.Equal("The dragon", Text("QuestTitle"));
    }

    [Fact]
    public void EmptyLoginSendsNothing()
    {
        Scene.Build();
        Run("click Next");
        Assert.Equal("Login nie może być pusty", Text("PopupText"));
        // -1 for id 1 means no insert_user reached the server.
        Assert.Equal("-1", Ask("action=get_user&id=1"));
        Run("click Close");
        Assert.False(Shown("MessagePopup"));
    }

    [Fact]
    public void TakenNameIsRefusedInTheLanguage()
    {
        Environment.SetEnvironmentVariable("LANG", "pl_PL.UTF-8");
        // Takes the name on the server first, so the game's own insert_user gets -1, because the
        // server refuses a name it already has.
        Ask("action=insert_user&name=Ala");
        Scene.Build();
        Run("type Login Ala", "click Next");
        Assert.Equal("Ten login jest już zajęty", Text("PopupText"));
        Assert.True(Shown("CreateAccountScreen"));
    }

    [Fact]
    public void NoServerSaysSo()
    {
        // Nothing is expected to listen on port 1, so the connection fails and WWW takes its error
        // from the exception instead of from an HTTP status.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1");
        Scene.Build();
        Run("type Login Ala", "click Next");
        Assert.Equal("No connection to the server", Text("PopupText"));
        Assert.False(Shown("Loader"));
        Assert.Null(MyPlayerInfo.myPlayer);
    }

    [Fact]
    public void ReturningPlayerOpensQuestLog()
    {
        Scene.Build();
        Run("camera " + picture, "click PhotoButton", "click Yes", "type Login Ala", "click Next");
        // Building again over the same preferences file acts as the next launch of the game.
        Scene.Build();
        Assert.True(Shown("QuestLog"));
        Assert.False(Shown("CreateAccountScreen"));
        Assert.Equal("Ala", Text("NickName"));
        Assert.True(Red("Avatar"));
    }

    [Fact]
    public void UpdateAccount()
    {
        SignUp("Ala");
        Run("click Profile", "type Login Ola", "camera " + picture, "click PhotoButton", "click Yes", "click Next");
        Assert.True(Shown("QuestLog"));
        Assert.Equal("Ola", Text("NickName"));
        // The rename keeps id 1 (update_user), and no second user is created.
        Assert.StartsWith("Ola[@@]", Ask("action=get_user&id=1"));
        Assert.Equal("-1", Ask("action=get_user&id=2"));
        Run("swipe left");
        Assert.True(Shown("ChatScreen"));
    }

    [Fact]
    public void FlipCamera()
    {
        Scene.Build();
        Run("click FrontCamera");
        Assert.Equal(CameraDirection.CAMERA_FRONT, Instance.direction);
        Assert.True(Instance.started);
        Run("click BackCamera");
        Assert.Equal(CameraDirection.CAMERA_DEFAULT, Instance.direction);
        Run("click FrontCamera", "type Login Ala", "click Next");
        // Signing up is expected to turn the camera back to the rear one even when the front one
        // was chosen.
        Assert.Equal(CameraDirection.CAMERA_DEFAULT, Instance.direction);
    }

    [Fact]
    public void QuestLogKeepsOrderAndCompletedQuests()
    {
        SignUp("Ala");
        int[] order = Order;
        // Order must be a permutation of 0 to 5 with the first and last entries fixed, so only the
        // middle four may move.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, order.OrderBy(i => i));
        Assert.Equal(0, order[0]);
        Assert.Equal(5, order[5]);
        // Labels are the position, a dot, two spaces and the English title.
        Assert.Equal("2.  " + Quests[order[1]].titleEN, Get<QuestButton>("Quest2").GetComponentInChildren<Text>().text);
        // Only three of the six buttons are shown at first.
        Assert.Equal(3, Quests.Count(q => Shown("Quest" + (Array.IndexOf(order, q._id) + 1))));
        // After the first quest is completed by scanning, a fourth button appears; after a rebuild
        // the order, the completion and the four shown buttons must all survive.
        Run("click Quest1", "click Scan", "see Target0", "click Back");
        Assert.Equal("donequest", Get<Image>("Quest1").sprite.name);
        Assert.Equal(Color.black, Get<QuestButton>("Quest1").GetComponentInChildren<Text>().color);
        Assert.True(Shown("Quest4"));
        Scene.Build();
        Assert.Equal(order, Order);
        Assert.True(Quests[0].isCompleted);
        Assert.Equal("donequest", Get<Image>("Quest1").sprite.name);
        Assert.True(Shown("Quest4"));
        Assert.False(Shown("Quest5"));
    }

    [Fact]
    public void LastQuestWaitsForAllOthersAndListRotates()
    {
        SignUp("Ala");
        Transform list = Commands.Find("QuestList").transform;
        // Completing the first four in display order shows the fifth button but not the sixth; the
        // sixth appears only once the fifth is done too.
        for (int i = 0; i < 4; i++) Quests[Order[i]].CompleteQuest();
        Assert.True(Shown("Quest5"));
        Assert.False(Shown("Quest6"));
        Run("click ListDown");
        // ListDown moves Quest1 from child index 0 to 4, and ListUp moves it back.
        Assert.Equal("Quest1", list.GetChild(4).gameObject.name);
        Run("click ListUp");
        Assert.Equal("Quest1", list.GetChild(0).gameObject.name);
        Quests[Order[4]].CompleteQuest();
        Assert.True(Shown("Quest6"));
    }

    [Fact]
    public void ScanQuest()
    {
        SignUp("Ala");
        Run("see Target0");
        // Seeing the target before the quest is opened and Scan pressed completes nothing.
        Assert.False(Quests[0].isCompleted);
        Run("click Quest1");
        Assert.Equal("Scan the dragon at the gate.", Text("Description"));
        Assert.False(Shown("Answers"));
        Run("click Scan", "see Target0");
        Assert.True(Get<Renderer>("Model").enabled && Get<Collider>("Model").enabled && Get<Animation>("Target0").isPlaying);
        Assert.True(Quests[0].isCompleted);
        Assert.True(Shown("WinScreen"));
        Run("lose Target0");
        Assert.Contains("Trackable Target0 found", log.ToString());
        Assert.False(Get<Renderer>("Model").enabled || Get<Collider>("Model").enabled);
        // A repeat scan of an already completed quest is expected to leave the scanner shown.
        Run("click Back", "click Quest1", "click Scan", "see Target0");
        Assert.True(Shown("QuestScanner"));
    }

    [Fact]
    public void AnswerQuest()
    {
        SignUp("Ala");
        // Invokes the listeners of quest 1's button directly, found by where quest 1 sits in the
        // order.
        Get<Button>("Quest" + (Array.IndexOf(Order, 1) + 1)).onClick.Invoke();
        Assert.Equal("Name two elves.", Text("Description"));
        Assert.False(Shown("Scan"));
        // Answer1 and Answer2 both name Elrond in different case and spacing yet count as one good
        // answer, and Gandalf counts as none, giving 1 of 2.
        Run("type Answer1  elrond ", "type Answer2 ELROND", "type Answer3 Gandalf", "click Check");
        Assert.Equal("Not enough good answers: 1 of 2", Text("PopupText"));
        Assert.False(Quests[1].isCompleted);
        // Replacing the repeat with arwena brings the good answers to two.
        Run("type Answer2 arwena ", "click Check");
        Assert.True(Quests[1].isCompleted);
        Assert.True(Shown("WinScreen"));
        Run("click Back");
        Assert.True(Shown("QuestLog"));
    }

    [Fact]
    public void Tips()
    {
        SignUp("Ala");
        CanvasGroup tip = Get<CanvasGroup>("Tip"), solve = Get<CanvasGroup>("Solve");
        int fades = 0;
        for (int i = 0; i < 40; i++)
        {
            // After opening the tip and waiting 8.5 s, Solve is sometimes fully shown and Tip
            // hidden; over 40 tries this must happen between 1 and 25 times, so it is random.
            // Closing must always reset both groups.
            Run("click TipButton", "wait 8.5");
            if (solve.alpha > 0.99f && tip.alpha < 0.01f) fades++;
            Run("click TipClose");
            Assert.True(tip.alpha == 1f && solve.alpha == 0f);
        }
        Assert.InRange(fades, 1, 25);
        // With every quest done, the tip button shows the Gratz group instead.
        foreach (Quest q in Quests) q.isCompleted = true;
        Run("click TipButton");
        Assert.Equal(1f, Get<CanvasGroup>("Gratz").alpha);
    }

    [Fact]
    public void CameraFocusFallsBackAndIsChosenAgainOnResume()
    {
        Instance.focusModes.Remove(FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        Scene.Build();
        // SetFocusMode refuses modes missing from focusModes, so without continuous autofocus the
        // game settles for trigger-auto; with that removed too, resume falls back to normal.
        Assert.Equal(FocusMode.FOCUS_MODE_TRIGGERAUTO, Instance.focusMode);
        Instance.focusModes.Remove(FocusMode.FOCUS_MODE_TRIGGERAUTO);
        Run("pause", "resume");
        // Restored before the assert, so a failure still leaves the shared CameraDevice.Instance
        // with every mode for later tests.
        Instance.focusModes = new(Enum.GetValues<FocusMode>());
        Assert.Equal(FocusMode.FOCUS_MODE_NORMAL, Instance.focusMode);
    }

    [Fact]
    public void ReadChat()
    {
        // Bob is user 1, so Ala becomes user 2; the message from user 9, who doesn't exist, must
        // be left out, and Ala's own message shows as YOU.
        Ask("action=insert_user&name=Bob");
        Ask("action=sent_message&user_id=1&desc=Hi&date=10:00");
        Ask("action=sent_message&user_id=9&desc=Ghost&date=10:01");
        SignUp("Ala");
        Ask("action=sent_message&user_id=2&desc=Hello&date=10:02");
        Run("swipe left");
        Transform holder = Commands.Find("ChatHolder").transform;
        Assert.Equal(new[] { "Bob Hi 10:00", "YOU Hello 10:02" }, holder.GetComponentsInChildren<ChatMessage>(false).Select(m => m.nickname.text + " " + m.message.text + " " + m.date.text));
        Assert.Equal(new Vector2(480f, 240f), ((RectTransform)holder).sizeDelta);
        Transform first = holder.GetChild(0);
        Run("wait 15");
        // With no new messages, a 15 s wait must keep the same rows.
        Assert.Same(first, holder.GetChild(0));
        Ask("action=sent_message&user_id=1&desc=Bye&date=10:03");
        Run("wait 15");
        // A new message adds a row on the next 15 s wait.
        Assert.Equal(3, holder.childCount);
        Run("swipe right");
        Ask("action=sent_message&user_id=1&desc=Late&date=10:04");
        Run("wait 15");
        // Once the chat has been swiped away, new messages no longer add rows.
        Assert.Equal(3, holder.childCount);
    }

    [Fact]
    public void ChatWithoutServerSaysSo()
    {
        SignUp("Ala");
        // The proxy goes dead only after sign-up, so only the chat's fetch fails.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1");
        Run("swipe left");
        Assert.Equal("No connection to the server", Text("PopupText"));
    }

    [Fact]
    public void SendMessage()
    {
        SignUp("Ala");
        Run("swipe left", "click Send");
        // An empty input posts nothing: get_checksum, the server's message count, stays 0.
        Assert.Equal("0", Ask("action=get_checksum"));
        Get<InputField>("ChatInput").text = "Hello";
        Get<Button>("Send").onClick.Invoke();
        Assert.Equal("", Get<InputField>("ChatInput").text);
        // Sending must clear the input at once and show the loader while the request is under way.
        Assert.True(Shown("Loader") && Text("LoaderText").StartsWith("S e n d i n g"));
        Run("wait 1");
        // The stored message carries user id 1, the text and an hour:minute time.
        Assert.Matches(@"^1\[@@\]Hello\[@@\]\d{1,2}:\d\d\[endline\]$", Ask("action=get_message"));
        Assert.Equal("YOU", Get<ChatMessage>("whitechat").nickname.text);
    }

    [Fact]
    public void SwipeThroughScreens()
    {
        SignUp("Ala");
        // Swiping left walks through these screens and stays on ProgramScreen at the end, so it
        // appears twice.
        string[] screens = { "QuestLog", "ChatScreen", "ElrodorINFO", "ProgramScreen", "ProgramScreen" };
        Run("swipe right");
        foreach (string screen in screens)
        {
            Assert.True(Shown(screen));
            Run("click SiteButton", "click ProgramButton", "swipe left");
        }
        Run("swipe right");
        Assert.True(Shown("ElrodorINFO"));
        // The trailing newline makes sure the site address was printed on its own, not just as the
        // start of the program address.
        Assert.Contains("OpenURL http://festival-en.example/2016/\n", log.ToString());
        Assert.Contains("OpenURL http://festival-en.example/2016/program/", log.ToString());
    }

    [Fact]
    public void PolishLanguage()
    {
        Environment.SetEnvironmentVariable("LANG", "pl_PL.UTF-8");
        SignUp("Ala");
        Assert.Equal("Dziennik zadań", Text("Title"));
        Assert.Equal("logo_pl", Get<Image>("Logo").sprite.name);
        Assert.StartsWith("Ł a d u j ę", Text("LoaderText"));
        Assert.Equal("1.  Smok", Get<QuestButton>("Quest1").GetComponentInChildren<Text>().text);
        Run("swipe left", "swipe left", "click SiteButton", "swipe left", "click ProgramButton");
        // Both Polish addresses must be printed one right after the other.
        Assert.Contains("OpenURL http://festival-pl.example/2016/\nOpenURL http://festival-pl.example/2016/program/", log.ToString());
    }

    [Fact]
    public void BackgroundsChangeEveryFifteenSeconds()
    {
        SignUp("Ala");
        Image shown = Get<QuestLog>("QuestLog").bg1, hidden = Get<ChatScreen>("ChatScreen").bg1;
        Run("wait 14");
        // After 14 s the hidden screen already has background2, while the shown one is almost
        // faded out and still has background1; by 16 s it has background2 and is back at alpha
        // 0.12.
        Assert.Equal("background2", hidden.sprite.name);
        Assert.InRange(shown.GetComponent<CanvasGroup>().alpha, 0.001f, 0.1f);
        Assert.Equal("background1", shown.sprite.name);
        Run("wait 2");
        Assert.Equal("background2", shown.sprite.name);
        Assert.Equal(0.12f, shown.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void LoaderDots()
    {
        Scene.Build();
        Get<Loader>("Loader").ShowLoader("L ");
        // Over 60 frames the text must cycle through exactly four states, the prefix followed by
        // zero to three dots; the distinct texts are joined twice so the cycle is found whichever
        // state came first.
        string[] texts = Enumerable.Range(0, 60).Select(i => { Commands.Frames(1); return Text("LoaderText"); }).Distinct().ToArray();
        Assert.Equal(4, texts.Length);
        Assert.Contains("L |L . |L . . |L . . . ", string.Join("|", texts.Concat(texts)));
    }
}
