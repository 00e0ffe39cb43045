/*
 * Counts one checkpoint pass for any entering collider, then deactivates itself so it counts only
 * once until it is reactivated.
 */
using UnityEngine;

public class SyogaibutuCheckPoint : MonoBehaviour
{
    void OnTriggerEnter(Collider col){
        SyogaibutuManager.Instance.CheckAdd();
        this.gameObject.SetActive(false);
    }
}
