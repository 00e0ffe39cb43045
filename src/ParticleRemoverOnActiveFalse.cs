/*
 * Detaches its object from its parent and deactivates it, scheduled 10 seconds after enable or 0.1
 * seconds after disable. CanHide lets only the first scheduled call per enable do this.
 */
using UnityEngine;

public class ParticleRemoverOnActiveFalse : MonoBehaviour
{
    bool CanHide;
    private void OnEnable()
    {
        CanHide = true;

        Invoke("HideInvoke", 10f);
    }

    private void OnDisable()
    {
        Invoke("HideInvoke", 0.1f);
    }

    void HideInvoke()
    {
        if (CanHide)
        {
            CanHide = false;

            // An unparented object is left active, but CanHide is already cleared, so later
            // scheduled calls do nothing until the next enable.
            if (transform.parent == null)
            {
                return;
            }

            transform.parent = null;

            gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        CancelInvoke();
    }
}
