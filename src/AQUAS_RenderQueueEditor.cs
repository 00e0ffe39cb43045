using UnityEngine;
using System.Collections;
/// <summary>
/// Runs in the editor as well, so the queue is written to the shared material asset and not only to
/// a play-mode copy.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("AQUAS/Render Queue Controller")]
//Use this script if you desire to change object's material properties. This script will overrwrite defined render queue on runtime, to specified by you
public class AQUAS_RenderQueueEditor : MonoBehaviour {
    public int renderQueueIndex = -1;

    void Update() {
        // Written every frame to sharedMaterial, so every renderer using this material gets the
        // queue. The default -1 lets the shader choose.
        gameObject.GetComponent<Renderer>().sharedMaterial.renderQueue = renderQueueIndex;         
    }

}
