/*
 * Gives this object's collider physics material to every collider that touches it; leaving contact
 * does not restore the other collider's previous material.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColliderToFrictionLess : MonoBehaviour
{
    private PhysicMaterial pmate;
    void Awake()
    {
        pmate = this.GetComponent<Collider>().material;
    
    }

    void OnCollisionEnter(Collision collision)
    {
        collision.collider.material = pmate;
    }

    void OnCollisionExit(Collision collision)
    {
    }

}
