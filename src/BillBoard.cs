/*
 * Each physics step turns the object toward the main camera, and the component updates only while
 * a renderer on it is visible.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour
{
    [SerializeField]
    private bool XFixed;
    [SerializeField]
    private bool YFixed=true;
    [SerializeField]
    private bool ZFixed;

    void FixedUpdate()
    {
        Vector3 pos = Camera.main.transform.position;
        if (XFixed)
        {
            pos.x=transform.position.x;
        }
        if (YFixed)
        {
            // A fixed axis copies the object's own coordinate into the target. With the default Y,
            // the object turns only about the vertical axis.
            pos.y=transform.position.y;
        }
        if (ZFixed)
        {
            pos.z=transform.position.z;
        }
        transform.LookAt(pos);
    }

    private void OnBecameVisible()
    {
        enabled=true;
    }

    private void OnBecameInvisible()
    {
        enabled=false;
    }
}
