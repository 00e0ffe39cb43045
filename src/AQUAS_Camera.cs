using UnityEngine;

/// <summary>
/// AQUAS CAMERA works like the old AQUAS_Setup, it just sets the depth mode on the camera to ON
/// </summary>
[RequireComponent(typeof(Camera))]
[AddComponentMenu("AQUAS/AQUAS Camera")]
public class AQUAS_Camera : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Set();
    }

    /// <summary>
    /// Turns on Depth only when no depth mode is set, so an existing mode such as DepthNormals is
    /// kept. The water shaders read this texture.
    /// </summary>
    void Set()
    {
        //Allows objects to interact with the water if AQUAS_Setup component is attached to camera. 
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }

}
