/*
 * Restores the saved player at wake from PlayerPrefs: ID, name and a Base64 avatar image made into
 * a sprite.
 */
using System;
using UnityEngine;

public class MyPlayerInfo : MonoBehaviour
{
    public static Player myPlayer;

    /// <summary>
    /// Loads what CreateAccountScreen saved; no saved player leaves it null.
    /// </summary>
    private void Awake()
    {
        myPlayer = PlayerPrefs.HasKey("MyID") ? LoadMyPlayer() : null;
    }

    private Player LoadMyPlayer()
    {
        // LoadImage resizes the texture to the decoded image, so 2×2 is only a starting size.
        Texture2D avatar = new Texture2D(2, 2);
        avatar.LoadImage(Convert.FromBase64String(PlayerPrefs.GetString("MyAvatar")));
        Sprite sprite = Sprite.Create(avatar, new Rect(0f, 0f, avatar.width, avatar.height), new Vector2(0.5f, 0.5f));
        return new Player(PlayerPrefs.GetInt("MyID"), PlayerPrefs.GetString("MyPlayerName"), sprite);
    }
}
