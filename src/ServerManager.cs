/*
 * Client for a single server endpoint, where the "action" form field picks the operation. Register
 * and UpdatePlayer post the trimmed login and a JPG of the avatar, then report to
 * CreateAccountScreen. Chat works in two steps: GetChatMessages fetches a checksum and downloads
 * messages only when it differs from the last one seen. It then fetches the profiles of unknown
 * senders into playerDatabase before ChatScreen rebuilds. Network errors show a popup, and the
 * loader covers requests the user waits on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ServerManager : MonoBehaviour
{
    private const string serverURL = "http://gamestudio.example/apps/event/server.php";
    public static ServerManager instance;

    /// <summary>
    /// Cache of sender profiles by user id, filled by GetUserInfo and read by GetPlayerData;
    /// entries are never removed.
    /// </summary>
    private Dictionary<int, Player> playerDatabase;

    public MessagePopup messagePopup;

    /// <summary>
    /// Last checksum received; replaced only when the server reports a different one.
    /// </summary>
    private string checksum = string.Empty;

    private Loader loader;

    private string loading = string.Empty;
    private string sending = string.Empty;

    private void Awake()
    {
        instance = this;
        loader = FindObjectOfType<Loader>();
        playerDatabase = new Dictionary<int, Player>();
    }

    private void Start()
    {
        if (LocalizationManager.isPL)
        {
            // Loader labels, chosen once in Start by language.
            loading = "Ł a d u j ę ";
            sending = "W y s y ł a m ";
        }
        else
        {
            loading = "L o a d i n g ";
            sending = "S e n d i n g ";
        }
    }

    #region register/login/logout

    public void Register(string login, Texture2D avatar)
    {
        StartCoroutine(RegisterRoutine(login.Trim(),avatar));
    }

    private IEnumerator RegisterRoutine(string login, Texture2D avatar)
    {
        byte[] bytes = avatar.EncodeToJPG();
        WWWForm form = new WWWForm();

        form.AddField("action", "insert_user");
        form.AddField("name", login);
        form.AddBinaryData("photo", bytes, "avatar");

        loader.ShowLoader(loading);
        WWW www = new WWW(serverURL, form);
        yield return www;

        if (www.error == null)
        {
            string result = www.text.Trim();

            // "-1" means the login was rejected; any other reply is passed on as the new player
            // id.
            if (result == "-1")
            {
                messagePopup.ShowMessagePopup(LocalizationManager.serverLogin);
            }
            else
            {
                CreateAccountScreen.instance.SuccessfulLogin(result,false);
            }
        }
        else
        {
            messagePopup.ShowMessagePopup(LocalizationManager.serverNetworkProblem);
        }

        loader.HideLoader();
    }

    public void UpdatePlayer(int id, string login, Texture2D avatar)
    {
        StartCoroutine(UpdatePlayerRoutine(id, login, avatar));
    }

    private IEnumerator UpdatePlayerRoutine(int id, string login, Texture2D avatar)
    {
        byte[] bytes = avatar.EncodeToJPG();
        WWWForm form = new WWWForm();

        form.AddField("action", "update_user");
        form.AddField("id", id);
        form.AddField("name", login);
        form.AddBinaryData("photo", bytes, "avatar");

        loader.ShowLoader(loading);
        WWW www = new WWW(serverURL, form);
        yield return www;

        if (www.error == null)
        {
            string result = www.text.Trim();


            if (result == "-1")
            {
                messagePopup.ShowMessagePopup(LocalizationManager.serverLogin);
            }
            else
            {
                // The reply is only checked against "-1"; the already known id is passed on
                // instead of the reply.
                CreateAccountScreen.instance.SuccessfulLogin(MyPlayerInfo.myPlayer.ID.ToString(), true);
            }
        }
        else
        {
            messagePopup.ShowMessagePopup(LocalizationManager.serverNetworkProblem);
        }

        loader.HideLoader();
    }

    #endregion

    #region chat


    public void SendChatMessage(string message)
    {
        StartCoroutine(SendChatMessageRoutine(message));
    }

    private IEnumerator GetCheckSum()
    {

        WWWForm form = new WWWForm();

        form.AddField("action", "get_checksum");

        WWW www = new WWW(serverURL, form);
        yield return www;

        if (www.error != null)
        {
            messagePopup.ShowMessagePopup(LocalizationManager.serverNetworkProblem);
        }
        else
        {
            // An unchanged checksum means no new messages, so the chat list is left as it is.
            if (checksum != www.text.Trim())
            {
                checksum = www.text.Trim();
                StartCoroutine(GetChatMessagesRoutine());
            }
        }
    }

    private IEnumerator SendChatMessageRoutine(string message)
    {
        loader.ShowLoader(sending);
        System.DateTime currentTime = System.DateTime.Now;
        WWWForm form = new WWWForm();

        form.AddField("action", "sent_message");
        form.AddField("user_id", MyPlayerInfo.myPlayer.ID);
        form.AddField("desc", message);
        // Pads the minute but not the hour: 9:05 is sent as "9:05" and 14:30 as "14:30".
        string minute = currentTime.Minute < 10 ? "0" + currentTime.Minute : currentTime.Minute.ToString();
        form.AddField("date", currentTime.Hour + ":" + minute);

        WWW www = new WWW(serverURL, form);
        yield return www;

        if (www.error != null)
        {
            messagePopup.ShowMessagePopup(LocalizationManager.serverNetworkProblem);
        }
        else
        {
            // Refreshes so the message just sent appears, going through the checksum check like a
            // regular poll.
            GetChatMessages();
        }

        loader.HideLoader();
    }


    public void GetChatMessages()
    {
        StartCoroutine(GetCheckSum());
    }

    private IEnumerator GetChatMessagesRoutine()
    {

        WWWForm form = new WWWForm();

        form.AddField("action", "get_message");
        loader.ShowLoader(loading);

        WWW www = new WWW(serverURL, form);
        yield return www;

        if (www.error != null)
        {
            messagePopup.ShowMessagePopup(LocalizationManager.serverNetworkProblem);
        }
        else
        {
            string result = www.text;
            string[] stringSeparators = new string[] { "[endline]" };
            // Records are separated by "[endline]" and empty records are dropped; each record
            // holds user id, text and time separated by "[@@]".
            string[] lines = result.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);

            stringSeparators = new string[] { "[@@]" };

            List<Message> msgs = new List<Message>();

            for (int i = 0; i < lines.Length; i++)
            {
                string[] fields = lines[i].Split(stringSeparators, StringSplitOptions.None);

                Message msg = new Message();
                // The first field must be an integer and at least three fields must be present.
                msg.userid = int.Parse(fields[0]);
                msg.desc = fields[1];
                msg.date = fields[2];

                msgs.Add(msg);

                if (!playerDatabase.ContainsKey(msg.userid))
                {
                    // Waits for each unknown sender's profile before reading the next line, so
                    // RefreshChat finds them cached. A failed lookup leaves the id uncached, and a
                    // later line from the same sender tries again.
                    yield return StartCoroutine(GetUserInfo(msg.userid));
                }
            }

            ChatScreen.instance.RefreshChat(msgs);
        }

        loader.HideLoader();
    }

    private IEnumerator GetUserInfo(int id)
    {
        WWWForm form = new WWWForm();

        form.AddField("action", "get_user");
        form.AddField("id", id);


        WWW www = new WWW(serverURL, form);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("www error");
        }
        else
        {
            string result = www.text;

            // Both "-1" and "-2" mean no valid user, and nothing is cached.
            if(result.Trim() == "-1" || result.Trim() == "-2")
            {
                Debug.LogError("Invalid Player");
                yield break;
            }

            string[] stringSeparators = new string[] { "[@@]" };

            // The reply is the name, then the base64 image, separated by "[@@]".
            string[] fields = result.Split(stringSeparators, StringSplitOptions.None);

            // LoadImage replaces the 512×512 placeholder size with the decoded image's own size.
            Texture2D tex = new Texture2D(512, 512);
            tex.LoadImage(Convert.FromBase64String(fields[1]));

            Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            Player player = new Player(id, fields[0], sprite);
            playerDatabase.Add(id, player);
        }
    }

    public Player GetPlayerData(int id)
    {
        if (!playerDatabase.ContainsKey(id))
        {
            Debug.LogError("Player "+id+" not exist in dictionary");
            // Callers must handle null; ChatScreen drops messages whose sender is missing.
            return null;
        }
        return playerDatabase[id];
    }

    #endregion
}
/// <summary>
/// One parsed chat record: sender id, message text and the time text as stored by the server.
/// </summary>
public class Message
{
    public int userid;
    public string desc;
    public string date;
}
