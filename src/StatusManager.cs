/*
 * Fills and shows a status window for one character, reading its CharacterStatus into a name label
 * and a multi-line text. Awake registers the instance and hides the window; ShowStatus rebuilds
 * the text and shows the window. Labels, personality and club names go through Localize lookups.
 * The likability line is added only when the shown character is not the player.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Status window: shows one character's CharacterStatus.
/// </summary>
public class StatusManager : MonoBehaviour
{
    public static StatusManager Instance;

    public Text NameText;
    public Text StatusText;

    private StringBuilder strb = new StringBuilder();

    private void Awake()
    {
        Instance = this;
        this.gameObject.SetActive(false);
    }

    public void ShowStatus(GameObject chara)
    {
        // A null object, or one without CharacterStatus, returns with the window unchanged.
        CharacterStatus cs = chara != null ? chara.GetComponent<CharacterStatus>() : null;
        if (cs == null)
        {
            return;
        }
        if (NameText != null)
        {
            NameText.text = cs.Name;
        }
        // Setting Length to 0 clears the reused builder so that text from the previous call is
        // dropped.
        strb.Length = 0;
        Line("Money", "￥" + cs.Money);
        // 他のキャラならプレイヤーへの好感度
        CharacterStatus player = SystemManager.Instance != null ? SystemManager.Instance.m_CharacterStatus : null;
        // For example, player ID 3 with a 10-entry Likability array shows Likability[3]; an ID of
        // 10 or more skips the line.
        if (player != null && player != cs && player.ID >= 0 && player.ID < cs.Likability.Length)
        {
            Line("Likability", cs.Likability[player.ID].ToString());
        }
        Line("Mood", cs.isMood.ToString());
        Line("Hungry", cs.Hungry.ToString());
        Line("Intelligence", cs.Intelligence.ToString());
        Line("Arm Strength", cs.ArmStrength.ToString());
        Line("Leg Strength", cs.LegStrength.ToString());
        Line("Personality", Localize.Instance.FindKey(cs.isPersonality.ToString()));
        Line("Club", Localize.Instance.FindKey(cs.JoinedClub.ToString()));
        if (StatusText != null)
        {
            StatusText.text = strb.ToString();
        }
        // The window is shown even when either Text reference is missing.
        this.gameObject.SetActive(true);
    }

    private void Line(string key, string value)
    {
        strb.Append(Localize.Instance.FindKey(key)).Append(" : ").Append(value).Append("\n");
    }
}
