/*
 * Moves mob characters to per-area start points when the player's area changes, handling one mob
 * per 0.05-second step. Check advances index i over Mobs through a chain of Invoke calls. It skips
 * mobs already placed for the current area and mobs that are fleeing, chasing, attacking,
 * defending or dead. Each other mob has its AI reset and is placed at the same-index template for
 * the area, taking that template's AI settings and greeting text. mArea records which area each
 * mob was placed for, and the three template arrays must be at least as long as Mobs.
 */
using UnityEngine;
using Opsive.ThirdPersonController;
using SWS;

public class MobPeopleManager : MonoBehaviour
{
    public static MobPeopleManager Instance;
    [Sirenix.OdinInspector.ListDrawerSettings(ShowIndexLabels = true)]
    public GameObject[] Mobs;
    [Sirenix.OdinInspector.ListDrawerSettings(ShowIndexLabels = true)]
    public CharacterAI[] AI_Yuhodo;
    [Sirenix.OdinInspector.ListDrawerSettings(ShowIndexLabels = true)]
    public CharacterAI[] AI_Jutaku;
    [Sirenix.OdinInspector.ListDrawerSettings(ShowIndexLabels = true)]
    public CharacterAI[] AI_Yuenchi;


    SystemManager.PlaceID[] mArea;
    /// <summary>
    /// Persists across calls. Reaching cmax resets it to 0 and ends the chain, so the next Check
    /// starts a new pass from the first mob.
    /// </summary>
    int i;
    int cmax;


    private void Awake()
    {
        Instance = this;
    }


    void Start()
    {
        // Allocated in Start, so a Check before Start would fail on a null mArea.
        mArea = new SystemManager.PlaceID[Mobs.GetLength(0)];
        cmax = Mobs.GetLength(0);
    }


    public void Check()
    {
        var p = SystemManager.Instance.m_CharaPlace;
        if (i >= cmax)
        {
            i = 0;
            return;
        }
        if (mArea[i] == p)
        {
            i++;
            Invoke("Check", 0.05f);
            return;
        }
        var ai = Mobs[i].GetComponent<CharacterAI>();
        // Busy or dead mobs keep their old mArea entry, so a later pass tries them again.
        if (ai.isMoveMode == CharacterAI.MoveMode.Runaway || ai.isMoveMode == CharacterAI.MoveMode.Chase || ai.isMoveMode == CharacterAI.MoveMode.Attack || ai.isMoveMode == CharacterAI.MoveMode.Defend || ai.GetComponent<Health>().CurrentHealth <= 0)
        {
            i++;
            Invoke("Check", 0.05f);
            return;
        }
        ai.ResetAI();
        if (p==SystemManager.PlaceID.Yuhodo)
        {
            Mobs[i].transform.SetPositionAndRotation(AI_Yuhodo[i].transform.position, AI_Yuhodo[i].transform.rotation);
            // Sets the character controller's own position as well as the transform.
            Mobs[i].GetComponent<RigidbodyCharacterController>().SetPosition(AI_Yuhodo[i].transform.position);
            ai.DeepCopy(AI_Yuhodo[i]);
            ai.GetComponent<ChatEvent>().str_Aisatu = AI_Yuhodo[i].GetComponent<ChatEvent>().str_Aisatu;
        }
        if (p == SystemManager.PlaceID.Jutaku)
        {
            Mobs[i].transform.SetPositionAndRotation(AI_Jutaku[i].transform.position, AI_Jutaku[i].transform.rotation);
            Mobs[i].GetComponent<RigidbodyCharacterController>().SetPosition(AI_Jutaku[i].transform.position);
            ai.DeepCopy(AI_Jutaku[i]);
            ai.GetComponent<ChatEvent>().str_Aisatu = AI_Jutaku[i].GetComponent<ChatEvent>().str_Aisatu;
        }
        if (p == SystemManager.PlaceID.Yuenchi)
        {
            Mobs[i].transform.SetPositionAndRotation(AI_Yuenchi[i].transform.position, AI_Yuenchi[i].transform.rotation);
            Mobs[i].GetComponent<RigidbodyCharacterController>().SetPosition(AI_Yuenchi[i].transform.position);
            ai.DeepCopy(AI_Yuenchi[i]);
            ai.GetComponent<ChatEvent>().str_Aisatu = AI_Yuenchi[i].GetComponent<ChatEvent>().str_Aisatu;
        }
        // If p matches none of the three areas, the mob is not moved but is still marked as placed
        // for p.
        mArea[i] = p;
        i++;
        Invoke("Check", 0.05f);
    }
}
