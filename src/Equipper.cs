/*
 * Attaches a skinned equipment mesh to a character skeleton. Equip stores the body's root bone and
 * its name-to-bone map, then remaps the renderer's bones so that every bone whose name exists in
 * the body points at the body transform. Bones with no match are recorded as unique. Those unique
 * bones are moved under their nearest same-named body ancestor, and the equipment is parented
 * under rootBone. OnDestroy destroys the unique bones, which by then may sit inside the body
 * hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Equipper : MonoBehaviour
{
    /// <summary>
    /// Pairs a unique bone with a flag, so that a bone already moved along with its ancestor is
    /// skipped.
    /// </summary>
    private class TransplantBone
    {
        public TransplantBone(Transform bone)
        {
            this.bone = bone;
        }

        public Transform bone;
        public bool transplanted;

        public string Name
        {
            get { return bone.name; }
        }
    }

    [SerializeField] public SkinnedMeshRenderer equipmentRenderer;
    Dictionary<string, Transform> equipmentUniqueBones = new Dictionary<string, Transform>();

    private Transform rootBone;
    private Dictionary<string, Transform> bodyBones;

    [SerializeField] private Transform[] bones;

    public void Equip(Transform rootBone, Dictionary<string, Transform> bodyBones)
    {
        this.rootBone = rootBone;
        this.bodyBones = bodyBones;

        ReplaceSameNameBonesAndRecordUniqueBones();

        TransplantUniqueEquipmentBones();

        transform.SetParent(rootBone, false);
    }

    void OnDestroy()
    {
        foreach (var bone in equipmentUniqueBones.Values)
        {
            if (bone != null)
            {
                Destroy(bone.gameObject);
            }
        }
    }

    void ReplaceSameNameBonesAndRecordUniqueBones()
    {
        var newBones = equipmentRenderer.bones.ToArray();

        for (int i = 0; i < newBones.Length; i++)
        {
            var bone = newBones[i];
            var name = bone.name;

            Transform sameNameBodyBone;
            if (bodyBones.TryGetValue(name, out sameNameBodyBone))
            {
                newBones[i] = sameNameBodyBone;
            }
            else
            {
                // A repeated name overwrites the earlier entry, so only the last bone with that
                // name is kept.
                equipmentUniqueBones[name] = bone;
            }
        }

        // Assigning the edited array back is what applies the remap to the renderer.
        equipmentRenderer.bones = newBones;
        // Picks the new root by name from the body and unique bones; First throws if no bone
        // matches.
        equipmentRenderer.rootBone = bodyBones.Values.Concat(equipmentUniqueBones.Values)
            .First(b => b.name == equipmentRenderer.rootBone.name);
    }

    void TransplantUniqueEquipmentBones()
    {
        var transplantBones =
            equipmentUniqueBones.Values.Select(bone => new TransplantBone(bone)).ToDictionary(b => b.Name, b => b);

        foreach (var transplantBone in transplantBones.Values)
        {
            if (transplantBone.transplanted) continue;

            var found = false;
            // Walks upward from the bone itself. Example: for acc under hand under arm, where only
            // hand exists in the body, the walk stops at hand and moves its unique children under
            // the body's hand.
            for (var bone = transplantBone.bone; bone != null; bone = bone.parent)
            {
                Transform sameNameBodyBone;
                if (bodyBones.TryGetValue(bone.name, out sameNameBodyBone))
                {
                    var boneChildren = new List<Transform>();
                    foreach (Transform t in bone)
                    {
                        if (transplantBones.ContainsKey(t.name))
                        {
                            boneChildren.Add(t);
                        }
                    }

                    foreach (var reparentTarget in boneChildren)
                    {
                        reparentTarget.SetParent(sameNameBodyBone, false);

                        // Marks the moved bone and all of its descendants, inactive ones included,
                        // so the outer loop skips them.
                        foreach (var t in reparentTarget.GetComponentsInChildren<Transform>(true))
                        {
                            if (transplantBones.ContainsKey(t.name))
                            {
                                transplantBones[t.name].transplanted = true;
                            }
                        }
                    }

                    found = true;
                    break;
                }
            }

            if (!found)
            {
                Debug.LogWarning(transplantBone.Name + "は体に対応するボーンを作っていません");
            }
        }
    }
}
