/*
 * Drives a bird that perches and flies between points held by GaAI_GotoPoints. On a timer it picks
 * a random mode, filtered so that a perched bird can only stay or take off and a flying bird lands
 * instead of stopping. Takeoff and fly targets come from PosTen, and landing targets come from one
 * of three PosKabe arrays. While moving, the bird faces and eases toward its target and flaps the
 * wing blend shape, switching from TakeOff to Fly or from Landing to Stop on arrival. Once health
 * reaches zero it flaps rapidly, and 0.5 s later RigidbodyON unfreezes the body; Reset refreezes
 * and heals it.
 */
using UnityEngine;
using Opsive.ThirdPersonController;

/// <summary>
/// がああのAI
/// 飛んで行って外灯にとまる
/// </summary>
public class GaAI_Conveni : MonoBehaviour
{
    [SerializeField]
    GameObject WingObj;
    [SerializeField]
    GameObject LegObj;

    SkinnedMeshRenderer m_SkinnedMeshRendererWing;
    SkinnedMeshRenderer m_SkinnedMeshRendererLeg;

    [SerializeField]
    MoveMode isMoveMode;
    /// <summary>
    /// Pending mode from the latest decision; None means keep the current mode.
    /// </summary>
    MoveMode NewMoveMode = MoveMode.None;

    [SerializeField]
    Transform GotoPos;

    public float speed = 1;
    [SerializeField]
    float WingAnime = 0.0f;

    /// <summary>
    /// Seconds since the last decision; reset to 0 each time a decision runs.
    /// </summary>
    float CntTime = 0.0f;
    float TimeOri;
    bool WingAnimeOpen = true;

    Health m_Health;

    Rigidbody m_Rigidbody;

    enum MoveMode
    {
        Stop,
        TakeOff,
        Fly,
        Landing,
        Die,
        None,
    }

    private void Awake()
    {
        m_SkinnedMeshRendererWing = WingObj.GetComponent<SkinnedMeshRenderer>();
        m_SkinnedMeshRendererLeg = LegObj.GetComponent<SkinnedMeshRenderer>();
        // Integer offset from 0 to 4 that shortens this crow's decision interval. For example, 3
        // makes it decide every 2 s.
        TimeOri= Random.Range(0,5);

        m_Health = GetComponent<Health>();
        m_Rigidbody = GetComponent<Rigidbody>();
    }


    public void Reset()
    {
        // Freezes position and rotation again, which also re-arms the death branch in Update
        // because the constraints are no longer None.
        m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
        m_Health.Heal(m_Health.MaxHealth);
        isDie = false;
    }

    bool isDie= false;

    void Update()
    {
        ///死亡判定
        if (m_Health.CurrentHealth <= 0)
        {
            // Once RigidbodyON clears the constraints, this block is skipped and the body is left
            // to physics; the return below still stops all AI while the bird is dead.
            if (m_Rigidbody.constraints != RigidbodyConstraints.None)
            {
                if (!isDie) //初めて死んだ時は吹っ飛ばす
                {
                    isDie = true;
                    // Runs once per death. The unfreeze is delayed 0.5 s, and during that time the
                    // wings flap at 2000 weight per second, a full 0-to-100 sweep every 0.05 s.
                    Invoke("RigidbodyON", 0.5f);
                    m_Rigidbody.angularVelocity = new Vector3(0, 100, 0);

                }

                //体の回転をスタート
                if (isDie)
                {
                    if (WingAnimeOpen)
                    {
                        WingAnime += Time.deltaTime * (1000 * 2);
                    }
                    else
                    {
                        WingAnime -= Time.deltaTime * (1000 * 2);
                    }
                    if (WingAnime > 100)
                    {
                        WingAnime = 100;
                        WingAnimeOpen = false;
                    }
                    if (WingAnime < 0)
                    {
                        WingAnime = 0;
                        WingAnimeOpen = true;
                    }

                    m_SkinnedMeshRendererWing.SetBlendShapeWeight(0, WingAnime);
                    m_SkinnedMeshRendererLeg.SetBlendShapeWeight(0, 100);

                }
            }
            return;
        }

        CntTime += Time.deltaTime;
        if (CntTime + TimeOri > 5)
        {
            CntTime = 0;
            // A bird in the middle of a takeoff or landing is never given a new mode; it finishes
            // its move first.
            if (isMoveMode != MoveMode.TakeOff && isMoveMode != MoveMode.Landing)
            {
                //ここで飛ぶかとまるかの状態を決める
                NewMoveMode = (MoveMode)Random.Range(0, 4);
                // Example: a flying bird that rolls Stop lands instead. A perched bird that rolls
                // Fly or Landing keeps perching, so it can only stay or take off.
                if (isMoveMode == MoveMode.Fly && NewMoveMode == MoveMode.Stop)
                {
                    NewMoveMode = MoveMode.Landing;
                }
                if (isMoveMode == MoveMode.Stop)
                {
                    if (NewMoveMode == MoveMode.Landing || NewMoveMode == MoveMode.Fly) NewMoveMode = MoveMode.None;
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


            // && binds tighter than ||, so a new PosTen target is chosen on TakeOff from any other
            // mode and on every Fly roll, even when the bird is already flying.
            if (NewMoveMode == MoveMode.TakeOff && isMoveMode != MoveMode.TakeOff || NewMoveMode == MoveMode.Fly)
            {
                GotoPos = GaAI_GotoPoints.Instance.PosTen[Random.Range(0, GaAI_GotoPoints.Instance.PosTen.GetLength(0))];
            }

            if (NewMoveMode == MoveMode.Landing)
            {
                // Picks one of the three wall point arrays with equal odds, then a random point
                // within it.
                int wallGroup = Random.Range(0, 3);
                if (wallGroup == 0) GotoPos = GaAI_GotoPoints.Instance.PosKabe1[Random.Range(0, GaAI_GotoPoints.Instance.PosKabe1.GetLength(0))];
                if (wallGroup == 1) GotoPos = GaAI_GotoPoints.Instance.PosKabe2[Random.Range(0, GaAI_GotoPoints.Instance.PosKabe2.GetLength(0))];
                if (wallGroup == 2) GotoPos = GaAI_GotoPoints.Instance.PosKabe3[Random.Range(0, GaAI_GotoPoints.Instance.PosKabe3.GetLength(0))];
            }
            if (NewMoveMode != MoveMode.None)
            {
                // Only a real choice replaces the mode; None leaves the bird as it was.
                isMoveMode = NewMoveMode;
                NewMoveMode = MoveMode.None;
            }
        }
        if (isMoveMode == MoveMode.TakeOff || isMoveMode == MoveMode.Fly || isMoveMode == MoveMode.Landing)
        {
            //テイクオフから飛んでとまるまで　GotoPointに矢印の方向を向けながら移動して回転する
            transform.LookAt(GotoPos);
            // Lerp covers speed * deltaTime of the remaining distance each frame, so the bird
            // slows as it nears the target; with speed 1 at 60 fps that is about 1.7 % per frame.
            transform.position = Vector3.Lerp(transform.position, GotoPos.position, speed * Time.deltaTime);

            if (WingAnimeOpen)
            {
                // At 500 weight per second, a half-flap from 0 to 100 takes 0.2 s.
                WingAnime += Time.deltaTime * 500;
            }
            else
            {
                WingAnime -= Time.deltaTime * 500;
            }
            if (WingAnime > 100)
            {
                WingAnime = 100;
                WingAnimeOpen = false;
            }
            if (WingAnime < 0)
            {
                WingAnime = 0;
                WingAnimeOpen = true;
            }

            m_SkinnedMeshRendererWing.SetBlendShapeWeight(0, WingAnime);
            m_SkinnedMeshRendererLeg.SetBlendShapeWeight(0, 100);

            // Arrival means within about 0.22 units, since the squared distance must be under
            // 0.05.
            if ((transform.position - GotoPos.position).sqrMagnitude < 0.05f)
            {
                if (isMoveMode == MoveMode.TakeOff) isMoveMode = MoveMode.Fly;

                if (isMoveMode == MoveMode.Landing)
                {
                    isMoveMode = MoveMode.Stop;

                    // The bird takes the perch's pitch and roll but keeps its own yaw; a perch
                    // with pitch exactly 0 gets a random whole pitch from 0 to 179.
                    float x = GotoPos.localEulerAngles.x;
                    float z = GotoPos.localEulerAngles.z;
                    if (x == 0) x = Random.Range(0, 180);
                    transform.rotation = Quaternion.Euler(x, transform.eulerAngles.y, z);
                }
            }
        }

        if (isMoveMode == MoveMode.Stop)
        {
            // Perched pose, reapplied every frame: wings at 70 and legs at 0.
            m_SkinnedMeshRendererWing.SetBlendShapeWeight(0, 70);
            m_SkinnedMeshRendererLeg.SetBlendShapeWeight(0, 0);
        }


    }

    /// <summary>
    /// Invoked by name from Update. Removing all constraints also keeps the death branch from
    /// running again.
    /// </summary>
    public void RigidbodyON()
    {
        m_Rigidbody.constraints  = RigidbodyConstraints.None;

        m_Rigidbody.useGravity = true;
        m_Rigidbody.isKinematic = false;
    }

    /// <summary>
    /// がああにダメージを与える
    /// </summary>
    /// <param name="amount"></param>
    /// <param name="position"></param>
    /// <param name="force"></param>
    /// <param name="attacker"></param>
    private void Damage(float amount, Vector3 position, Vector3 force, GameObject attacker)
    {
        // Only logs, and when this hit would bring health to 0 or below, turns on gravity and
        // non-kinematic mode early; it does not subtract health itself.
        if (attacker != null)
        {
            print(attacker.name + " Damaged " + gameObject.name + " amount=" + amount);
        }
        else
        {
            print(gameObject.name + "has kicked the bucket.");
        }


        if (m_Health.CurrentHealth - amount <= 0)
        {
            //死亡状態
            m_Rigidbody.useGravity = true;
            m_Rigidbody.isKinematic = false;
        }
    }
}
