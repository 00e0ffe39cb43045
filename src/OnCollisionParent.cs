/*
 * Carries the player along by parenting it to this object while they touch. When they separate,
 * the player returns to the DefaultParent stored in its CharacterStatus. Only colliders tagged
 * "Player" are affected.
 */
using UnityEngine;


public class OnCollisionParent : MonoBehaviour
{
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            col.gameObject.transform.SetParent(transform);
        }
    }

    private void OnCollisionExit(Collision col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            col.gameObject.transform.SetParent(col.gameObject.GetComponent<CharacterStatus>().DefaultParent);
        }
    }
}
