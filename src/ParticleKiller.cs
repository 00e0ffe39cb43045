/*
 * Destroys its own GameObject once the attached ParticleSystem stops being alive, polling once per
 * frame from a coroutine started in Start; without a ParticleSystem, nothing is started.
 */
using UnityEngine;

public class ParticleKiller : MonoBehaviour
{
    private ParticleSystem ps;

    void Start()
    {
        if (transform.GetComponent<ParticleSystem>())
        {
            ps = transform.GetComponent<ParticleSystem>();
        }

        if (ps)
        {
            StartCoroutine(Kill());
        }
    }

    System.Collections.IEnumerator Kill()
    {
        // The loop keeps yielding after Destroy is requested and ends once the destroyed system
        // compares as null.
        while (ps)
        {
            if (!ps.IsAlive())
            {
                Destroy(gameObject);
            }
            yield return null;
        }
        yield return null;
    }
}
