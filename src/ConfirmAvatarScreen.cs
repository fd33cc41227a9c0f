/*
 * Asks the player to accept a captured photo. SetAvatarSprite shows it; yes copies it into the
 * on-screen player avatar and hides the photo button; no just closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmAvatarScreen : MonoBehaviour
{
    public Image avatarImage;

    public Image playerAvatar;
    public GameObject photoButton;

    /// <summary>
    /// Runs when CreateAccountScreen.Start first activates this object, and hides it again straight
    /// away until a photo arrives.
    /// </summary>
    private void Awake()
    {
        playerAvatar.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void OnYes()
    {
        LockAvatarOnScreen();
        gameObject.SetActive(false);
    }

    private void LockAvatarOnScreen()
    {
        playerAvatar.gameObject.SetActive(true);
        playerAvatar.sprite = avatarImage.sprite;
        photoButton.SetActive(false);
    }

    public void OnNo()
    {
        gameObject.SetActive(false);
    }

    public void SetAvatarSprite(Texture2D tex)
    {
        avatarImage.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        gameObject.SetActive(true);
    }

}
