using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An image with a picture per language; ChangeImage shows the one of Localize's language.
/// </summary>
public class LocalizeUI : MonoBehaviour
{
    [SerializeField]
    private Sprite English;
    [SerializeField]
    private Sprite Japanese;

    void Start()
    {
        ChangeImage();
    }

    public void ChangeImage()
    {
        Image image = GetComponent<Image>();
        if (image == null)
        {
            return;
        }
        // Only Japanese gets its own picture, as with Localize's texts.
        if (Localize.Instance.CurrentLanguage == SystemLanguage.Japanese.ToString())
        {
            image.sprite = Japanese;
        }
        else
        {
            image.sprite = English;
        }
    }
}
