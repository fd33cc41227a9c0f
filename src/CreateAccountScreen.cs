/*
 * Account creation and profile editing screen. Start sizes a texture to the photo area in screen
 * pixels, and MakePhoto copies that screen region into it after the frame renders, then hands it
 * to the confirm dialog. OnNext sends the login and photo to ServerManager, as a registration or
 * as an update when a player already exists. ServerManager then calls SuccessfulLogin. That stores
 * the player in MyPlayerInfo and PlayerPrefs, returns to the default camera, and opens the quest
 * log after an update or the pre-quest screen after a new account.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreateAccountScreen : IHUD
{
    private Texture2D playerAvatar;
    public RectTransform photoArea;

    public ConfirmAvatarScreen confirmAvatarScreen;
    public GameObject photoButton;

    public GameObject playerAvatarImage;

    public static CreateAccountScreen instance { get; private set; }

    private InputField loginIF;

    private Canvas canvas;
    private float scale;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }


    void Start()
    {
        // Activating the dialog lets its Awake run, which hides it again until a photo is taken.
        confirmAvatarScreen.gameObject.SetActive(true);

        loginIF = GetComponentInChildren<InputField>();
        canvas = FindObjectOfType<Canvas>();
        scale = canvas.scaleFactor;

        // The texture is the UI size times the canvas scale factor, rounded up: a 200×250 area at
        // scale 2 gives a 400×500 texture.
        playerAvatar = new Texture2D(Mathf.CeilToInt(photoArea.sizeDelta.x * scale), Mathf.CeilToInt(photoArea.sizeDelta.y * scale));
    }

    /// <summary>
    /// set camera to front/default camera
    /// </summary>
    public void FlipCamera(bool isFrontCamera)
    {
        // The camera is stopped before it is initialized with the new direction, then started
        // again.
        Vuforia.CameraDevice.Instance.Stop();
        Vuforia.CameraDevice.Instance.Init(
                isFrontCamera ? Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT : Vuforia.CameraDevice.CameraDirection.CAMERA_DEFAULT);
        Vuforia.CameraDevice.Instance.Start(); 
    }


    public void OnNext()
    {
        if(loginIF.text == string.Empty)
        {
            ServerManager.instance.messagePopup.ShowMessagePopup("Login nie może być pusty");
            return;
        }

        // An existing player means this screen was reopened to edit the profile, so the known id
        // is sent with the update.
        if (MyPlayerInfo.myPlayer != null)
        {
            ServerManager.instance.UpdatePlayer(MyPlayerInfo.myPlayer.ID, loginIF.text, playerAvatar);
        }
        else
        {
            ServerManager.instance.Register(loginIF.text, playerAvatar);
        }

    }

    private void OnEnable()
    {
        swipeManager.enabled = false;
        // On first activation OnEnable runs before Start, when loginIF has not been looked up yet.
        if(loginIF != null)
        {
            loginIF.text = string.Empty;
        }
        photoButton.SetActive(true);
        playerAvatarImage.SetActive(false);
    }

    public void MakePhoto()
    {
        StartCoroutine(ReadPhotoFromArea());
    }

    private IEnumerator ReadPhotoFromArea()
    {
        // The corner is the area position minus half its scaled size: x 540, width 200 and scale 2
        // give 340. The y value is shifted up one pixel.
        Vector2 startPoint = new Vector2(
            Mathf.CeilToInt(photoArea.position.x - (photoArea.sizeDelta.x / 2) * scale),
            Mathf.CeilToInt(photoArea.position.y - (photoArea.sizeDelta.y / 2) * scale + 1));

        // ReadPixels copies from the rendered frame, so it has to wait until rendering of this
        // frame has finished.
        yield return new WaitForEndOfFrame();

        playerAvatar.ReadPixels(new Rect(startPoint.x,
                                  startPoint.y,
                                  Mathf.CeilToInt(photoArea.sizeDelta.x * scale),
                                  Mathf.CeilToInt(photoArea.sizeDelta.y * scale)), 0, 0);

        // Apply uploads the pixels just read so sprites made from this texture show them.
        playerAvatar.Apply();

        confirmAvatarScreen.SetAvatarSprite(playerAvatar);
    }

    internal void SuccessfulLogin(string result, bool isUpdate)
    {
        // The reply must be a plain integer id; int.Parse throws on anything else.
        int id = int.Parse(result.Trim());
        SaveMyPlayerData(id);
        // Switches back from the front camera that may have been used for the photo.
        FlipCamera(false);
        gameObject.SetActive(false);
        if (isUpdate)
        {
            QuestLog.instance.SetActive(true);
        }
        else
        {
            PreQuestScreen.instance.SetActive(true);
        }
    }


    private void SaveMyPlayerData(int id)
    {
        string nick = loginIF.text;
        // The avatar is kept in PlayerPrefs as base64 JPG text, next to the id and nickname.
        byte[] bytes = playerAvatar.EncodeToJPG();
        string convertedAvatar = Convert.ToBase64String(bytes);
        Sprite spriteData = Sprite.Create(playerAvatar, new Rect(0f, 0f, playerAvatar.width, playerAvatar.height), new Vector2(0.5f, 0.5f));

        MyPlayerInfo.myPlayer = new Player(id, nick, spriteData);

        PlayerPrefs.SetInt("MyID", id);
        PlayerPrefs.SetString("MyPlayerName", nick);
        PlayerPrefs.SetString("MyAvatar", convertedAvatar);
        // Both screens read MyPlayerInfo.myPlayer, so it has to be assigned before these calls.
        QuestLog.instance.SetAvatarAndNickName();
        ChatScreen.instance.SetMyAvatar();
    }

}
