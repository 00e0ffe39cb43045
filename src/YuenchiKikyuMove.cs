/*
 * Carries characters on this transform along MovePoints. Characters with a Player, Character 1 or
 * Enemy tag that enter are parented to it and counted, and the first arrival while idle starts the
 * trip 1.5 seconds later. FixedUpdate moves toward MovePoints[pnum] and, every eleventh step,
 * moves on to the next point once within about 0.22 units. After the last point it disables
 * itself, resets pnum to −1 and destroys the fire particle. Hits and hitChara count overlapping
 * contacts per character, so a rider is unparented only when its last contact leaves.
 */
using UnityEngine;

public class YuenchiKikyuMove : MonoBehaviour
{
    Transform m_parent;
    [SerializeField]
    Transform[] MovePoints;

    int scnt = 0;
    /// <summary>
    /// −1 means idle. The first entry sets it to 0, so later entries do not schedule another start.
    /// </summary>
    [SerializeField]
    int pnum = -1;
    [SerializeField]
    float speed = 1f;
    /// <summary>
    /// The arrival check runs when scnt reaches this value, that is, once every eleven FixedUpdate
    /// calls.
    /// </summary>
    int skipf = 10;

    [SerializeField]
    Transform FireTrm;

    GameObject pobj;
    /// <summary>
    /// Parallel ten-slot table: hitChara[w] is a character and Hits[w] the number of its colliders
    /// inside the trigger.
    /// </summary>
    public int[] Hits = new int[10];
    public GameObject[] hitChara = new GameObject[10];
    
    // Awake, not Start: the ride waits disabled, so Start would not have run for the first rider.
    void Awake()
    {
        m_parent = transform;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("Character 1") || col.gameObject.CompareTag("Enemy"))
        {

            // Entering claims a slot if the character has none yet.
            int num = CheckChara(col, true);
            if (num != -1)
            {
                Hits[num]++;
            }

            col.transform.SetParent(m_parent);
            if (pnum < 0) { pnum = 0; Invoke("MoveStartInvoke", 1.5f); }
        }
    }

    void MoveStartInvoke()
    {
        MoveStart();
    }
    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("Character 1") || col.gameObject.CompareTag("Enemy"))
        {
            int num = CheckChara(col, false);
            if (num == -1)
            {
                return;
            }
            Hits[num]--;
            if (Hits[num] <= 0)
            {
                Hits[num] = 0;
                hitChara[num] = null;
                col.transform.SetParent(null);
            }
        }
    }

    public void MoveStart()
    {
        scnt = 0;
        pnum = 0;
        enabled = true;
        // A new fire particle is created as a child of FireTrm on each start; the last point
        // destroys it.
        pobj = Instantiate(ParticleManager.Instance.Fire, FireTrm);
        pobj.GetComponent<ParticleSystem>().Play();
    }
    void FixedUpdate()
    {
        // Inside FixedUpdate Time.deltaTime is the fixed step, so speed 1 with a 0.02 s step moves
        // 0.02 units per call.
        transform.position = Vector3.MoveTowards(transform.position, MovePoints[pnum].position, speed * Time.deltaTime);
        if (scnt == skipf)
        {
            // 0.05 is a squared distance, about 0.224 units.
            if((transform.position- MovePoints[pnum].position).sqrMagnitude < 0.05f)
            {
                pnum++;
                if (MovePoints.GetLength(0) <= pnum)
                {
                    enabled = false;
                    pnum = -1;
                    if (pobj != null)
                        Destroy(pobj);
                }
            }
            scnt = 0;
            return;
        }
        scnt++;

    }


    /// <summary>
    /// Returns the slot already holding this object. Otherwise, on entry (bl true), it claims and
    /// returns the lowest empty slot; on exit it returns −1 so an unknown collider is ignored.
    /// Example: slots 0 and 2 hold riders and slot 1 is empty, so a new rider gets slot 1.
    /// </summary>
    int CheckChara(Collider col,bool bl)
    {
        int free = -1;
        for (int w = 0; w < Hits.GetLength(0); w++)
        {
            if (hitChara[w] == col.gameObject)
            {
                return w;
            }
            if (free < 0 && hitChara[w]==null)
            {
                free = w;
            }
        }
        if (bl == false)
        {
            return -1;
        }
        hitChara[free] = col.gameObject;
        return free;
    }

}
