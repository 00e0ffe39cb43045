/*
 * HUD text holder singleton: Awake clears the death text and hides its image, and
 * MessageProcessingShow toggles the processing indicator.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasInfoManager : MonoBehaviour
{
    public static CanvasInfoManager Instance;

    public Text Text_Enemy;
    public Text Text_Friend;
    public Text Text_Pop;
    public Text Text_Lover;
    public Text Text_Dead;
    public GameObject ImageDead;
    public GameObject FPS;

    [SerializeField] private GameObject MessageProcessing;

    private void Awake()
    {
        Instance = this;

        Text_Dead.text = string.Empty;
        ImageDead.SetActive(false);
    }

    public void MessageProcessingShow(bool bl)
    {
        // SystemManager is notified on every call, even when the indicator is already in the
        // requested state; SetActive runs only when the state changes.
        SystemManager.Instance.MessageProcessTimePlus();
        if (this.MessageProcessing.activeSelf != bl)
        {
            this.MessageProcessing.SetActive(bl);
        }
    }
}
