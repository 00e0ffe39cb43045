using UnityEngine;

public class AQUAS_Caustics : MonoBehaviour
{
    //caustics frames per second
    public float fps;
    //frames tied to projector used by Aquas to display caustics
    public Texture2D[] frames;
    //max depth caustics will be displayed at
    public float maxCausticDepth;
    //index of current frame
    private int frameIndex;
    //projector component ref
    private Projector projector;

    // Use this for initialization
    void Start()
    {
        projector = GetComponent<Projector>();
        NextFrame();
        // The first frame is shown at once, then every 1/fps seconds; 20 fps gives 0.05 s.
        InvokeRepeating("NextFrame", 1 / fps, 1 / fps);
    }

    private void NextFrame()
    {
        projector.material.SetTexture("_Texture", frames[frameIndex]);
        // The modulo wraps back to the first frame. An empty frames array fails on the index
        // above.
        frameIndex = (frameIndex + 1) % frames.Length;
    }
}
