/*
 * Animates the first two blend shapes of this object's SkinnedMeshRenderer in a loop, driven by a
 * timer that Update advances each frame. Start caches the renderer. Update then picks one of four
 * phases, each tTarget/2 long, so one full loop spans twice tTarget.
 */
using UnityEngine;

public class AQUAS_BubbleMorph : MonoBehaviour
{

    float t = 0.0f;
    float t2 = 0.0f;
    [Header("Duration of a full morphing cycle")]
    [Space(5)]
    public float tTarget;
    SkinnedMeshRenderer skinnedMeshRenderer;

    // Use this for initialization
    void Start()
    {
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        t2 += Time.deltaTime;
        if (t < tTarget / 2)
        {
            skinnedMeshRenderer.SetBlendShapeWeight(0, Mathf.Lerp(0.0f, 50.0f, t / (tTarget / 2)));
            skinnedMeshRenderer.SetBlendShapeWeight(1, Mathf.Lerp(50.0f, 0.0f, t / (tTarget / 2)));
        }
        else if (t >= tTarget / 2 && t < tTarget)
        {
            skinnedMeshRenderer.SetBlendShapeWeight(0, Mathf.Lerp(50.0f, 100.0f, (t - tTarget / 2) / (tTarget / 2)));
            skinnedMeshRenderer.SetBlendShapeWeight(1, Mathf.Lerp(0.0f, 50.0f, (t - tTarget / 2) / (tTarget / 2)));
        }
        else if (t >= tTarget && t < tTarget * 1.5f)
        {
            skinnedMeshRenderer.SetBlendShapeWeight(0, Mathf.Lerp(100.0f, 50.0f, (t - tTarget) / (tTarget / 2)));
            skinnedMeshRenderer.SetBlendShapeWeight(1, Mathf.Lerp(50.0f, 100.0f, (t - tTarget) / (tTarget / 2)));
        }
        else if (t >= tTarget * 1.5f && t < tTarget * 2)
        {
            skinnedMeshRenderer.SetBlendShapeWeight(0, Mathf.Lerp(50.0f, 0.0f, (t - tTarget * 1.5f) / (tTarget / 2)));
            skinnedMeshRenderer.SetBlendShapeWeight(1, Mathf.Lerp(100.0f, 50.0f, (t - tTarget * 1.5f) / (tTarget / 2)));
        }
        else
        {
            // Past 2·tTarget the timer restarts, and no weight is set on this frame.
            t = 0.0f;
        }
    }
}
