/*
 * Pushes a Rigidbody forward, adds timed upward jump impulses, spins it around its local yaw, and
 * briefly squashes its height after a hard enough collision. On frames where
 * SystemManager.FrameCnt equals 5 or 15 it measures the distance to the player. Beyond 300 units
 * it pauses all motion, or destroys the object when DistantDestroy is set. Start attaches the
 * requested particles once and records the unsquashed height that the wobble scales against.
 */
using System.Collections.Generic;
using UnityEngine;
using RootMotion.FinalIK;

// 歩いたり跳んだり
public class CharaMove : MonoBehaviour
{
    public bool WalkForward;                        // 前進
    public float WalkSpeed = 5f;                    // 移動速度
    public List<Transform> WalkPoints = new List<Transform>();
    public bool AutoJump;                           // 自動ジャンプ
    [SerializeField] public float JumpInterval = 1f;// 自動ジャンプの間隔
    [SerializeField] public float JumpForce = 100f; // 自動ジャンプの力

    public float Rotate;                            // 回転

    float JumpTiming;
    /// <summary>
    /// Height that the wobble scales against, captured from localScale.y in Start; a prefab with y
    /// scale 2 squashes to 1.32 at the deepest step (0.66 × 2).
    /// </summary>
    float OriginalH = 1f;                           // 元の高さ
    Rigidbody rb;

    [SerializeField] float StartVelocity = 3f;      // ジェリー開始衝撃
    public bool JellyAnime;                         // ジェリーアニメ
    int Jellyframe;                                 // ジェリーアニメのフレーム
    bool JellyAnimeON;                              // ジェリーアニメ

    [SerializeField] public bool ParticleZZZ;       // パーティクル
    [SerializeField] public bool ParticleFun;

    /// <summary>
    /// Cleared while the player is more than 300 units away; Update then skips all movement and
    /// animation until a later distance check sets it again.
    /// </summary>
    bool loopON = true;
    public bool DistantDestroy;                     // ずっと遠いと自動消滅

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }
    void Start()
    {
        if (ParticleZZZ == true)
        {
            ParticleManager.Instance.MakeParticle(gameObject, ParticleManager.Ptype.ZZZ, false);
        }
        if (ParticleFun == true)
        {
            ParticleManager.Instance.MakeParticle(gameObject, ParticleManager.Ptype.Fun, true);
        }
        
        OriginalH = transform.localScale.y;
    }
    // Update is called once per frame
    void Update()
    {
        // The check frame ends with return, so no force, rotation or wobble step is applied on
        // that frame even when the player is close.
        if (SystemManager.FrameCnt == 5||SystemManager.FrameCnt==15)
        {
            if (SystemManager.Instance.GetDistancePlayer(transform.position) <= 300) loopON = true;
            else loopON = false;
            if(DistantDestroy==true&&loopON==false)
            {
                Destroy(gameObject);
            }
            return;
        }
        if (loopON == false) return;
        if (AutoJump == true)
        {
            // JumpTiming only accumulates while AutoJump is on; with JumpInterval 1 at 60 frames
            // per second, one impulse lands about every 60 frames and the timer restarts at zero.
            JumpTiming += Time.deltaTime;
            if (JumpTiming >= JumpInterval)
            {
                rb.AddForce(transform.up * JumpForce);
                JumpTiming = 0f;
            }
            if (WalkForward == true)
            {
                rb.AddForce(transform.forward * WalkSpeed);
            }
        }
        else
        {
            if (WalkForward == true)
            {
                rb.AddForce(transform.forward * WalkSpeed);
            }
        }
        if (Rotate != 0f)//回転
        {
            // Adds Rotate degrees to the local yaw every frame, so the turn rate follows the frame
            // rate: Rotate 2 at 60 frames per second is about 120 degrees a second.
            transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y + Rotate, transform.localEulerAngles.z);
        }
        // The wobble runs one step per frame across six frames, squashing y to 0.66 and then
        // setting it back to 1. Each y value is a multiple of OriginalH.
        if (JellyAnime == true && JellyAnimeON == true)
        {
            if (Jellyframe == 0) transform.localScale = new Vector3(transform.localScale.x, 0.9f * OriginalH, transform.localScale.z);
            if (Jellyframe == 1) transform.localScale = new Vector3(transform.localScale.x, 0.7f * OriginalH, transform.localScale.z);
            if (Jellyframe == 2) transform.localScale = new Vector3(transform.localScale.x, 0.67f * OriginalH, transform.localScale.z);
            if (Jellyframe == 3) transform.localScale = new Vector3(transform.localScale.x, 0.66f * OriginalH, transform.localScale.z);
            if (Jellyframe == 4) transform.localScale = new Vector3(transform.localScale.x, 0.8f * OriginalH, transform.localScale.z);
            if (Jellyframe == 5) transform.localScale = new Vector3(transform.localScale.x, OriginalH, transform.localScale.z);
            Jellyframe++;
            if (Jellyframe > 5)
            {
                Jellyframe = 0;
                JellyAnimeON = false;
            }
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        if (JellyAnime)
        {
            // The squared relative speed is compared, so with StartVelocity 3 a hit must reach
            // about 1.73 units per second; a hit during a running wobble keeps it on without
            // restarting the frame counter.
            if (collision.relativeVelocity.sqrMagnitude >= StartVelocity)
            {
                JellyAnimeON = true;
            }
        }
    }
}
