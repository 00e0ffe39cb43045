/*
 * Trophy list canvas, hidden on Awake. Show adjusts the scroll drag threshold and activates the
 * canvas, which fires OnEnable. OnEnable then rebuilds each row from TrophyManager.trophys,
 * pairing marker i and name i with trophy i by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasTrophyManager : MonoBehaviour
{
    public static CanvasTrophyManager Instance;

    private TrophyMissionNameGetScript[] MissionNameGetScripts;

    private TrophyMissionClearGetScript[] MissionClearGetScripts;

    private void Awake()
    {
        Instance = this;

        this.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Child lookups are cached on the first enable only; later enables reuse the same arrays.
        if (this.MissionNameGetScripts == null)
        {
            this.MissionNameGetScripts = this.GetComponentsInChildren<TrophyMissionNameGetScript>();
        }

        var str = string.Empty;

        if (this.MissionClearGetScripts == null)
        {
            this.MissionClearGetScripts = this.GetComponentsInChildren<TrophyMissionClearGetScript>();
        }

        for (var i = 0; i < this.MissionClearGetScripts.GetLength(0); i++)
        {
            // A clear marker is shown only when trophy i exists and is cleared, so markers beyond
            // the trophy count stay hidden.
            this.MissionClearGetScripts[i].gameObject.SetActive(TrophyManager.Instance.trophys.GetLength(0) > i && TrophyManager.Instance.trophys[i].Clear);
            if (TrophyManager.Instance.trophys.GetLength(0) > i && !TrophyManager.Instance.trophys[i].Skip)
            {
                // A secret trophy shows ? ? ? until it is cleared, then its localized name, looked
                // up by the text of tID; a non-secret trophy always shows its name.
                if (!TrophyManager.Instance.trophys[i].Secret || TrophyManager.Instance.trophys[i].Clear)
                {
                    str = Localize.Instance.FindKey(TrophyManager.Instance.trophys[i].tID.ToString());
                }
                else
                {
                    str = " ? ? ? ";
                }
                this.MissionNameGetScripts[i].GetComponent<Text>().text = str;
            }
            else
            {
                // Skipped trophies, and rows with no matching trophy, have their whole parent row
                // hidden.
                this.MissionClearGetScripts[i].gameObject.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    public void Show()
    {
        SystemManager.Instance.SetDragThreshold_ScrollView();
        this.gameObject.SetActive(true);
    }
}
