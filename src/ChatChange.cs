/*
 * Supplies a replacement greeting for ChatEvent.Aisatu, chosen by game time first, then by whether
 * the approaching collider's name marks a child, then a cat; null means no replacement.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class ChatChange : MonoBehaviour
{
    private ChatEvent m_ChatEvent;

    public bool ForCatAtSchool;                                     // 学校で会った時の猫向けの挨拶
    public bool ForChildAtSchool;                                   // 学校で会った時の子供向けの挨拶

    public bool ForCat;                                             // 猫向け挨拶
    public bool ForChild;                                           // 子供向け挨拶

    public bool ForTime;                                            // 時間で変わる挨拶
    [SerializeField] private int[] ChangeTime;
    [SerializeField] private string[] strChangeTimeAisatu; 

    [SerializeField] private string strAisatuForCat = string.Empty;
    [SerializeField] private string strAisatuForChild = string.Empty;

    void Awake()
    {
        m_ChatEvent = GetComponent<ChatEvent>();
    }

    public string CheckChange(Collider col)
    {
        if (ForTime == true)
        {
            // Scans from the last threshold down and returns the string at the highest index whose
            // ChangeTime GameTime strictly exceeds: with thresholds {0, 43200} and GameTime 50000
            // it returns entry 1, and at GameTime 0 nothing matches. strChangeTimeAisatu needs at
            // least as many entries as ChangeTime.
            for (int cnt = ChangeTime.GetLength(0) - 1; cnt >= 0; cnt--)
            {
                if (SystemManager.Instance.GameTime > ChangeTime[cnt])
                {
                    return strChangeTimeAisatu[cnt];
                }
            }
        }

        if (ForChild == true)
        {
            if (col.gameObject.name.IndexOf("Child") >= 0)
            {
                return strAisatuForChild;
            }
        }

        if (ForCat == true)
        {
            if (col.gameObject.name.IndexOf("nekoS") >= 0)
            {
                return strAisatuForCat;
            }
        }

        return null;
    }
}
