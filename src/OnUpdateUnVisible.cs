/*
 * On its first Update, logs the object's name, then disables itself and deactivates its
 * GameObject, so later reactivation does not hide the object again.
 */
using UnityEngine;

public class OnUpdateUnVisible : MonoBehaviour
{
    void Update()
    {
        Debug.Log("SetActive(false) " + name);
        this.enabled = false;
        gameObject.SetActive(false);
    }
}
