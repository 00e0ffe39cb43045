/*
 * Clears any registration that CupDodaiColls holds for whatever collides with this object;
 * unregistered objects are left as they are.
 */
using UnityEngine;

public class CupDodaiColReset : MonoBehaviour
{
    void OnCollisionEnter(Collision col)
    {
        CupDodaiColls.Reset(col);
    }
}
