/*
 * Shows the Polish or English sprite on this object's Image, picked once at Start from
 * LocalizationManager.isPL.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedSprite : MonoBehaviour
{

    private Image image;
    public Sprite engImg;
    public Sprite plImg;

    // Use this for initialization
    void Awake ()
    {
        image = GetComponent<Image>();
    }
	
	/// <summary>
	/// Runs after Awake, so image is already set; a later language change does not update the
	/// sprite.
	/// </summary>
	void Start ()
    {
        if (LocalizationManager.isPL) {
            image.sprite = plImg;
        }
        else {
            image.sprite = engImg;
        }
	}
}
