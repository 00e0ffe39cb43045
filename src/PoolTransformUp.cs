/*
 * Lifts any "Character 1" or "Enemy" collider that enters below py up to that height, keeping X
 * and Z. Trigger colliders are ignored.
 */
using UnityEngine;

public class PoolTransformUp : MonoBehaviour {
    [SerializeField]
    private float py = 1.919f;

    void OnTriggerEnter (Collider col) {
        if (col.isTrigger) {
            return;
        }
        if (col.tag == "Character 1" || col.tag == "Enemy") {
            Vector3 tra = col.gameObject.transform.position;
            if (tra.y < py) {
                col.gameObject.transform.position = new Vector3 (tra.x, py, tra.z);
            }
        }
    }
}
