/*
 * Fills a fixed row of choice buttons with a title and option texts. Awake caches each button's
 * child Text once, and SetText then writes the strings in order, showing the buttons that get
 * non-empty text and hiding the rest. HideTitleCheck shows the title area only when the title text
 * is not empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class SentakusiCommandManager : MonoBehaviour
{
    public GameObject TitleObj;
    public Text Title;
    public Button[] Sentakusi;

    [System.NonSerialized]
    Text[] SentakuStr;

    void Awake()
    {
        // One Text per button, in the same order as Sentakusi; SetText relies on that order.
        SentakuStr = new Text[Sentakusi.GetLength(0)];
        for (int i = 0; i < Sentakusi.GetLength(0); i++)
        {
            SentakuStr[i] = Sentakusi[i].GetComponentInChildren<Text>();
        }
    }

    public void SetText(string title, string[] strs)
    {
        Title.text = title;

        for (int i = 0; i < SentakuStr.GetLength(0); i++)
        {
            SentakuStr[i].text = "";

            if (strs != null && strs.GetLength(0) > i)
            {
                // The two speed option strings are shown with fixed replacement labels; any other
                // string is shown as given.
                if (strs[i] == "SPEED UP")
                {
                    SentakuStr[i].text = "速度提升";
                }else
                    if (strs[i] == "SPEED DOWN")
                {
                    SentakuStr[i].text = "速度下降";
                }
                else
                {
                    SentakuStr[i].text = strs[i];
                }
                Sentakusi[i].gameObject.SetActive(true);
            }

            // Clears buttons past strs.Length and buttons given an empty string. For example, two
            // strings on four buttons leave buttons 0 and 1 visible.
            if (SentakuStr[i].text.Length <= 0)
            {
                Sentakusi[i].gameObject.SetActive(false);
            }
        }
    }

    public void HideTitleCheck()
    {
        TitleObj.SetActive(Title.text.Length > 0);
    }
}
