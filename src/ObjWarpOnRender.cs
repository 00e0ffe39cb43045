/*
 * Whenever this object's renderer becomes visible to any camera, it asks the desk object manager
 * to run WarpDanbelKickBoxing.
 */
using UnityEngine;

public class ObjWarpOnRender : MonoBehaviour
{
    private void OnBecameVisible()
    {
        DeskObjManager.Instance.WarpDanbelKickBoxing();
    }
}
