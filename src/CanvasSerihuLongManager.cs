/*
 * Long dialogue canvas singleton, hidden on Awake; Show fills in the speaker name and text before
 * activating it, so the first visible frame already shows the new content.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasSerihuLongManager : MonoBehaviour
{
    public static CanvasSerihuLongManager Instance;

    public Text Sname;
    public Text Schat;

    private void Awake()
    {
        Instance = this;

        this.gameObject.SetActive(false);
    }

    public void Show(string Name, string txt)
    {
        this.Sname.text = Name;
        this.Schat.text = txt;

        this.gameObject.SetActive(true);
    }
}
