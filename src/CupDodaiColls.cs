/*
 * Parents characters to a cup platform while they stand on it, so they move with it. Every
 * instance shares static tables: hitChara assigns each character one of ten slots, and Hits counts
 * its current contacts per stage. A character joins a platform's parent only when it has no
 * contacts on a higher stage, and leaves once its count there reaches zero. Reset empties a slot,
 * frees the character and makes its rigidbody non-kinematic again.
 */
using UnityEngine;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;

public class CupDodaiColls : MonoBehaviour
{
    Transform m_parent;
    /// <summary>
    /// Indexed [character slot, stage]; both dimensions are 10, so Stage must lie between 0 and 9.
    /// </summary>
    public static int[,] Hits = new int[10,10];
    /// <summary>
    /// Slot table: a null entry is free, and up to ten characters can be tracked at once.
    /// </summary>
    public static GameObject[] hitChara = new GameObject[10];
    public int  Stage ;//0がレベル1として

    void Start()
    {
        // Characters are parented to this object's parent rather than to this object itself.
        m_parent = transform.parent.gameObject.transform;
    }

    void OnCollisionEnter(Collision col)
    {
        //全部が乗ったあとにカップが移動出来る(Player にペアレントされない)
        if ( col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("Character 1")|| col.gameObject.CompareTag("Enemy")) {
            // Passing true registers an unseen character in a free slot; -1 means all ten slots
            // are taken.
            int id = CheckChara(col, true);
            if (id == -1) return;
            //上げに対応していない暫定処理、最後なら親子付け
            bool SetParentFLag = false;
            // Scans stages Stage+1 to 9; for example, with Stage 0 and Hits[id, 2] at 1, the
            // character is already on a higher platform and is not reparented here.
            for (int i = Stage; i < Hits.GetLength(0)-1; i++) {
                if ( Hits[id, i+1] > 0) {
                    SetParentFLag = true;
                }
            }
            Hits[id, Stage]++;
            if (!SetParentFLag) {
                col.transform.SetParent(m_parent);
            }
        }
    }


    void OnCollisionExit(Collision col)
    {
        if (col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("Character 1") || col.gameObject.CompareTag("Enemy")) {
            // リセットされていることがあるので、対応しない
            int id = CheckChara(col, false);
            if ( id == -1) return;
            //座りの時対応しない
            var sit = col.gameObject.GetComponent<Sit>();
            // A character in an active Sit ability keeps its count and parent even when contact
            // breaks.
            if (sit != null && sit.isActiveAndEnabled) {
                return;
            }

            // 上げに対応していない暫定処理、最後なら親子付け
            bool SetParentFLag = false;
            for (int i = Stage; i < Hits.GetLength(0) - 1; i++) {
                if (Hits[id, i + 1] > 0) {
                    SetParentFLag = true;
                }
            }
            Hits[id, Stage]--;
            //全員降りたら解除
            if (Hits[id, Stage] == 0 && !SetParentFLag) {
                col.transform.SetParent(null);
            }
        }
    }

    //リセット処理 核発射台
    public static void Reset(Collision col)
    {
        int id = CheckChara(col, false);
        if (id == -1) return;
        // Clears every stage count for the slot before freeing it, so a later contact starts from
        // zero.
        for (int i = 0; i < Hits.GetLength(0); i++) {
            Hits[id, i] = 0;
        }
        hitChara[id] = null;
        col.transform.SetParent(null);
        col.rigidbody.isKinematic = false;
    }

    //get New ID ///依存が多くてなにかと不安定なのでシンプルに静的配列を参照するように戻した
    public static int CheckChara(Collision col, bool bl)
    {
        //未検出の場合 -1
        int mid = -1;
        // Returns an existing slot as soon as it is found, and otherwise remembers the first free
        // one; with [A, null, B, ...] and a new C, slot 1 is chosen.
        for (int i = 0; i < Hits.GetLength(0); i++) {
            if (hitChara[i] == col.gameObject) return i;
            if (mid < 0 && hitChara[i] == null) {
                mid = i;
            }
        }
        if (bl && mid >= 0) {
            hitChara[mid] = col.gameObject;
            return mid;
        }
        else {
            return -1;
        }
    }
}
