/*
 * While ON, a player touching the trigger hides this object and activates ReplaceEnemy in its
 * place. Reset disarms the trigger, hides ReplaceEnemy, shows this object again and moves
 * ReplaceEnemy to this object's position and local rotation.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class EnemyReplaceTrigger : MonoBehaviour
{
    public GameObject ReplaceEnemy;
    public bool ON;
    public bool RigidbodyReset;

    private void OnTriggerEnter(Collider other)
    {
        if (!ON) return;

        if (other.tag == "Player")
        {
            this.gameObject.SetActive(false);
            ReplaceEnemy.SetActive(true);
        }
    }

    public void Reset()
    {
        ON = false;
        ReplaceEnemy.SetActive(false);

        this.gameObject.SetActive(true);
        ReplaceEnemy.transform.position = this.gameObject.transform.position;
        ReplaceEnemy.transform.localRotation = this.gameObject.transform.localRotation;
    }
}
