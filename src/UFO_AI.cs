/*
 * Drives one UFO. It periodically rolls a random movement mode and, while taking off, flying or
 * landing, moves toward random points from UFOManager. Its speed and turret aggression rise as its
 * health falls. When health reaches zero it switches off its turrets and this component, then
 * releases its rigidbody to fall half a second later.
 */
using UnityEngine;
using UnityEngine.AI;
using Opsive.ThirdPersonController;
using Sirenix.OdinInspector;
using DG.Tweening;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.AI;
using Opsive.ThirdPersonController.Integrations.EVP;

public class UFO_AI : MonoBehaviour
{
    public float speed = 1f;
    private enum MoveMode
    {
        Stop,
        TakeOff,
        Fly,
        Landing,
        Die,
        None
    }
    private MoveMode NewMoveMode = MoveMode.None;
    [SerializeField]
    private GameObject LightObj;


    [SerializeField]
    private MoveMode isMoveMode;

    [SerializeField]
    private Transform GotoPos;


    [SerializeField]
    private float WingAnime;
    private float CntTime;
    private float TimeOri;

    private bool WingAnimeOpen = true;

    private Health m_Health;
    private Rigidbody m_Rigidbody;
    private bool isDie;


    void Awake()
    {
        // The int overload gives 0 to 9. Because TimeOri is fixed, this UFO re-rolls every 10
        // minus TimeOri seconds, e.g. about every 6 s for TimeOri 4.
        TimeOri = Random.Range(0,10);
        m_Health = GetComponent<Health>();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_SimpleTurret = GetComponent<SimpleTurret>();
    }

    /// <summary>
    /// Returns the UFO to a living, frozen state: full health, all rigidbody axes locked and no
    /// attack stage.
    /// </summary>
    public      void Reset()
    {
        m_Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        m_Health.Heal(m_Health.MaxHealth);

        isDie = false;
        isAttackMode = 0;
    }

    void Update()
    {

        if (m_Health.CurrentHealth <= 0)
        {
            // RigidbodyON is scheduled once per death, 0.5 s later. The turrets and this component
            // are then switched off, so Update stops.
            if (m_Rigidbody.constraints != RigidbodyConstraints.None)
            {
                if (isDie == false)
                {
                    isDie = true;
                    Invoke("RigidbodyON", 0.5f);
                }
            }
            m_SimpleTurret.enabled = false;
            m_SimpleTurret2.enabled = false;
            this.enabled = false;
            return;
        }

        CntTime += Time.deltaTime;

        
        if (CntTime + TimeOri > 10f)
        {
            CntTime = 0f;

            // No new mode is rolled during TakeOff or Landing, so those modes end only on reaching
            // their target.
            if (isMoveMode != MoveMode.TakeOff && isMoveMode != MoveMode.Landing)
            {
                // Random.Range with ints excludes 4, so only Stop, TakeOff, Fly or Landing can
                // come out.
                NewMoveMode = (MoveMode)Random.Range(0,4);

                // A flying UFO told to stop lands first. A stopped UFO ignores Landing and Fly, so
                // from Stop it can only stay put or take off.
                if (isMoveMode == MoveMode.Fly)
                {
                    if (NewMoveMode == MoveMode.Stop )
                    {
                        NewMoveMode = MoveMode.Landing;
                    }
                }
                if (isMoveMode == MoveMode.Stop)
                {
                    if (NewMoveMode == MoveMode.Landing ||  NewMoveMode == MoveMode.Fly)
                    {
                        NewMoveMode = MoveMode.None;
                    }
                }
                if (isMoveMode == MoveMode.Landing)
                {
                    NewMoveMode = MoveMode.None;
                }
                if (isMoveMode == MoveMode.TakeOff)
                {
                    NewMoveMode = MoveMode.None;
                }
            }

            // Each TakeOff, Fly or Landing choice picks a fresh random target, so re-rolling Fly
            // changes course mid-air.
            if ((NewMoveMode == MoveMode.TakeOff && isMoveMode != MoveMode.TakeOff) || NewMoveMode == MoveMode.Fly)
            {
                GotoPos = UFOManager.Instance.UFO_RandomPoint[Random.Range(0, UFOManager.Instance.UFO_RandomPoint.GetLength(0))];
            }
            if (NewMoveMode == MoveMode.Landing)
            {
                GotoPos = UFOManager.Instance.UFO_RandomPoint[Random.Range(0, UFOManager.Instance.UFO_RandomPoint.GetLength(0))];
            }

            
            if(NewMoveMode!=MoveMode.None) {
                isMoveMode = NewMoveMode;
                NewMoveMode = MoveMode.None;
            }
        }

        
        if (isMoveMode == MoveMode.TakeOff || isMoveMode == MoveMode.Fly || isMoveMode == MoveMode.Landing)
        {
            // Lower health means more speed, and attack stages rise one a frame (1→2→3→4) up to the
            // stage of the health band, so one big hit still reaches it.
            if (m_Health.CurrentHealth < 100)
            { //攻撃強化
                speed = 12f;
                if (isAttackMode > 0 && isAttackMode < 4)
                {
                    isAttackMode++;
                    m_SimpleTurret.SetRotationSpeed(100);
                }
            }else
            if (m_Health.CurrentHealth < 200) 
            {//攻撃強化
                speed = 8f;
                if (isAttackMode > 0 && isAttackMode < 3)
                {
                    isAttackMode++;
                    m_SimpleTurret.SetRotationSpeed(60);
                }
            } else
            if(m_Health.CurrentHealth < 500)
            {
                speed = 5f;
                if(isAttackMode == 1)
                {
                    isAttackMode++;
                    m_SimpleTurret.SetRotationSpeed(40);
                }
            }
            // Attack begins below 1000 health at stage 1. This check runs after the band checks,
            // so stages rise from the next frame on. For example, a first hit to 150 gives speed 8
            // and stage 1, then stages 2 and 3 over the next two frames. Stage 3 holds until
            // health drops under 100.
            if (m_Health.CurrentHealth < 1000 && isAttackMode == 0)
            {    //攻撃開始
                isAttackMode = 1;
                m_SimpleTurret.AttackStart(SystemManager.Instance.m_Character.transform);
            }


            // MoveTowards moves at most speed units per second and never overshoots GotoPos.
            transform.position = Vector3.MoveTowards(transform.position, GotoPos.position, speed * Time.deltaTime);

            transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y + 1,transform.localEulerAngles.z);

            // Arrival means within about 0.22 units (squared distance 0.05). TakeOff then becomes
            // Fly and Landing becomes Stop, while a flying UFO hovers there until the next roll.
            if ((transform.position - GotoPos.position).sqrMagnitude < 0.05f)
            {
                if (isMoveMode == MoveMode.TakeOff) isMoveMode = MoveMode.Fly;
                if (isMoveMode == MoveMode.Landing) isMoveMode = MoveMode.Stop;
            }
        }
    }
    public SimpleTurret m_SimpleTurret;
    public SimpleTurret m_SimpleTurret2;
    [SerializeField]
    int isAttackMode;

    /// <summary>
    /// Unlocking every axis, enabling gravity and making the body non-kinematic lets the dead UFO
    /// fall under physics.
    /// </summary>
    public void RigidbodyON()  {
        m_Rigidbody.constraints = RigidbodyConstraints.None;
        m_Rigidbody.useGravity = true;
        m_Rigidbody.isKinematic = false;
    }
}
