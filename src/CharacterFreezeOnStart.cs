/*
 * Puts a character into a frozen, mostly inert state right after it starts: Freeze runs once on
 * the first Update, and the script then disables itself. Serialized flags choose which parts
 * change: rigidbody constraints, the character controller, animator, IK, friction and a generic
 * animation. The AI, collider and IsRendered changes are deferred with Invoke timers of 1 and 1.1
 * seconds. Start raises the AI's loopWait to 100 until the AI timer sets it to 0 and disables the
 * AI.
 */
using UnityEngine;
using UnityEngine.AI;
using Opsive.ThirdPersonController;

public class CharacterFreezeOnStart : MonoBehaviour
{
    private Animator m_Animator;
    private RigidbodyCharacterController m_RigidbodyCC;
    private Rigidbody m_Rigidbody;
    private CharacterAI m_CharacterAI;
    private IsRendered m_IsRendered;
    private CapsuleCollider m_CapsuleCollider;
    [SerializeField] private bool AnimatorOFF = true;
    [SerializeField] private bool RigidbodyCCOFF = true;
    [SerializeField] private bool RigidbodyOFF = true;
    [SerializeField] private bool AIOFF = true;
    [SerializeField] private bool RigidbodyFreeze = true;
    [SerializeField] private bool ColliderONAfterStart = false;
    [SerializeField] private bool IsRenderOFF = false;
    [SerializeField] private bool MeshON = false;

    [SerializeField] private string GenericAnimeBase = string.Empty;
    [SerializeField] private string GenericAnimeUpper = string.Empty;
    [SerializeField] private bool GenericAnimeON = false;
    [SerializeField] private bool CharacterIK_OFF = false;
    [SerializeField] private bool MaxFriction = false;


    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_RigidbodyCC = GetComponent<RigidbodyCharacterController>();
        m_CharacterAI = GetComponent<CharacterAI>();
        m_IsRendered = GetComponentInChildren<IsRendered>();
        m_CapsuleCollider = GetComponent<CapsuleCollider>();

    }

    private void Start()
    {
        if (AIOFF)
        {
            m_CharacterAI.loopWait = 100;
        }
    }

    /// <summary>
    /// Freeze happens on the first frame update, after Start, and disabling the script keeps it to
    /// a single call.
    /// </summary>
    void Update()
    {
        Freeze();
        enabled = false;

    }

    public void Freeze()
    {
        if (RigidbodyFreeze)
        {
            m_Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        }
        if (RigidbodyCCOFF)
        {
            m_RigidbodyCC.enabled = false;
        }
        if (AIOFF)
        {
            // Invoke finds the method by its name string, so renaming AI_OFFInvoke,
            // IsRenderOFFInvoke or CoiiderONInvoke breaks these timers without a compile error.
            Invoke("AI_OFFInvoke", 1f);
        }

        if (IsRenderOFF)
        {
            Invoke("IsRenderOFFInvoke", 1.1f);
        }
        if (MeshON)
        {
            m_CharacterAI.Mesh.SetActive(true);
        }
        {
            // This block has no condition, so the animator is always set from AnimatorOFF.
            // GenericAnimeON below runs later and can turn it back on.
            m_Animator.enabled = !AnimatorOFF;
        }
        if (ColliderONAfterStart)
        {
            Invoke("CoiiderONInvoke", 1f);
        }
        if (GenericAnimeON)
        {
            m_Animator.enabled = true;
            m_RigidbodyCC.TryStartGenericAnime(GenericAnimeBase, GenericAnimeUpper, false, true, false);
        }
        if (CharacterIK_OFF)
        {
            GetComponent<CharacterIK>().enabled = false;
        }

        if (MaxFriction)
        {
            m_RigidbodyCC.SetPhysicMaterialMaxFriction();
        }
    }

    void AI_OFFInvoke()
    {
        m_CharacterAI.loopWait = 0;
        m_CharacterAI.enabled = false;
    }
    void CoiiderONInvoke()
    {
        m_CapsuleCollider.enabled = true;
    }
    void IsRenderOFFInvoke()
    {
        m_IsRendered.enabled = false;
    }
}
