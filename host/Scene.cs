// The engine's part of the start: builds the game's scene as the Unity editor would have saved it
// (its objects, the components of src/, their fields, the chat prefabs and blank placeholder art),
// under an inactive root that is then activated, and runs the first frames.
using System;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using QuestType = Quest.TypeOfQuest;

public static class Scene
{
    /// <summary>
    /// The Canvas under which all screens are built; Build sets it and the show command prints from
    /// it.
    /// </summary>
    public static Transform canvas;

    private static GameObject Make(string name, Transform parent)
    {
        // A new object starts among the roots; SetParent moves it under parent, and a null parent
        // leaves it a root, as the chat prefabs are.
        GameObject go = new(name);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Each component gets an object of its own, named as given.
    /// </summary>
    private static T Add<T>(string name, Transform parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

    /// <summary>
    /// A blank 1×1 placeholder sprite covering the whole texture with a centred pivot; only the
    /// texture carries the name.
    /// </summary>
    private static Sprite Art(string name) => Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));

    private static Text Label(string name, Transform parent, string key = null)
    {
        Text text = Add<Text>(name, parent);
        // Labels without a key, such as NickName, get their text from the game's code, as QuestLog
        // does for the nickname.
        if (key != null) text.gameObject.AddComponent<LocalizedText>().localizedKey = key;
        return text;
    }

    /// <summary>
    /// Every button gets placeholder art and the listener; a child Label is added only when a key
    /// is given.
    /// </summary>
    private static Button Button(string name, Transform parent, Action onClick, string key = null)
    {
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>().sprite = Art("button");
        if (key != null) Label("Label", button.transform, key);
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Each screen is a 480×800 child of the canvas with a bg1 background image; the cast holds
    /// because every object here gets a RectTransform.
    /// </summary>
    private static T Screen<T>(string name, string titleKey = null) where T : IHUD, new()
    {
        T screen = Add<T>(name, canvas);
        ((RectTransform)screen.transform).sizeDelta = new Vector2(480f, 800f);
        screen.bg1 = Add<Image>("bg1", screen.transform);
        screen.bg1.gameObject.AddComponent<CanvasGroup>();
        if (titleKey != null) Label("Title", screen.transform, titleKey);
        return screen;
    }

    private static RectTransform Rect(string name, Transform parent, float width, float height)
    {
        RectTransform rect = (RectTransform)Make(name, parent).transform;
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    private static Quest Quest(int id, QuestType type, string titlePL, string titleEN, string descriptionPL, string descriptionEN, int minNoOfGoodAnswers = 0, params string[] answers)
        => new Quest { _id = id, typeOfQuest = type, titlePL = titlePL, titleEN = titleEN, descriptionPL = descriptionPL, desctiptionEN = descriptionEN, minNoOfGoodAnswers = minNoOfGoodAnswers, answers = answers };

    /// <summary>
    /// A prefab is a root object outside Scene, registered with Resources under its name; its
    /// avatar, nickname, message and date are wired to its own children, so a copy made by
    /// Instantiate points at the copy's children.
    /// </summary>
    private static GameObject ChatPrefab(string name)
    {
        GameObject prefab = Rect(name, null, 400f, 120f).gameObject;
        ChatMessage message = prefab.AddComponent<ChatMessage>();
        message.avatar = Add<Image>("Avatar", prefab.transform);
        message.nickname = Label("Nickname", prefab.transform);
        message.message = Label("Message", prefab.transform);
        message.date = Label("Date", prefab.transform);
        Resources.Add(name, prefab);
        return prefab;
    }

    /// <summary>
    /// scaleFactor goes to the Canvas.
    /// </summary>
    public static void Build(float scaleFactor = 1f)
    {
        // Unloads any earlier scene with its invokes, coroutines and resources, and zeroes time,
        // so Build can run again from nothing.
        Engine.Reset();
        GameObject root = new("Scene");
        // While Scene is inactive no Awake or OnEnable runs; once every field is wired,
        // SetActive(true) at the end wakes the tree in creation order, each object's components
        // before its children.
        root.SetActive(false);
        Resources.Add("donequest", Art("donequest"));
        ChatPrefab("whitechat");
        ChatPrefab("blackchat");

        GameObject game = Make("Game", root.transform);
        // LocalizationManager is the first behaviour on Game, so isPL and the language are set
        // before the later components, and the screens under Canvas, wake.
        game.AddComponent<LocalizationManager>();
        game.AddComponent<MyPlayerInfo>();
        QuestManager questManager = game.AddComponent<QuestManager>();
        // Each quest's _id equals its index, as the scanner looks quests up by ID in this array.
        // The first two answer quests need 2 of 3 good answers, the last 1 of its two words.
        questManager.questList = new[]
        {
            Quest(0, QuestType.scan, "Smok", "The dragon", "Zeskanuj smoka przy bramie.", "Scan the dragon at the gate."),
            Quest(1, QuestType.answers, "Elfy", "The elves", "Podaj imiona dwóch elfów.", "Name two elves.", 2, "Elrond", "Arwena", "Legolas"),
            Quest(2, QuestType.scan, "Tarcza", "The shield", "Zeskanuj tarczę na arenie.", "Scan the shield at the arena."),
            Quest(3, QuestType.answers, "Herby", "Coats of arms", "Jakie zwierzęta są w herbach?", "Which animals are on the coats of arms?", 2, "lew", "orzeł", "smok"),
            Quest(4, QuestType.scan, "Mapa", "The map", "Zeskanuj mapę w namiocie.", "Scan the map in the tent."),
            Quest(5, QuestType.answers, "Próba", "The trial", "Co łączy drużynę?", "What holds the fellowship together?", 1, "przyjaźń", "friendship"),
        };
        ServerManager serverManager = game.AddComponent<ServerManager>();
        UIManager uiManager = game.AddComponent<UIManager>();
        // Three backgrounds at 15 seconds each make the cycle repeat every 45 seconds.
        uiManager.backgrounds = new[] { Art("background1"), Art("background2"), Art("background3") };
        SwipeManager swipeManager = game.AddComponent<SwipeManager>();

        canvas = Make("Canvas", root.transform).transform;
        canvas.gameObject.AddComponent<Canvas>().scaleFactor = scaleFactor;

        QuestLog questLog = Screen<QuestLog>("QuestLog", "QuestLog.Title");
        LocalizedSprite logo = Add<LocalizedSprite>("Logo", questLog.transform);
        logo.gameObject.AddComponent<Image>();
        logo.plImg = Art("logo_pl");
        logo.engImg = Art("logo_en");
        questLog.nickName = Label("NickName", questLog.transform);
        questLog.avatar = Add<Image>("Avatar", questLog.transform);
        QuestList questList = Add<QuestList>("QuestList", questLog.transform);
        uiManager.questList = questList;
        // One QuestButton per quest, in the order of questList.
        questList.questButtons = new QuestButton[questManager.questList.Length];
        for (int i = 0; i < questList.questButtons.Length; i++)
        {
            // Button names count from 1, so Quest1 belongs to quest 0; its Label is added without
            // a key.
            Button button = Button("Quest" + (i + 1), questList.transform, () => { });
            button.GetComponent<Image>().sprite = Art("quest");
            Label("Label", button.transform);
            questList.questButtons[i] = button.gameObject.AddComponent<QuestButton>();
        }
        Button("ListUp", questLog.transform, questList.ListUp);
        Button("ListDown", questLog.transform, questList.ListDown);
        TipManager tips = Add<TipManager>("Tips", questLog.transform);
        tips.tip = Label("Tip", tips.transform).gameObject.AddComponent<CanvasGroup>();
        tips.solve = Label("Solve", tips.transform).gameObject.AddComponent<CanvasGroup>();
        tips.gratz = Label("Gratz", tips.transform).gameObject.AddComponent<CanvasGroup>();
        // Only the tip starts visible; solve and gratz start transparent.
        tips.solve.alpha = tips.gratz.alpha = 0f;
        // Tips stays hidden until TipButton shows it; TipClose hides it again.
        tips.gameObject.SetActive(false);
        Button("TipButton", questLog.transform, () => tips.gameObject.SetActive(true));
        Button("TipClose", tips.transform, () => tips.gameObject.SetActive(false));

        ChatScreen chat = Screen<ChatScreen>("ChatScreen", "Chat.Title");
        chat.myPlayerAvatar = Add<Image>("MyAvatar", chat.transform);
        // Starts at zero size; DynamicScroll sets its height to the sum of the messages it holds.
        RectTransform chatHolder = Rect("ChatHolder", chat.transform, 0f, 0f);
        chatHolder.gameObject.AddComponent<DynamicScroll>();
        chatHolder.gameObject.AddComponent<WidthLikeParent>().parentRectTransform = (RectTransform)chat.transform;
        chat.chatHolder = chatHolder;
        InputField chatInput = Add<InputField>("ChatInput", chat.transform);
        Button("Send", chat.transform, () => chat.SendChatMessage(chatInput), "Send");

        ElrodorINFO info = Screen<ElrodorINFO>("ElrodorINFO", "Info.Title");
        Button("SiteButton", info.transform, info.OpenElrodorSite);
        ProgramScreen program = Screen<ProgramScreen>("ProgramScreen", "Program.Title");
        Button("ProgramButton", program.transform, program.OnProgram);
        // Swiping order: a drag to the left moves from the quest log toward the program screen one
        // step at a time, with no wrap.
        swipeManager.screens = new SwipableScreen[] { questLog, chat, info, program };

        CreateAccountScreen account = Screen<CreateAccountScreen>("CreateAccountScreen");
        Add<InputField>("Login", account.transform);
        // The photo area is 200×200 at the middle of the 480×800 screen.
        account.photoArea = Rect("PhotoArea", account.transform, 200f, 200f);
        account.photoArea.position = new Vector3(240f, 400f, 0f);
        account.photoButton = Button("PhotoButton", account.transform, account.MakePhoto).gameObject;
        Image playerAvatar = Add<Image>("PlayerAvatar", account.transform);
        account.playerAvatarImage = playerAvatar.gameObject;
        Button("FrontCamera", account.transform, () => account.FlipCamera(true));
        Button("BackCamera", account.transform, () => account.FlipCamera(false));
        Button("Next", account.transform, account.OnNext, "Next");
        ConfirmAvatarScreen confirm = Add<ConfirmAvatarScreen>("ConfirmAvatarScreen", account.transform);
        confirm.avatarImage = Add<Image>("AvatarImage", confirm.transform);
        // The confirm panel shares the account screen's avatar image and photo button rather than
        // having its own.
        confirm.playerAvatar = playerAvatar;
        confirm.photoButton = account.photoButton;
        Button("Yes", confirm.transform, confirm.OnYes);
        Button("No", confirm.transform, confirm.OnNo);
        confirm.gameObject.SetActive(false);
        account.confirmAvatarScreen = confirm;
        // Profile leaves the quest log for the account screen.
        Button("Profile", questLog.transform, () => { questLog.SetActive(false); account.SetActive(true); });

        PreQuestScreen preQuest = Screen<PreQuestScreen>("PreQuestScreen");
        Button("Next", preQuest.transform, preQuest.OnNext, "Next");

        QuestScreen questScreen = Screen<QuestScreen>("QuestScreen");
        questScreen.title = Label("QuestTitle", questScreen.transform);
        questScreen.description = Label("Description", questScreen.transform);
        QuestScanner scanner = Screen<QuestScanner>("QuestScanner");
        // Scan swaps the quest screen for the scanner; the scanner's Back swaps them back.
        questScreen.scanButton = Button("Scan", questScreen.transform, () => { questScreen.SetActive(false); scanner.SetActive(true); }).gameObject;
        questScreen.answersPanel = Make("Answers", questScreen.transform);
        // Three answer fields, as many as the most answers any quest here has.
        questScreen.answerFields = new InputField[3];
        for (int i = 0; i < 3; i++)
        {
            questScreen.answerFields[i] = Add<InputField>("Answer" + (i + 1), questScreen.answersPanel.transform);
        }
        Button("Check", questScreen.answersPanel.transform, questScreen.CheckAnswers);
        Button("Back", questScreen.transform, () => { questScreen.SetActive(false); questLog.SetActive(true); }, "Back");
        Button("Back", scanner.transform, () => { scanner.SetActive(false); questScreen.SetActive(true); }, "Back");

        WinScreen win = Screen<WinScreen>("WinScreen", "Win.Title");
        Button("Back", win.transform, win.OnBack, "Back");

        // Loader and popup are plain children of the canvas, not made by Screen, so they have no
        // bg1 and keep a zero size.
        Loader loader = Add<Loader>("Loader", canvas);
        Label("LoaderText", loader.transform).gameObject.AddComponent<LoadingAnimation>();
        MessagePopup popup = Add<MessagePopup>("MessagePopup", canvas);
        popup.popupText = Label("PopupText", popup.transform);
        Button("Close", popup.transform, popup.CloseWindow);
        serverManager.messagePopup = popup;
        // UIManager hides every screen listed here at Start before showing one; objects not
        // listed, such as Tips and the confirm panel, keep their own state.
        uiManager.screens = new IHUD[] { questLog, chat, info, program, account, preQuest, questScreen, scanner, win, loader, popup };

        GameObject arCamera = Make("ARCamera", root.transform);
        arCamera.AddComponent<ARCamera>();
        Add<BackgroundPlaneBehaviour>("BackgroundPlane", arCamera.transform);
        // Only scan quests get a target, named Target plus the quest ID, so "see Target0" finds
        // the dragon's; its handler carries the same ID.
        foreach (Quest quest in questManager.questList)
        {
            if (quest.typeOfQuest != QuestType.scan) continue;
            CylinderTargetBehaviour target = Add<CylinderTargetBehaviour>("Target" + quest._id, root.transform);
            target.TrackableName = target.gameObject.name;
            target.gameObject.AddComponent<ElrodorTrackableEventHandler>().questID = quest._id;
            target.gameObject.AddComponent<Animation>();
            GameObject model = Make("Model", target.transform);
            // The model's renderer and collider start off.
            model.AddComponent<Renderer>().enabled = false;
            model.AddComponent<Collider>().enabled = false;
        }

        root.SetActive(true);
        // The first of these frames runs the Start of each active, enabled component, UIManager's
        // among them, which shows the first screen.
        Commands.Frames(10);
    }
}
