/*
 * Awake stores the local pose of every transform under the hips as a rest pose and optionally
 * copies a template ragdoll. It then gathers only the rigidbodies on humanoid bones and makes them
 * kinematic with their colliders off. Death and respawn events from the EventHandler drive
 * RagdollON and RagdollOFF. Update counts the time spent in ragdoll and, when a recovery time was
 * given and the character still has health, calls RagdollOFF itself. RagdollFreeze keeps the
 * ragdoll state but stops the bodies, and marks this with isRagDollDestroy so a later RagdollON
 * starts a fresh fall.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.ThirdPersonController;

/// <summary>
/// Switches a character between animation and ragdoll. The ragdoll is the set of rigidbodies and
/// colliders on the bones (copied from a ragdoll template by RagdollSet). In ragdoll the animator
/// and the root capsule are off and the bone bodies simulate; going back makes them kinematic and
/// turns the animator on. The character falls into ragdoll on death and gets up on respawn.
/// </summary>
public class RagdollGenerater : MonoBehaviour
{
    /// <summary>
    /// True from RagdollON until RagdollOFF, including while frozen.
    /// </summary>
    public bool isRagDoll;
    // 物理を止めて固めた状態
    public bool isRagDollDestroy;
    // ラグドールの複製元
    public GameObject RagdollCopy;
    // ラグドールになってからの秒数
    public float RagdollCount;
    public Transform ShoulderR_T;

    private Animator m_Animator;
    private Rigidbody m_Rigidbody;
    private CapsuleCollider m_CapsuleCollider;
    private Transform m_Hips;
    private List<Rigidbody> m_Bodies = new List<Rigidbody>();
    private List<Collider> m_BoneColliders = new List<Collider>();
    private Transform[] m_Bones;
    private Vector3[] m_BonePos;
    private Quaternion[] m_BoneRot;
    /// <summary>
    /// Seconds after which Update gets the character up; 0 means never. RagdollON sets it and
    /// RagdollOFF clears it.
    /// </summary>
    private float m_RecoverTime;

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_CapsuleCollider = GetComponent<CapsuleCollider>();
        if (m_Animator != null)
        {
            m_Hips = m_Animator.GetBoneTransform(HumanBodyBones.Hips);
            if (ShoulderR_T == null)
            {
                ShoulderR_T = m_Animator.GetBoneTransform(HumanBodyBones.RightShoulder);
            }
        }
        if (m_Hips == null)
        {
            // Without an animator or a hips bone, the whole hierarchy under the root is treated as
            // the bone set.
            m_Hips = transform;
        }
        // 初期姿勢を覚える
        m_Bones = m_Hips.GetComponentsInChildren<Transform>(true);
        // Parallel arrays indexed like m_Bones; ResetTransform writes them back, so they are
        // filled before any ragdoll can move the bones.
        m_BonePos = new Vector3[m_Bones.Length];
        m_BoneRot = new Quaternion[m_Bones.Length];
        for (int i = 0; i < m_Bones.Length; i++)
        {
            m_BonePos[i] = m_Bones[i].localPosition;
            m_BoneRot[i] = m_Bones[i].localRotation;
        }
        if (RagdollCopy != null)
        {
            // The template copy runs after the rest pose is stored; it adds components but does
            // not move bones.
            RagdollSet(RagdollCopy);
        }
        CollectBodies();
        // Starts animated: the bone bodies are kinematic and their colliders off, so the animator
        // drives the bones.
        SetBodiesActive(false);
    }

    void Start()
    {
        // Paired with the unregistering in OnDestroy.
        EventHandler.RegisterEvent(gameObject, "OnDeath", OnDeath);
        EventHandler.RegisterEvent(gameObject, "OnRespawn", OnRespawn);
    }

    void OnDestroy()
    {
        EventHandler.UnregisterEvent(gameObject, "OnDeath", OnDeath);
        EventHandler.UnregisterEvent(gameObject, "OnRespawn", OnRespawn);
    }

    void Update()
    {
        if (!isRagDoll)
        {
            return;
        }
        RagdollCount += Time.deltaTime;
        // Example: after RagdollON(3), once 3 seconds have passed with health above 0, RagdollOFF
        // runs; at 0 health the character keeps lying and the counter keeps growing.
        if (m_RecoverTime > 0f && RagdollCount >= m_RecoverTime && IsAlive())
        {
            RagdollOFF();
        }
    }

    private void OnDeath()
    {
        // 0 keeps a dead character down until OnRespawn.
        RagdollON(0f);
    }

    private void OnRespawn()
    {
        RagdollOFF();
    }

    private bool IsAlive()
    {
        Health health = GetComponent<Health>();
        // Without a Health component the character counts as alive.
        return health == null || health.CurrentHealth > 0f;
    }

    // 人型の骨に付いた剛体だけを集める（持ち物の剛体は含めない）
    private void CollectBodies()
    {
        m_Bodies.Clear();
        m_BoneColliders.Clear();
        Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>(true);
        for (int i = 0; i < rbs.Length; i++)
        {
            // The root's own rigidbody is handled separately by RagdollON and RagdollOFF, so it is
            // skipped here.
            if (rbs[i].gameObject == gameObject || !IsBone(rbs[i].transform))
            {
                continue;
            }
            m_Bodies.Add(rbs[i]);
            m_BoneColliders.AddRange(rbs[i].GetComponents<Collider>());
        }
    }

    private bool IsBone(Transform t)
    {
        if (m_Animator == null)
        {
            return true;
        }
        // Checks every humanoid bone of the avatar; LastBone marks the end of the enum, not a
        // bone, and is skipped.
        foreach (HumanBodyBones b in System.Enum.GetValues(typeof(HumanBodyBones)))
        {
            if (b.ToString() != "LastBone" && m_Animator.GetBoneTransform(b) == t)
            {
                return true;
            }
        }
        return false;
    }

    private void SetBodiesActive(bool bl)
    {
        for (int i = 0; i < m_Bodies.Count; i++)
        {
            // Active means simulated (kinematic off, colliders on); inactive is the reverse.
            m_Bodies[i].isKinematic = !bl;
        }
        for (int i = 0; i < m_BoneColliders.Count; i++)
        {
            m_BoneColliders[i].enabled = bl;
        }
    }

    /// <summary>
    /// Copies the ragdoll of a template onto the bones of the same names: rigidbody mass and the
    /// colliders' shapes.
    /// </summary>
    public void RagdollSet(GameObject ragdoll)
    {
        if (ragdoll == null)
        {
            return;
        }
        RagdollCopy = ragdoll;
        Rigidbody[] rbs = ragdoll.GetComponentsInChildren<Rigidbody>(true);
        for (int i = 0; i < rbs.Length; i++)
        {
            // Bones are matched by name anywhere under the root, and the first depth-first match
            // wins; template parts whose name is not found, or that match the root itself, are
            // skipped.
            Transform bone = FindBone(transform, rbs[i].name);
            if (bone == null || bone == transform)
            {
                continue;
            }
            Rigidbody rb = bone.GetComponent<Rigidbody>();
            if (rb == null)
            {
                rb = bone.gameObject.AddComponent<Rigidbody>();
            }
            rb.mass = rbs[i].mass;
            // New or existing bodies follow the current mode; SetBodiesActive below then applies
            // it to all collected bodies.
            rb.isKinematic = !isRagDoll;
            CopyCollider(rbs[i].GetComponent<Collider>(), bone.gameObject);
        }
        CollectBodies();
        SetBodiesActive(isRagDoll);
    }

    private static Transform FindBone(Transform parent, string boneName)
    {
        if (parent.name == boneName)
        {
            return parent;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform t = FindBone(parent.GetChild(i), boneName);
            if (t != null)
            {
                return t;
            }
        }
        return null;
    }

    private static void CopyCollider(Collider from, GameObject to)
    {
        // A bone that already has any collider keeps it; only capsule, box and sphere shapes are
        // copied, and other shapes are ignored.
        if (from == null || to.GetComponent<Collider>() != null)
        {
            return;
        }
        if (from is CapsuleCollider)
        {
            CapsuleCollider f = (CapsuleCollider)from;
            CapsuleCollider c = to.AddComponent<CapsuleCollider>();
            c.center = f.center;
            c.radius = f.radius;
            c.height = f.height;
            c.direction = f.direction;
        }
        else if (from is BoxCollider)
        {
            BoxCollider f = (BoxCollider)from;
            BoxCollider c = to.AddComponent<BoxCollider>();
            c.center = f.center;
            c.size = f.size;
        }
        else if (from is SphereCollider)
        {
            SphereCollider f = (SphereCollider)from;
            SphereCollider c = to.AddComponent<SphereCollider>();
            c.center = f.center;
            c.radius = f.radius;
        }
    }

    /// <summary>
    /// Into ragdoll. time above 0 gets the character up again after that many seconds if alive;
    /// 0 leaves it lying.
    /// </summary>
    public void RagdollON(float time)
    {
        m_RecoverTime = time;
        // Calling this on a running ragdoll only updates the recovery time; a frozen ragdoll
        // (isRagDollDestroy) starts a new fall.
        if (isRagDoll && !isRagDollDestroy)
        {
            return;
        }
        isRagDoll = true;
        isRagDollDestroy = false;
        RagdollCount = 0f;
        if (m_Animator != null)
        {
            m_Animator.enabled = false;
        }
        if (m_CapsuleCollider != null)
        {
            m_CapsuleCollider.enabled = false;
        }
        if (m_Rigidbody != null)
        {
            // The root body is stopped and made kinematic so the root stays put while the bone
            // bodies fall.
            m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.isKinematic = true;
        }
        SetBodiesActive(true);
    }

    /// <summary>
    /// Back to animation: the root moves to where the body lies, the bones take their pose again.
    /// </summary>
    public void RagdollOFF()
    {
        if (isRagDoll)
        {
            // Moved only when leaving ragdoll, where the hips have fallen away from the root.
            ResetRootPosition();
        }
        isRagDoll = false;
        isRagDollDestroy = false;
        RagdollCount = 0f;
        m_RecoverTime = 0f;
        // Bone bodies are stopped before they turn kinematic and before the rest pose is written
        // back.
        ResetVelocity();
        SetBodiesActive(false);
        ResetTransform();
        if (m_Rigidbody != null)
        {
            m_Rigidbody.isKinematic = false;
        }
        if (m_CapsuleCollider != null)
        {
            m_CapsuleCollider.enabled = true;
        }
        if (m_Animator != null)
        {
            m_Animator.enabled = true;
        }
    }

    // 物理を止めて今の形で固める
    public void RagdollFreeze()
    {
        ResetVelocity();
        for (int i = 0; i < m_Bodies.Count; i++)
        {
            m_Bodies[i].isKinematic = true;
        }
        // Marks the frozen state; isRagDoll stays true and Update's recovery timer keeps running.
        isRagDollDestroy = true;
    }

    // 骨を最初の姿勢に戻す
    public void ResetTransform()
    {
        for (int i = 0; i < m_Bones.Length; i++)
        {
            // Bones destroyed since Awake are skipped; the arrays keep their old slots.
            if (m_Bones[i] == null)
            {
                continue;
            }
            m_Bones[i].localPosition = m_BonePos[i];
            m_Bones[i].localRotation = m_BoneRot[i];
        }
    }

    public void ResetVelocity()
    {
        for (int i = 0; i < m_Bodies.Count; i++)
        {
            m_Bodies[i].velocity = Vector3.zero;
            m_Bodies[i].angularVelocity = Vector3.zero;
        }
    }

    // 体の位置にルートを合わせる
    public void ResetRootPosition()
    {
        if (m_Hips == null || m_Hips == transform)
        {
            return;
        }
        Vector3 hips = m_Hips.position;
        // The root takes the hips' horizontal position but keeps its height, and the hips are put
        // back at their world spot because moving the root moved them too. Example: hips at (5,
        // 0.2, 3) and root at (0, 0, 0) give a root at (5, 0, 3), with the hips still at (5, 0.2,
        // 3).
        transform.position = new Vector3(hips.x, transform.position.y, hips.z);
        m_Hips.position = hips;
    }

    public void ZeroHipTransform()
    {
        if (m_Hips == null || m_Hips == transform)
        {
            return;
        }
        m_Hips.localPosition = Vector3.zero;
        m_Hips.localRotation = Quaternion.identity;
    }

    // 肩に担がれた姿勢：脚を下げ腕を垂らす
    public void PoseShoulderDown()
    {
        // Local rotations are set outright, not added, and an enabled animator overwrites them on
        // its next update.
        SetBoneRotation(HumanBodyBones.LeftUpperLeg, Quaternion.Euler(20f, 0f, 0f));
        SetBoneRotation(HumanBodyBones.RightUpperLeg, Quaternion.Euler(20f, 0f, 0f));
        SetBoneRotation(HumanBodyBones.LeftUpperArm, Quaternion.Euler(0f, 0f, -80f));
        SetBoneRotation(HumanBodyBones.RightUpperArm, Quaternion.Euler(0f, 0f, 80f));
    }

    // 運転席に座った姿勢：腿を上げ膝を曲げ腕を前へ
    public void PoseDrive()
    {
        SetBoneRotation(HumanBodyBones.LeftUpperLeg, Quaternion.Euler(-90f, 0f, 0f));
        SetBoneRotation(HumanBodyBones.RightUpperLeg, Quaternion.Euler(-90f, 0f, 0f));
        SetBoneRotation(HumanBodyBones.LeftLowerLeg, Quaternion.Euler(90f, 0f, 0f));
        SetBoneRotation(HumanBodyBones.RightLowerLeg, Quaternion.Euler(90f, 0f, 0f));
        SetBoneRotation(HumanBodyBones.LeftUpperArm, Quaternion.Euler(-60f, 0f, 0f));
        SetBoneRotation(HumanBodyBones.RightUpperArm, Quaternion.Euler(-60f, 0f, 0f));
    }

    private void SetBoneRotation(HumanBodyBones bone, Quaternion rot)
    {
        if (m_Animator == null)
        {
            return;
        }
        Transform t = m_Animator.GetBoneTransform(bone);
        if (t != null)
        {
            t.localRotation = rot;
        }
    }

    // 拳の当たり判定を切る
    public void FistColOFF()
    {
        if (m_Animator == null)
        {
            return;
        }
        HumanBodyBones[] fists = { HumanBodyBones.LeftHand, HumanBodyBones.RightHand };
        for (int i = 0; i < fists.Length; i++)
        {
            Transform t = m_Animator.GetBoneTransform(fists[i]);
            if (t == null)
            {
                continue;
            }
            // Includes inactive children, so colliders on hidden parts under the hands are turned
            // off too.
            Collider[] cols = t.GetComponentsInChildren<Collider>(true);
            for (int j = 0; j < cols.Length; j++)
            {
                cols[j].enabled = false;
            }
        }
    }

    public void HeadRB_ONOFF(bool bl)
    {
        if (m_Animator == null)
        {
            return;
        }
        Transform head = m_Animator.GetBoneTransform(HumanBodyBones.Head);
        if (head == null)
        {
            return;
        }
        Rigidbody rb = head.GetComponent<Rigidbody>();
        if (rb != null)
        {
            // Same meaning as SetBodiesActive, but for the head alone: true simulates it, false
            // makes it kinematic with its collider off.
            rb.isKinematic = !bl;
        }
        Collider col = head.GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = bl;
        }
    }

    // 画面外でもメッシュを更新させる
    public void UpdateOffScreenON()
    {
        SkinnedMeshRenderer[] smrs = GetComponentsInChildren<SkinnedMeshRenderer>(true);
        for (int i = 0; i < smrs.Length; i++)
        {
            // Skinned meshes then recompute their bounds every frame, even when off screen.
            smrs[i].updateWhenOffscreen = true;
        }
    }

    // 爆発で骨の剛体を吹き飛ばす
    public void AddExplosionForceRigidbodies(float force, Vector3 pos, float radius)
    {
        for (int i = 0; i < m_Bodies.Count; i++)
        {
            // Only the bone bodies are pushed, and they move only while non-kinematic, that is, in
            // ragdoll.
            m_Bodies[i].AddExplosionForce(force, pos, radius);
        }
    }

    // 位置や速度が壊れていたら戻す
    public void IsNAN_and_IsInfinityReset()
    {
        if (IsBad(transform.position))
        {
            // A NaN or infinite position sends the root to the world origin.
            transform.position = Vector3.zero;
        }
        if (m_Rigidbody != null && (IsBad(m_Rigidbody.velocity) || IsBad(m_Rigidbody.angularVelocity)))
        {
            m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.angularVelocity = Vector3.zero;
        }
        bool broken = false;
        for (int i = 0; i < m_Bones.Length; i++)
        {
            // Only local positions are checked; any bad bone resets all bones to the rest pose and
            // stops their bodies.
            if (m_Bones[i] != null && IsBad(m_Bones[i].localPosition))
            {
                broken = true;
            }
        }
        if (broken)
        {
            ResetVelocity();
            ResetTransform();
        }
    }

    private static bool IsBad(Vector3 v)
    {
        return float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z)
            || float.IsInfinity(v.x) || float.IsInfinity(v.y) || float.IsInfinity(v.z);
    }
}
