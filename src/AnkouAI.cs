/*
 * Controls a creature that notices a tagged player entering its trigger, chases it, leaps at its
 * head bone and clings there, and falls physically when its health reaches zero. OnTriggerEnter
 * picks the target and starts the chase. FixedUpdate runs one block per Mode; the blocks are
 * tested in sequence, so a mode set by one block can be acted on by a later block in the same
 * step. RigidbodyON and EatHeadCheck switch the body between free physics under its original
 * parent and a frozen child of the head.
 */
using Opsive.ThirdPersonController;
using UnityEngine;
public class AnkouAI : MonoBehaviour
{
    //-------------------------
    //列挙型
    //-------------------------
    public enum Mode
    {
        None,
        Idle,
        Sleep,
        Die,
        Seach,
        Chase,
        Attack,
        Goto,
        Defend,
        Guard,
        Runaway,
        Rotate,
        JumpReady,
        Jumping,
        EatHead
    }
    /// <summary>
    /// Cast to int for the Animator's State parameter, so the declaration order is the animator
    /// contract, from Idle 0 through Eat 5.
    /// </summary>
    public enum Anime
    {
        Idle,
        Walk,
        JumpReady,
        Jump,
        EatHead,
        Eat
    }

    //-------------------------
    //変数
    //-------------------------
    [SerializeField]
    private GameObject Target = null;
    [SerializeField]
    private Mode isMode = Mode.None;
    private Anime isAnime = Anime.Idle;

    /// <summary>
    /// Chasing moves at Speed × 2 = 0.4 units per second, and the leap at Speed × 30 = 6 units per
    /// second.
    /// </summary>
    private float Speed = 0.2f;

    private Animator m_Animator = null;
    private Rigidbody m_Rigidbody = null;
    private BoxCollider m_BoxCollider = null;
    private SphereCollider m_SphereCollider = null;
    private CapsuleCollider m_CapsuleCollider = null;
    private Health m_Health;

    [SerializeField]
    private Transform Head_T = null;
    [SerializeField]
    private HumanBodyBones HeadBone = HumanBodyBones.Head;


    private bool isDie = false;
    private float DieAnimeCnt = 0;

    private Transform ParentTrm = null;

    /// <summary>
    /// Cooldown in seconds after a retarget. OnTriggerEnter ignores players while it is above zero,
    /// and it only counts down in steps that reach the end of FixedUpdate.
    /// </summary>
    private float TargetChangeWait = 0;
    
    public bool Started = false;

    //-------------------------
    //アウェイクイベント
    //-------------------------
    void Awake()
    {
        //コンポーネント取得
        m_Animator = GetComponent<Animator>();
        m_Rigidbody = gameObject.GetComponent<Rigidbody>();
        m_BoxCollider = gameObject.GetComponent<BoxCollider>();
        m_SphereCollider = gameObject.GetComponent<SphereCollider>();
        m_CapsuleCollider = GetComponent<CapsuleCollider>();
        m_Health = gameObject.GetComponent<Health>();

        // Original parent, restored by RigidbodyON when the creature detaches from a head.
        ParentTrm = transform.parent;

        Started = true;
    }

    /// <summary>
    /// Undoes the death state: it re-enables the animator, sets the walk animation and removes all
    /// rigidbody constraints. Resetting isDie lets the next zero-health step report the clear
    /// again.
    /// </summary>
    public void ResetDeath()
    {
        isDie = false;
        DieAnimeCnt = 0;
        if (m_Animator != null)
        {
            m_Animator.enabled = true;
        }
        AnimeSet(Anime.Walk);
        if (m_Rigidbody != null)
            m_Rigidbody.constraints = RigidbodyConstraints.None;
    }

    //-------------------------
    //アップデートイベント
    //-------------------------
    void FixedUpdate()
    {
        //死亡分岐
        if (m_Health.CurrentHealth <= 0)
        {
            // First zero-health step only: reports the clear once and detaches the creature from
            // any head.
            if (!isDie)
            {
                isDie = true;
                KateikaManager.Instance.CheckClear(KateikaManager.EventName.Ankou);
                RigidbodyON();
            }

            if (isDie & m_Animator.enabled)
            {
                DieAnimeCnt += Time.deltaTime;

                // After half a second the animator is switched off, which also stops this block
                // from repeating. The body is then flipped upside down and nudged upward.
                if (DieAnimeCnt > 0.5f)
                {
                    m_Animator.enabled = false;
                    transform.localRotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 180));
                    m_Rigidbody.AddForce(new Vector3(0, 20, 0));
                }
            }

            return;
        }

        if (Target == null)
        {
            return;
        }

        // Catches a body that fell through the floor by putting it back at local height 1 under
        // its current parent.
        if (transform.localPosition.y < -10)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 1f, transform.localPosition.z);
        }
        //AI分岐
        if (SystemManager.Instance.m_CharaPlace != SystemManager.PlaceID.SchoolIn)
        {
            return;
        }

        if (isMode == Mode.Rotate)
        {
            AnimeSet(Anime.Walk);
            transform.Rotate(new Vector3(0, -5, 0));

            //目標の向きに回転したらやめる
            if (Mathf.DeltaAngle(transform.eulerAngles.y, Target.transform.eulerAngles.y) < -0.2f)
            {
                Debug.Log("RotateToTargetRotation Complite " + name);
                isMode = Mode.None;

                //移動可能にする
                EventHandler.ExecuteEvent<bool>(gameObject, "OnAllowGameplayInput", false);

                Invoke("CheckComplite", 0);
            }

            // Runs after the angle test, so the None set above is replaced in the same step by
            // Chase or JumpReady.
            CheckCanAttackDistance();
        }

        if (isMode == Mode.Chase)
        {
            AnimeSet(Anime.Walk);

            Vector3 vec3 = Vector3.MoveTowards(transform.position, Target.transform.position, Time.deltaTime * Speed * 2);
            transform.position = vec3;
            transform.LookAt(Target.transform);

            CheckCanAttackDistance();
        }
        if (isMode == Mode.JumpReady)
        {
            // Mode becomes None, so nothing moves while the jump-ready animation plays until
            // Jumping switches to the leap.
            isMode = Mode.None;
            AnimeSet(Anime.JumpReady);
        }
        if (isMode == Mode.Jumping)
        {
            Vector3 vec3;
            if (Head_T != null)
            {
                vec3 = Vector3.MoveTowards(transform.position, Head_T.position, Time.deltaTime * Speed * 30);
            }
            else
            {
                vec3 = Vector3.MoveTowards(transform.position, Target.transform.position, Time.deltaTime * Speed * 30);
            }

            transform.position = vec3;
            transform.LookAt(Target.transform);

            // Passing false keeps the leap going until the body comes within reach of the head.
            EatHeadCheck(false);
        }
        if (isMode == Mode.EatHead)
        {
            // A box collider that is no longer a trigger means RigidbodyON has detached the
            // creature. It then either re-attaches if it is still near the head or falls back to
            // Chase.
            if (!m_BoxCollider.isTrigger) EatHeadCheck(true);

            transform.localPosition = new Vector3(-0.002f, 0.195f, -0.08f);
            transform.localRotation = Quaternion.Euler(new Vector3(100.2f, 0, 0));
        }

        TargetChangeWait -= Time.deltaTime;
    }
    private void Jumping()
    {
        isMode = Mode.Jumping;
        AnimeSet(Anime.Jump);
    }
    private void EatHeadCheck(bool bl)
    {
        bool check = false;

        if (Head_T != null)
        {
            // A squared distance below 0.5 means within about 0.71 units.
            if ((transform.position - Head_T.transform.position).sqrMagnitude < 0.5f)
            {
                check = true;
            }
        }
        if (Head_T == null)
        if ((transform.position - Target.transform.position).sqrMagnitude < 0.5f)
            {
                check = true;
            }


        if (check)
        {
            //頭にくっつける
            if (Head_T != null) transform.SetParent(Head_T.transform);
            else transform.SetParent(Target.transform);

            // Freezing the body and making the box a trigger let it ride the head without physics
            // pushing it away.
            m_Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            m_BoxCollider.isTrigger = true;
            m_SphereCollider.enabled = false;
            m_CapsuleCollider.enabled = true;
            isMode = Mode.EatHead;
            AnimeSet(Anime.EatHead);
        }
        else
        {
            if (bl) isMode = Mode.Chase;
        }
    }

    private void EatHeadCheckT()  //反転用
    {
        EatHeadCheck(true);
    }

    private void CheckCanAttackDistance()
    {
        // The squared threshold of 2 means the leap starts within about 1.41 units of the target's
        // root.
        if ((transform.position - Target.transform.position).sqrMagnitude > 2)
        {
            isMode = Mode.Chase;
        }
        else
        {
            isMode = Mode.JumpReady;
        }
    }
    private void AnimeSet(Anime aID)
    {
        isAnime = aID;
        if (m_Animator != null)
            m_Animator.SetInteger("State", (int)aID);
    }


    void OnTriggerEnter(Collider other)
    {
        if (isDie)
        {
            return;
        }

        if (isMode == Mode.EatHead ||TargetChangeWait>0f)
        {
            return;
        }
        if (other.tag == "Player" || other.tag == "Character 1" || other.tag == "Character 2")
        {
            Opsive.ThirdPersonController.Health _Health = other.gameObject.GetComponent<Opsive.ThirdPersonController.Health>();
            if (_Health == null || _Health.CurrentHealth <= 0)
            {
                return;
            }
            Target = other.gameObject;
            // For a rig without this bone the result is null, and the leap and grab then aim at
            // the target's root instead.
            Head_T = other.gameObject.GetComponent<Animator>().GetBoneTransform(HeadBone);
            isMode = Mode.Chase;
            RigidbodyON();
            TargetChangeWait = 1f;
        }
    }

    public void RigidbodyON()
    {
        transform.SetParent(ParentTrm);
        // Only a frozen body is relaxed to FreezeRotation; the None written first is overwritten
        // at once.
        if (m_Rigidbody.constraints == RigidbodyConstraints.FreezeAll)
        {
            m_Rigidbody.constraints = RigidbodyConstraints.None;
            m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        }

        m_Rigidbody.useGravity = true;
        m_Rigidbody.isKinematic = false;
        m_CapsuleCollider.enabled = false;

        // Clearing the trigger flag is what the EatHead branch checks to notice the detachment.
        m_BoxCollider.isTrigger = false;
    }

}
