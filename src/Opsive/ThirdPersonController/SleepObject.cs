/*
 * Manages a bed object with one or more beds, returning a lying-down Transform chosen by character
 * height type and marking beds taken in Sleeping. When several beds exist, Awake captures the
 * local positions of the per-height Transforms. PosAdjust restores a Transform to that captured
 * position before it is returned. GetSitPosition takes one of two paths: with several beds it
 * walks the height Transforms in a fixed order, marking beds as it passes them, and with one bed
 * it picks a per-height Transform directly. CanSleep reports whether any bed is still free.
 */
using Opsive.ThirdPersonController.Abilities;
using static Opsive.ThirdPersonController.Abilities.Sit;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class SleepObject : MonoBehaviour
    {
        public Transform SleepPosition;
        public bool MoveInstant;
        public bool IsKinematicON;
        public bool ColliderON = true;
        public bool Freeze;
        public bool ParentSet;
        public Transform PositionBig1;
        public Transform PositionBig2;
        public Transform PositionMiddle1;
        public Transform PositionMiddle2;
        public Transform PositionMiddle3;
        public Transform PositionSmall1;
        public Transform PositionSmall2;
        public Transform PositionCatButler;
        /// <summary>
        /// Bed count taken from the inspector. It sizes Sleeping and SleepingON and selects the
        /// multi-bed paths in Awake and GetSitPosition.
        /// </summary>
        public int HowManyBed = 1;
        public bool TrophySitCheck;
        public GenericAction.Type ActionType;
        /// <summary>
        /// One flag per bed, set by GetSitPosition and read by CanSleep.
        /// </summary>
        public bool[] Sleeping;
        [SerializeField] bool[] SleepingON;
        public bool SleepNearDefender;
        /// <summary>
        /// Captured positions in the order Big1, Big2, Middle1, Middle2, Middle3, Small1, Small2,
        /// CatButler, matching the indices PosAdjust reads. The list is filled only when there is
        /// more than one bed.
        /// </summary>
        System.Collections.Generic.List<Vector3> Pos = new System.Collections.Generic.List<Vector3>();
        System.Collections.Generic.List<Quaternion> Rotate = new System.Collections.Generic.List<Quaternion>();

        void Awake()
        {
            if (HowManyBed > 1)
            {
                // A missing Transform keeps the index order intact by adding the object's world
                // position in its place.
                if (PositionBig1 != null) Pos.Add(PositionBig1.localPosition); else Pos.Add(transform.position);
                if (PositionBig2 != null) Pos.Add(PositionBig2.localPosition); else Pos.Add(transform.position);
                if (PositionMiddle1 != null) Pos.Add(PositionMiddle1.localPosition); else Pos.Add(transform.position);
                if (PositionMiddle2 != null) Pos.Add(PositionMiddle2.localPosition); else Pos.Add(transform.position);
                if (PositionMiddle3 != null) Pos.Add(PositionMiddle3.localPosition); else Pos.Add(transform.position);
                if (PositionSmall1 != null) Pos.Add(PositionSmall1.localPosition); else Pos.Add(transform.position);
                if (PositionSmall2 != null) Pos.Add(PositionSmall2.localPosition); else Pos.Add(transform.position);
                if (PositionCatButler != null) Pos.Add(PositionCatButler.localPosition); else Pos.Add(transform.position);
            }

            Sleeping = new bool[HowManyBed];
            SleepingON = new bool[HowManyBed];
        }

        string[] AnimeName = new string[] { "bed_01", "bed_02", "bed_03", "bed_04", "bed_05"
            , "f02_liedown_01", "f02_liedown_02", "f02_liedown_03", "liedown_06" };

        /// <summary>
        /// Returns the Transform a character of height chID should lie at. The position argument
        /// does not affect the choice.
        /// </summary>
        public Transform GetSitPosition(Vector3 position, CharacterHeightTypeID chID)
        {
            // Without SleepPosition, the object's own Transform is returned and no bed is marked.
            if (SleepPosition == null) return transform;

            // Any bed count other than one takes this path, which marks bed 0 first.
            if (HowManyBed != 1)
            {
                Sleeping[0] = true;
                var i = 0;
                // Each configured height Transform that does not match chID marks the next bed
                // index, bounded by the length of Sleeping, before the walk continues. Example:
                // with Big1 and Middle1 set and chID Middle1, Big1 marks bed 0, then Middle1 is
                // restored and returned. CatButler, the last in the walk, marks a bed without
                // advancing i.
                if (PositionBig1 != null)
                {
                    if (chID == CharacterHeightTypeID.Big1)
                    {
                        return PosAdjust(chID, PositionBig1);
                    }
                    else
                    {
                        if (i < Sleeping.Length) Sleeping[i] = true;
                        i++;
                    }
                }
                if (PositionBig2 != null)
                {
                    if (chID == CharacterHeightTypeID.Big2)
                    {
                        return PosAdjust(chID, PositionBig2);
                    }
                    else
                    {
                        if (i < Sleeping.Length) Sleeping[i] = true;
                        i++;
                    }
                }
                if (PositionMiddle1 != null)
                {
                    if (chID == CharacterHeightTypeID.Middle1)
                    {
                        return PosAdjust(chID, PositionMiddle1);
                    }
                    else
                    {
                        if (i < Sleeping.Length) Sleeping[i] = true;
                        i++;
                    }
                }
                if (PositionMiddle2 != null)
                {
                    if (chID == CharacterHeightTypeID.Middle2)
                    {
                        return PosAdjust(chID, PositionMiddle2);
                    }
                    else
                    {
                        if (i < Sleeping.Length) Sleeping[i] = true;
                        i++;
                    }
                }
                if (PositionMiddle3 != null)
                {
                    if (chID == CharacterHeightTypeID.Middle3)
                    {
                        return PosAdjust(chID, PositionMiddle3);
                    }
                    else
                    {
                        if (i < Sleeping.Length) Sleeping[i] = true;
                        i++;
                    }
                }
                if (PositionSmall1 != null)
                {
                    if (chID == CharacterHeightTypeID.Small1)
                    {
                        return PosAdjust(chID, PositionSmall1);
                    }
                    else
                    {
                        if (i < Sleeping.Length) Sleeping[i] = true;
                        i++;
                    }
                }
                if (PositionSmall2 != null)
                {
                    if (chID == CharacterHeightTypeID.Small2)
                    {
                        return PosAdjust(chID, PositionSmall2);
                    }
                    else
                    {
                        if (i < Sleeping.Length) Sleeping[i] = true;
                        i++;
                    }
                }
                if (PositionCatButler != null)
                {
                    if (chID == CharacterHeightTypeID.CatButler)
                    {
                        return PosAdjust(chID, PositionCatButler);
                    }
                    else
                    {
                        if (i < Sleeping.Length) Sleeping[i] = true;
                    }
                }
                // When no configured height Transform matches chID, the object's own Transform is
                // returned.
                return transform;
            }

            // With one bed, bed 0 is marked and the per-height Transform is returned unchanged.
            // Small2 falls back to PositionSmall1 when PositionSmall2 is missing, and anything
            // unmatched ends at SleepPosition.
            Sleeping[0] = true;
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
            return SleepPosition;
        }

        /// <summary>
        /// Overwrites the given Transform's local position with the one captured in Awake for tID
        /// and returns the same Transform. An ID outside the eight listed leaves it untouched.
        /// </summary>
        Transform PosAdjust(CharacterHeightTypeID tID, Transform trm)
        {
            if (tID == CharacterHeightTypeID.Big1) trm.localPosition = Pos[0];
            if (tID == CharacterHeightTypeID.Big2) trm.localPosition = Pos[1];
            if (tID == CharacterHeightTypeID.Middle1) trm.localPosition = Pos[2];
            if (tID == CharacterHeightTypeID.Middle2) trm.localPosition = Pos[3];
            if (tID == CharacterHeightTypeID.Middle3) trm.localPosition = Pos[4];
            if (tID == CharacterHeightTypeID.Small1) trm.localPosition = Pos[5];
            if (tID == CharacterHeightTypeID.Small2) trm.localPosition = Pos[6];
            if (tID == CharacterHeightTypeID.CatButler) trm.localPosition = Pos[7];
            return trm;
        }

        /// <summary>
        /// Returns true at the first bed not yet marked, logging its index, and false when every
        /// bed is marked.
        /// </summary>
        public bool CanSleep()
        {
            for (int i = 0; i < HowManyBed; i++)
            {
                if (Sleeping[i] == false)
                {
                    Debug.Log("CanSleep Sleeping[" + i + "]=" + Sleeping[i]);
                    return true;
                }
            }
            return false;
        }
    }
}
