/*
 * Moves WarpObj onto this object whenever its renderer leaves the view of every camera.
 */
using UnityEngine;

public class WarpObjOnVisibleDummy : MonoBehaviour
{
    [SerializeField] GameObject WarpObj;

    private void OnBecameInvisible()
    {
        WarpObj.transform.position = transform.position;
    }

}
