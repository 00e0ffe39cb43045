// Stand-in for the UniFPSCounter asset: counts frames per second while enabled (nothing is drawn here).
using UnityEngine;

public class UniFPSCounter : MonoBehaviour
{
    public float fps;
    private int frames;
    private float elapsed;

    private void Update()
    {
        frames++;
        elapsed += Time.unscaledDeltaTime;
        if (elapsed >= 0.5f)
        {
            fps = frames / elapsed;
            frames = 0;
            elapsed = 0f;
        }
    }
}
