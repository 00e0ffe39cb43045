/*
 * Drives a humanoid's bones from script by writing local rotations directly. Awake resolves each
 * bone Transform through the Animator's humanoid mapping and records the starting rotations as
 * rest angles. FixedUpdate then poses the bones for the mode in animeID. isAnimeID remembers the
 * mode applied on the last posed step, so PoseReset runs once whenever animeID changes, before the
 * new mode's rotations are written. Walk1 swings arms and legs around the stored rest angles, Sit1
 * and Sit2 write fixed poses, and Idle1 only resets.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoneScriptAnimation : MonoBehaviour
{
    /// <summary>
    /// Only Walk1, Idle1, Sit1 and Sit2 have branches in FixedUpdate; any other value changes no
    /// bone and only updates isAnimeID.
    /// </summary>
    public enum AnimeID
    {
        None,
        Walk1,
        Walk2,
        Walk3,
        Run1,
        Run2,
        Run3,
        Run4,
        Run5,
        Idle1,
        Idle2,
        Idle3,
        Idle4,
        Idle5,
        Sit1,
        Sit2,
        Sit3,
        Sit4,
        Sit5,
        Die1,
        Die2,
    }

    private bool plus;
    private int KaitenJiku;
    /// <summary>
    /// Current Walk1 swing offset in degrees, held between -RotateV and RotateV. It is not cleared
    /// on a mode change, so returning to Walk1 resumes from mid-swing.
    /// </summary>
    private float Kaiten;
    /// <summary>
    /// Rest local Euler angles, each component in the 0 to 360 range that eulerAngles returns.
    /// Awake fills the head, arm, leg, knee and foot entries, and Walk1 reads only the x of ArmL_V,
    /// ArmR_V, LegL_V and LegR_V.
    /// </summary>
    private Vector3 HeadV;
    private Vector3 ShoulderL_V;
    private Vector3 ShoulderR_V;
    private Vector3 ArmL_V;
    private Vector3 ArmR_V;
    private Vector3 Arm2L_V;
    private Vector3 Arm2R_V;
    private Vector3 HandL_V;
    private Vector3 HandR_V;
    private Vector3 LegL_V;
    private Vector3 LegR_V;
    private Vector3 KneeL_V;
    private Vector3 KneeR_V;
    private Vector3 FootL_V;
    private Vector3 FootR_V;

    /// <summary>
    /// Mode applied on the last posed step; compared with animeID to detect a change.
    /// </summary>
    public AnimeID isAnimeID;
    /// <summary>
    /// Requested mode, read on every fixed step; defaults to Walk1.
    /// </summary>
    public AnimeID animeID = AnimeID.Walk1;

    [SerializeField] private bool Initialized;
    /// <summary>
    /// Has no initializer, so it holds the enum's zero value, which in HumanBodyBones is Hips.
    /// </summary>
    [SerializeField] private HumanBodyBones Hip;
    [SerializeField] private HumanBodyBones HeadBone = HumanBodyBones.Head;
    [SerializeField] private HumanBodyBones NeckBone = HumanBodyBones.Neck;

    [SerializeField] private HumanBodyBones ShoulderL = HumanBodyBones.LeftShoulder;
    [SerializeField] private HumanBodyBones ShoulderR = HumanBodyBones.RightShoulder;
    [SerializeField] private HumanBodyBones ArmL = HumanBodyBones.LeftUpperArm;
    [SerializeField] private HumanBodyBones ArmR = HumanBodyBones.RightUpperArm;
    [SerializeField] private HumanBodyBones Arm2L = HumanBodyBones.LeftLowerArm;
    [SerializeField] private HumanBodyBones Arm2R = HumanBodyBones.RightLowerArm;
    [SerializeField] private HumanBodyBones HandL = HumanBodyBones.LeftHand;
    [SerializeField] private HumanBodyBones HandR = HumanBodyBones.RightHand;
    [SerializeField] private HumanBodyBones LegL = HumanBodyBones.LeftUpperLeg;
    [SerializeField] private HumanBodyBones LegR = HumanBodyBones.RightUpperLeg;
    [SerializeField] private HumanBodyBones KneeL = HumanBodyBones.LeftLowerLeg;
    [SerializeField] private HumanBodyBones KneeR = HumanBodyBones.RightLowerLeg;
    [SerializeField] private HumanBodyBones FootL = HumanBodyBones.LeftFoot;
    [SerializeField] private HumanBodyBones FootR = HumanBodyBones.RightFoot;
    [SerializeField] private HumanBodyBones UpperBody = HumanBodyBones.Spine;
    [SerializeField] private HumanBodyBones Chest = HumanBodyBones.Chest;
    /// <summary>
    /// UpperChest is optional in a humanoid avatar, so Chest2_T can resolve to null; every write to
    /// Chest2_T is guarded for that.
    /// </summary>
    [SerializeField] private HumanBodyBones Chest2 = HumanBodyBones.UpperChest;

    /// <summary>
    /// Transforms assigned in the Inspector are kept; Awake looks up only those left empty.
    /// </summary>
    [SerializeField] private Transform Head_T;
    [SerializeField] private Transform Neck_T;
    [SerializeField] private Transform Hip_T;
    [SerializeField] private Transform Chest_T;
    [SerializeField] private Transform Chest2_T;
    [SerializeField] private Transform UpperBody_T;
    [SerializeField] private Transform ShoulderL_T;
    [SerializeField] private Transform ShoulderR_T;
    [SerializeField] private Transform ArmL_T;
    [SerializeField] private Transform ArmR_T;
    [SerializeField] private Transform Arm2L_T;
    [SerializeField] private Transform Arm2R_T;
    [SerializeField] private Transform HandL_T;
    [SerializeField] private Transform HandR_T;
    [SerializeField] private Transform LegL_T;
    [SerializeField] private Transform LegR_T;
    [SerializeField] private Transform KneeL_T;
    [SerializeField] private Transform KneeR_T;
    [SerializeField] private Transform FootL_T;
    [SerializeField] private Transform FootR_T;

    /// <summary>
    /// Walk1 swing amplitude in degrees on either side of the rest angle.
    /// </summary>
    private float RotateV = 26.0f;

    /// <summary>
    /// When this renderer is not visible to any camera, FixedUpdate returns before posing any
    /// bones.
    /// </summary>
    [SerializeField] public SkinnedMeshRenderer m_Renderer;

    /// <summary>
    /// Signed swing speed factor; multiplied by 130 it gives degrees per second, so 0.7 yields 91.
    /// Its sign flips at each end of the swing.
    /// </summary>
    private float vl = 0.7f;

    /// <summary>
    /// Awake runs before OnEnable and FixedUpdate, so the Transforms and rest angles exist before
    /// any pose is written. Any Transform left unassigned needs an Animator on this GameObject, and
    /// a bone that is absent from the avatar resolves to null.
    /// </summary>
    void Awake()
    {
        // Falls back to the first SkinnedMeshRenderer found on this object or its children.
        if (m_Renderer == null)
        {
            m_Renderer = GetComponentInChildren<SkinnedMeshRenderer>();
        }
        if (Head_T == null)
        {
            Head_T = GetComponent<Animator>().GetBoneTransform(HeadBone);
        }
        if (Neck_T == null)
        {
            Neck_T = GetComponent<Animator>().GetBoneTransform(NeckBone);
        }
        if (Hip_T == null)
        {
            Hip_T = GetComponent<Animator>().GetBoneTransform(Hip);
        }
        if (Chest_T == null)
        {
            Chest_T = GetComponent<Animator>().GetBoneTransform(Chest);
        }
        if (Chest2_T == null)
        {
            Chest2_T = GetComponent<Animator>().GetBoneTransform(Chest2);
        }
        if (UpperBody_T == null)
        {
            UpperBody_T = GetComponent<Animator>().GetBoneTransform(UpperBody);
        }
        if (ShoulderL_T == null)
        {
            ShoulderL_T = GetComponent<Animator>().GetBoneTransform(ShoulderL);
        }
        if (ShoulderR_T == null)
        {
            ShoulderR_T = GetComponent<Animator>().GetBoneTransform(ShoulderR);
        }
        if (ArmL_T == null)
        {
            ArmL_T = GetComponent<Animator>().GetBoneTransform(ArmL);
        }
        if (ArmR_T == null)
        {
            ArmR_T = GetComponent<Animator>().GetBoneTransform(ArmR);
        }
        if (Arm2L_T == null)
        {
            Arm2L_T = GetComponent<Animator>().GetBoneTransform(Arm2L);
        }
        if (Arm2R_T == null)
        {
            Arm2R_T = GetComponent<Animator>().GetBoneTransform(Arm2R);
        }
        if (HandL_T == null)
        {
            HandL_T = GetComponent<Animator>().GetBoneTransform(HandL);
        }
        if (HandR_T == null)
        {
            HandR_T = GetComponent<Animator>().GetBoneTransform(HandR);
        }
        if (LegL_T == null)
        {
            LegL_T = GetComponent<Animator>().GetBoneTransform(LegL);
        }
        if (LegR_T == null)
        {
            LegR_T = GetComponent<Animator>().GetBoneTransform(LegR);
        }
        if (KneeL_T == null)
        {
            KneeL_T = GetComponent<Animator>().GetBoneTransform(KneeL);
        }
        if (KneeR_T == null)
        {
            KneeR_T = GetComponent<Animator>().GetBoneTransform(KneeR);
        }
        if (FootL_T == null)
        {
            FootL_T = GetComponent<Animator>().GetBoneTransform(FootL);
        }
        if (FootR_T == null)
        {
            FootR_T = GetComponent<Animator>().GetBoneTransform(FootR);
        }

        // These reads capture the pose before any script rotation is applied, and Walk1 swings
        // around the x values stored here.
        HeadV.x = Head_T.transform.localRotation.eulerAngles.x;
        HeadV.y = Head_T.transform.localRotation.eulerAngles.y;
        HeadV.z = Head_T.transform.localRotation.eulerAngles.z;

        ArmL_V.x = ArmL_T.transform.localRotation.eulerAngles.x;
        ArmL_V.y = ArmL_T.transform.localRotation.eulerAngles.y;
        ArmL_V.z = ArmL_T.transform.localRotation.eulerAngles.z;

        ArmR_V.x = ArmR_T.transform.localRotation.eulerAngles.x;
        ArmR_V.y = ArmR_T.transform.localRotation.eulerAngles.y;
        ArmR_V.z = ArmR_T.transform.localRotation.eulerAngles.z;

        Arm2L_V = Arm2L_T.transform.localRotation.eulerAngles;
        Arm2R_V = Arm2R_T.transform.localRotation.eulerAngles;

        LegL_V.x = LegL_T.transform.localRotation.eulerAngles.x;
        LegL_V.y = LegL_T.transform.localRotation.eulerAngles.y;
        LegL_V.z = LegL_T.transform.localRotation.eulerAngles.z;

        LegR_V.x = LegR_T.transform.localRotation.eulerAngles.x;
        LegR_V.y = LegR_T.transform.localRotation.eulerAngles.y;
        LegR_V.z = LegR_T.transform.localRotation.eulerAngles.z;

        KneeL_V = KneeL_T.transform.localRotation.eulerAngles;
        KneeR_V = KneeR_T.transform.localRotation.eulerAngles;

        FootL_V = FootL_T.transform.localRotation.eulerAngles;
        FootR_V = FootR_T.transform.localRotation.eulerAngles;
    }
    private void OnEnable()
    {
        // This makes any mode other than None count as new on the first posed step after enabling,
        // so a re-enabled character starts from PoseReset.
        isAnimeID = AnimeID.None;
    }

    void OnDisable()
    {
    }

    public void FixedUpdate()
    {
        // Returning here also skips the isAnimeID update at the end. A mode change made while
        // hidden is therefore still detected and reset once the renderer becomes visible.
        if (!m_Renderer.isVisible)
        {
            return;
        }

        if (animeID == AnimeID.Walk1)
        {
            if (animeID != isAnimeID)
            {
                PoseReset();
            }
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep. With a 0.02-second
            // step, each step moves Kaiten by 0.7 × 0.02 × 130 = 1.82 degrees.
            Kaiten += vl * Time.deltaTime * 130;
            // Clamping at each limit and reversing vl gives a triangle wave. Starting from 0,
            // Kaiten reaches 26 after about 0.29 s at 91 degrees per second, then travels 52
            // degrees back to -26, so a full cycle takes 104 / 91 ≈ 1.14 s.
            if (Kaiten > RotateV)
            {
                Kaiten = RotateV;
                vl = -vl;
            }
            if (Kaiten < -RotateV)
            {
                Kaiten = -RotateV;
                vl = -vl;
            }
            // The left arm and right leg add Kaiten while the right arm and left leg subtract it,
            // so each arm swings against the leg on its own side. The y angle is zeroed, and z is
            // fixed at the same ±80 that PoseReset uses rather than taken from the rest angles.
            ArmL_T.transform.localRotation = Quaternion.Euler(ArmL_V.x + Kaiten, 0, 80);
            LegR_T.transform.localRotation = Quaternion.Euler(LegR_V.x + Kaiten, 0, 0);
            ArmR_T.transform.localRotation = Quaternion.Euler(ArmR_V.x - Kaiten, 0, -80);
            LegL_T.transform.localRotation = Quaternion.Euler(LegL_V.x - Kaiten, 0, 0);
        }
        // Idle1 resets the pose on entry and then leaves the bones untouched on later steps.
        if (animeID == AnimeID.Idle1)
        {
            if (animeID != isAnimeID)
            {
                PoseReset();
            }
        }

        // Sit1 writes absolute rotations on every step and ignores the rest angles, so any other
        // change made to these bones between steps is overwritten.
        if (animeID == AnimeID.Sit1)
        {
            if (animeID != isAnimeID)
            {
                PoseReset();
            }
            // Neck_T is written neither by Sit1 nor by PoseReset, so it keeps its previous
            // rotation in this mode.
            Head_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
            Hip_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
            Chest_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
            if (Chest2_T != null)
            {
                Chest2_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            UpperBody_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
            ShoulderL_T.transform.localRotation = Quaternion.Euler(0, 4.898f, 0);
            ShoulderR_T.transform.localRotation = Quaternion.Euler(0, -4.616f, 0);
            ArmL_T.transform.localRotation = Quaternion.Euler(-20.354f, 0, 79.991f);
            ArmR_T.transform.localRotation = Quaternion.Euler(-19.369f, 0.026f, -80.075f);
            Arm2L_T.transform.localRotation = Quaternion.Euler(16.47f, 33.656f, 22.617f);
            Arm2R_T.transform.localRotation = Quaternion.Euler(16.47f, -33.656f, -22.617f);
            HandL_T.transform.localRotation = Quaternion.Euler(73.25f, -10.656f, -37.7f);
            HandR_T.transform.localRotation = Quaternion.Euler(67.289f, -17.664f, 9.705f);
            LegL_T.transform.localRotation = Quaternion.Euler(-94.9f, 0, 0);
            LegR_T.transform.localRotation = Quaternion.Euler(-91.5f, 0, 0);
            KneeL_T.transform.localRotation = Quaternion.Euler(68.81f, 0, 0);
            KneeR_T.transform.localRotation = Quaternion.Euler(61.429f, 0, 0);
            FootL_T.transform.localRotation = Quaternion.Euler(13.926f, 0, 0);
            FootR_T.transform.localRotation = Quaternion.Euler(16.192f, 0, 0);
        }

        // Sit2 tilts the spine, chest, neck and head on x and sets the upper arms near -90 on x.
        // Unlike Sit1, it also writes Neck_T.
        if (animeID == AnimeID.Sit2)
        {
            if (animeID != isAnimeID)
            {
                PoseReset();
            }
            Head_T.transform.localRotation = Quaternion.Euler(-23.521f, 0, 0);
            Neck_T.transform.localRotation = Quaternion.Euler(-23.037f, 0, 0);
            Hip_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
            Chest_T.transform.localRotation = Quaternion.Euler(19.187f, 0, 0);
            if (Chest2_T != null)
            {
                Chest2_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            UpperBody_T.transform.localRotation = Quaternion.Euler(28.628f, 0, 0);
            ShoulderL_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
            ShoulderR_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
            ArmL_T.transform.localRotation = Quaternion.Euler(-93.6f, 0, 0);
            ArmR_T.transform.localRotation = Quaternion.Euler(-87.11f, 0, -80);
            Arm2L_T.transform.localRotation = Quaternion.Euler(-0.9f, 146.8f, 18.7f);
            Arm2R_T.transform.localRotation = Quaternion.Euler(1.499f, -150.283f, -17.525f);
            HandL_T.transform.localRotation = Quaternion.Euler(7.3f, 24.801f, -31.36f);
            HandR_T.transform.localRotation = Quaternion.Euler(67.289f, -17.664f, 9.705f);
            LegL_T.transform.localRotation = Quaternion.Euler(-76.89f, 0, 0);
            LegR_T.transform.localRotation = Quaternion.Euler(-83.01f, 0, 0);
            KneeL_T.transform.localRotation = Quaternion.Euler(46.883f, 0, 0);
            KneeR_T.transform.localRotation = Quaternion.Euler(120, 0, 0);
            FootL_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
            FootR_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        // This is recorded after all branches, so the reset happens only on the first posed step
        // of a new mode.
        isAnimeID = animeID;

    }

    /// <summary>
    /// Zeros the spine, shoulder, arm and leg chains, holding the upper arms at z = 80 and -80 as
    /// Walk1 does. The neck and hands are left as they are, and the rest angles captured in Awake
    /// are not used.
    /// </summary>
    private void PoseReset()
    {
        Head_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        Hip_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        Chest_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        if (Chest2_T != null)
        {
            Chest2_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        UpperBody_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        ShoulderL_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        ShoulderR_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        ArmL_T.transform.localRotation = Quaternion.Euler(0, 0, 80);
        ArmR_T.transform.localRotation = Quaternion.Euler(0, 0, -80);
        Arm2L_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        Arm2R_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        LegL_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        LegR_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        KneeL_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        KneeR_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        FootL_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
        FootR_T.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }
}
