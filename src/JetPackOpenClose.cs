/*
 * Animates a jet pack opening and closing by scaling this object and driving blend shape 0 of its
 * SkinnedMeshRenderer in FixedUpdate. Opening grows the scale in 0.25 steps up to 1 while raising
 * the weight from 0 to 100, then starts the fire animation. Closing lowers the weight to 0 first
 * and only then shrinks the scale to 0. The component disables itself once neither flag is set,
 * and OpenStart or CloseStart re-enables it.
 */
using UnityEngine;
using DG.Tweening;

public class JetPackOpenClose : MonoBehaviour
{
    [SerializeField]
    public JetPackFireN.JetPackFire m_JetPackFire;

    SkinnedMeshRenderer m_skin;
    [SerializeField]
    bool Open = false;
    [SerializeField]
    bool Close = false;
    float value = 0;

    // Start is called before the first frame update
    void Start()
    {
        m_skin = GetComponent<SkinnedMeshRenderer>();
    }

    private void FixedUpdate()
    {
        if (Open)
        {
            // Steps by 0.25 and snaps to exactly 1 once reached; from 0.9 it goes to 1.15, then
            // snaps to 1 on the next step.
            if (transform.localScale.x < 1)
            {
                transform.localScale = new Vector3(transform.localScale.x + 0.25f, transform.localScale.y + 0.25f, transform.localScale.z + 0.25f);
            }
            else
            {
                transform.localScale = new Vector3(1, 1, 1);
            }

            // Rises by 300 per second; with a 0.02 s fixed step that is 6 per step, reaching 100
            // in about 17 steps.
            value += 100 * Time.deltaTime * 3;
            if (value > 100)
            {
                Open = false;
                value = 100;
                // Fires once, when the weight first passes 100, because Open is cleared in the
                // same step.
                m_JetPackFire.AnimeStart();
            }
            m_skin.SetBlendShapeWeight(0, value);


            if (!Open && !Close)
                this.enabled = false;

        }
        else if (Close)
        {
            value -= 100 * Time.deltaTime * 3;
            if (value <= 0)
            {
                value = 0;

                // Shrinking starts only after the weight has reached 0.
                if (transform.localScale.x > 0)
                {
                    transform.localScale = new Vector3(transform.localScale.x - 0.25f, transform.localScale.y - 0.25f, transform.localScale.z - 0.25f);
                }
                else
                {
                    transform.localScale = new Vector3(0, 0, 0);
                    Close = false;
                }
            }
            else
            {
                m_skin.SetBlendShapeWeight(0, value);
            }

            if (!Close && !Open)
                this.enabled = false;
        }
    }

    /// <summary>
    /// Zeros the stored weight and the blend shape; m_skin must already be set by Start.
    /// </summary>
    private void Reset()
    {
        value = 0;
        m_skin.SetBlendShapeWeight(0, 0);
    }

    public void OpenStart()
    {
        this.enabled = true;

        Open = true;
        Close = false;
        // Opening always restarts the weight from 0, while CloseStart keeps the current value, so
        // closing a half-open pack starts from there.
        value = 0f;
    }
    public void CloseStart()
    {
        this.enabled = true;

        Close = true;
        Open = false;
    }
}
