/*
 * Forwards collisions from a trigger collider to the CharacterAI on a parent, choosing the handler
 * by triggerType. Enter events come only from non-trigger colliders tagged "Player" and reach just
 * the Small and Middle handlers, yet any such enter deactivates this object whatever its type.
 * Exit events skip the tag check and also serve Big.
 */
using UnityEngine;

public class CharacterAI_SubTrigger : MonoBehaviour
{
    public enum TriggerType
    {
        Small,
        Middle,
        Big,
        Other,
    }
    public TriggerType triggerType;

    [SerializeField]
    private CharacterAI m_CharacterAI;
    [SerializeField]
    private CharacterStatus m_CharacterStatus;

    private void Awake()
    {
        // Both references are looked up here, replacing any inspector value.
        m_CharacterAI = this.GetComponentInParent<CharacterAI>();
        m_CharacterStatus = this.GetComponentInParent<CharacterStatus>();
    }

    private void OnTriggerEnter( Collider col )
    {
        if (col.isTrigger == true ) { return; }

        if (col.tag != "Player") return;

        if (triggerType == TriggerType.Small)
        {
            m_CharacterAI.OnTriggerEnterSmall(col);
        }

        if (triggerType == TriggerType.Middle)
        {
            m_CharacterAI.OnTriggerEnterMiddle(col);
        }

        this.gameObject.SetActive(false);
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.isTrigger == true) { return; }

        if (triggerType == TriggerType.Small)
        {
            m_CharacterAI.OnTriggerExitSmall(col);
        }

        if (triggerType == TriggerType.Middle)
        {
            m_CharacterAI.OnTriggerExitMiddle(col);
        }


        if (triggerType == TriggerType.Big)
        {
            m_CharacterAI.OnTriggerExitBig(col);
        }

    }
}
