/*
 * Drives a collection counter panel through a static Instance that Awake sets, so the last
 * instance to wake is the one reached. Show fills the title, count and maximum texts and reveals
 * the panel; Hide switches it off.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// コレクションマネージャー
/// </summary>
public class CollectionManager : MonoBehaviour
{
    public static CollectionManager Instance;

    [SerializeField]
    public GameObject CollectionObj;

    [SerializeField]
    public Text titletxt;
    [SerializeField]
    public Text Numtxt;
    [SerializeField]
    public Text Maxtxt;

    void Awake()
    {
        Instance = this;
    }

    public void Show(string title ,int num ,int max)
    {
        titletxt.text = title;
        Numtxt.text = num.ToString();
        // Show("Coins", 3, 10) shows "3" and "/10".
        Maxtxt.text = "/" + max.ToString();
        if( !CollectionObj.activeSelf) {
            CollectionObj.SetActive(true);
        }
    }

    public void Hide()
    {
        CollectionObj.SetActive(false);
    }

}
