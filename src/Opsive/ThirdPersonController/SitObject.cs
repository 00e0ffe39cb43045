/*
 * Manages a sittable object with one or more seats, choosing a seat Transform for each character
 * height type and tracking which seats are taken. Awake sets the seat count from SitPoints,
 * records each seat's starting local position, and turns the per-height Transforms into offsets
 * from SitPosition. GetSitPosition marks a seat occupied in Sitting. It returns either a
 * per-height Transform (one seat) or a SitPoints entry shifted by that height's offset (several
 * seats). GetSittingNum then claims the occupied seat through SittingON, ResetSittingNum frees it,
 * and CanSit and isSitting report whether any seat is free or taken.
 */
using Opsive.ThirdPersonController.Abilities;
using static Opsive.ThirdPersonController.Abilities.Sit;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class SitObject : MonoBehaviour
    {
        public Transform SitPosition;
        public bool MoveInstant;
        public bool IsKinematicON;
        public bool ColliderON = true;
        public bool FallON = true;
        public bool Freeze;
        public bool ParentSet;
        public bool ParentSet_SitPosition;
        public bool CameraBehind;
        public bool HairPhysicsOFF;
        public bool FreeFallPose;
        public bool SeizaPose;
        public bool SankakuMokubaPose;
        public bool DenkiIsuPose;
        public bool KousokuPose;
        public bool HaritukePose;
        public bool DrivePassengerSeatPose;
        public bool SisoPose;
        public bool ScaleReset;
        public Transform PositionBig1;
        public Transform PositionBig2;
        public Transform PositionMiddle1;
        public Transform PositionMiddle2;
        public Transform PositionMiddle3;
        public Transform PositionSmall1;
        public Transform PositionSmall2;
        public Transform PositionCatButler;
        public bool TrophySitCheck;
        public GenericAction.Type ActionType;
        /// <summary>
        /// One flag per seat, set when GetSitPosition hands the seat out and cleared by
        /// ResetSittingNum.
        /// </summary>
        [SerializeField] bool[] Sitting;
        public Transform[] SitPoints;
        /// <summary>
        /// Starting local position of each SitPoints entry, captured in Awake so PosAdjust can
        /// reapply offsets from a fixed baseline.
        /// </summary>
        Vector3[] SitPointsBU;
        /// <summary>
        /// One flag per seat, set once GetSittingNum has returned that seat's index, so each
        /// occupied seat is reported by it only once.
        /// </summary>
        [SerializeField] bool[] SittingON;
        /// <summary>
        /// Seat count. Awake replaces the inspector value with the length of SitPoints when that
        /// array has more than one entry, and uses it to size Sitting and SittingON.
        /// </summary>
        public int HowManyChair = 1;
        public bool SitNearDefender;

        /// <summary>
        /// Per-height offsets from SitPosition, filled in Awake only for multiple seats. They are
        /// stored in the order Big1, Big2, Middle1, Middle2, Middle3, Small1, Small2, CatButler,
        /// which is the index order PosAdjust reads.
        /// </summary>
        System.Collections.Generic.List<Vector3> Pos = new System.Collections.Generic.List<Vector3>();
        System.Collections.Generic.List<Quaternion> Rotate = new System.Collections.Generic.List<Quaternion>();

        void Awake()
        {
            // SitPoints must be assigned, since its length is read here before anything else.
            if (SitPoints.GetLength(0) > 1)//イス二つ以上
            {
                HowManyChair = SitPoints.GetLength(0);
            }
            //位置ベクトル取得用
            if (HowManyChair > 1)
            {
                SitPointsBU = new Vector3[SitPoints.GetLength(0)];
                for (int i = 0; i < SitPointsBU.GetLength(0); i++)
                {
                    SitPointsBU[i] = SitPoints[i].localPosition;
                }

                // A missing height Transform contributes a zero offset, so characters of that
                // height sit at the seat's baseline. Example: Big1 at local (0, 0.2, 0) and
                // SitPosition at (0, 0.5, 0) store (0, -0.3, 0).
                if (PositionBig1 != null) Pos.Add(PositionBig1.localPosition - SitPosition.localPosition); else Pos.Add(Vector3.zero);
                if (PositionBig2 != null) Pos.Add(PositionBig2.localPosition - SitPosition.localPosition); else Pos.Add(Vector3.zero);
                if (PositionMiddle1 != null) Pos.Add(PositionMiddle1.localPosition - SitPosition.localPosition); else Pos.Add(Vector3.zero);
                if (PositionMiddle2 != null) Pos.Add(PositionMiddle2.localPosition - SitPosition.localPosition); else Pos.Add(Vector3.zero);
                if (PositionMiddle3 != null) Pos.Add(PositionMiddle3.localPosition - SitPosition.localPosition); else Pos.Add(Vector3.zero);
                if (PositionSmall1 != null) Pos.Add(PositionSmall1.localPosition - SitPosition.localPosition); else Pos.Add(Vector3.zero);
                if (PositionSmall2 != null) Pos.Add(PositionSmall2.localPosition - SitPosition.localPosition); else Pos.Add(Vector3.zero);
                if (PositionCatButler != null) Pos.Add(PositionCatButler.localPosition - SitPosition.localPosition); else Pos.Add(Vector3.zero);
            }

            Sitting = new bool[HowManyChair];
            SittingON = new bool[HowManyChair];

            // A passenger-seat object starts with seat 0 both occupied and claimed, so CanSit does
            // not count it as free and GetSittingNum skips it.
            if (DrivePassengerSeatPose)
            {
                Sitting[0] = true;
                SittingON[0] = true;
            }
        }

        /// <summary>
        /// Returns where a character of height chID should sit and marks the chosen seat occupied.
        /// With begin set, spoint is shifted past occupied seats; otherwise spoint picks the seat
        /// directly.
        /// </summary>
        public Transform GetSitPosition(CharacterHeightTypeID chID, bool begin = false, int spoint = 0)
        {
            // Without SitPosition, the object's own Transform is returned and no seat is marked.
            if (SitPosition == null) return transform;

            // With one seat, the per-height Transforms are returned as they stand. Small2 falls
            // back to PositionSmall1 when PositionSmall2 is missing, and any unmatched case ends
            // at SitPosition.
            if (HowManyChair == 1)
            {
                Sitting[0] = true;
                if (chID == CharacterHeightTypeID.Big1 && PositionBig1 != null)
                {
                    return PositionBig1;
                }
                else if (chID == CharacterHeightTypeID.Big2 && PositionBig2 != null)
                {
                    return PositionBig2;
                }
                else if (chID == CharacterHeightTypeID.Middle1 && PositionMiddle1 != null)
                {
                    return PositionMiddle1;
                }
                else if (chID == CharacterHeightTypeID.Middle2 && PositionMiddle2 != null)
                {
                    return PositionMiddle2;
                }
                else if (chID == CharacterHeightTypeID.Middle3 && PositionMiddle3 != null)
                {
                    return PositionMiddle3;
                }
                else if (chID == CharacterHeightTypeID.Small2 && PositionSmall2 != null)
                {
                    return PositionSmall2;
                }
                else if (chID == CharacterHeightTypeID.Small1 || chID == CharacterHeightTypeID.Small2)
                {
                    if (PositionSmall1 != null)
                    {
                        return PositionSmall1;
                    }
                }
                else if (chID == CharacterHeightTypeID.CatButler && PositionCatButler != null)
                {
                    return PositionCatButler;
                }
                return SitPosition;
            }

            int spoint2 = spoint;
            if (begin)
            {
                // Counts the occupied seats before the first free one and adds that count to
                // spoint. For example, spoint 0 with Sitting [true, true, false] gives seat 2,
                // while [true, false, true] gives seat 1.
                for (int i = 0; i < Sitting.GetLength(0); i++)
                {
                    if (Sitting[i] == false) break;
                    spoint2++;
                }
            }

            // Every branch below marks the same seat and calls PosAdjust, which picks the offset
            // by chID alone. Because SitPosition was checked above, the final branch catches every
            // height whose Transform is missing.
            if (PositionBig1 != null && chID == CharacterHeightTypeID.Big1)
            {
                Sitting[spoint2] = true;
                return PosAdjust(chID, spoint2);
            }
            if (PositionBig2 != null && chID == CharacterHeightTypeID.Big2)
            {
                Sitting[spoint2] = true;
                return PosAdjust(chID, spoint2);
            }
            if (PositionMiddle1 != null && chID == CharacterHeightTypeID.Middle1)
            {
                Sitting[spoint2] = true;
                return PosAdjust(chID, spoint2);
            }
            if (PositionMiddle2 != null && chID == CharacterHeightTypeID.Middle2)
            {
                Sitting[spoint2] = true;
                return PosAdjust(chID, spoint2);
            }
            if (PositionMiddle3 != null && chID == CharacterHeightTypeID.Middle3)
            {
                Sitting[spoint2] = true;
                return PosAdjust(chID, spoint2);
            }
            if (PositionSmall1 != null && chID == CharacterHeightTypeID.Small1)
            {
                Sitting[spoint2] = true;
                return PosAdjust(chID, spoint2);
            }
            if (PositionSmall2 != null && chID == CharacterHeightTypeID.Small2)
            {
                Sitting[spoint2] = true;
                return PosAdjust(chID, spoint2);
            }
            if (PositionCatButler != null && chID == CharacterHeightTypeID.CatButler)
            {
                Sitting[spoint2] = true;
                return PosAdjust(chID, spoint2);
            }
            if (SitPosition != null)
            {
                Sitting[spoint2] = true;
                return PosAdjust(chID, spoint2);
            }

            return SitPosition;
        }

        /// <summary>
        /// Resets the seat to its baseline before adding the offset, so repeated calls do not
        /// accumulate. Example: a baseline of (0, 0, 1) and a Middle1 offset of (0, 0.1, 0) put the
        /// seat at (0, 0.1, 1). Any ID outside the listed eight uses index 2.
        /// </summary>
        Transform PosAdjust(CharacterHeightTypeID tID, int spoint)
        {
            SitPoints[spoint].localPosition = SitPointsBU[spoint];
            int posNum = 2;
            if (tID == CharacterHeightTypeID.Big1) posNum = 0;
            if (tID == CharacterHeightTypeID.Big2) posNum = 1;
            if (tID == CharacterHeightTypeID.Middle1) posNum = 2;
            if (tID == CharacterHeightTypeID.Middle2) posNum = 3;
            if (tID == CharacterHeightTypeID.Middle3) posNum = 4;
            if (tID == CharacterHeightTypeID.Small1) posNum = 5;
            if (tID == CharacterHeightTypeID.Small2) posNum = 6;
            if (tID == CharacterHeightTypeID.CatButler) posNum = 7;
            SitPoints[spoint].localPosition += Pos[posNum];
            return SitPoints[spoint];
        }

        /// <summary>
        /// True while at least one seat is not occupied.
        /// </summary>
        public bool CanSit()
        {
            for (int i = 0; i < HowManyChair; i++)
            {
                if (Sitting[i] == false) return true;
            }
            return false;
        }

        /// <summary>
        /// Claims the first seat that is occupied but not yet reported and returns its index. When
        /// no seat qualifies, it returns 0.
        /// </summary>
        public int GetSittingNum()
        {
            int num = 0;
            for (int i = 0; i < Sitting.GetLength(0); i++)
            {
                if (Sitting[i] == true && SittingON[i] == false)
                {
                    SittingON[i] = true;
                    return i;
                }
            }
            return num;
        }

        /// <summary>
        /// Clears both flags so the seat can be handed out by GetSitPosition and claimed by
        /// GetSittingNum again.
        /// </summary>
        public void ResetSittingNum(int num)
        {
            Sitting[num] = false;
            SittingON[num] = false;
        }

        /// <summary>
        /// True when any seat is occupied, whether claimed or not.
        /// </summary>
        public bool isSitting()
        {
            for (int i = 0; i < HowManyChair; i++)
            {
                if (Sitting[i]) return true;
            }
            return false;
        }

        public bool SitEventON;
        public bool SitEventInstantON;

        [SerializeField] private EventSelect m_Event;
        /// <summary>
        /// Passes 0 to the Invoke method of the serialized m_Event.
        /// </summary>
        public void SitEventStart()
        {
            m_Event.Invoke(0);
        }
    }
}
