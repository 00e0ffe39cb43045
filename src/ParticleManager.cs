/*
 * Spawns effect prefabs through small per-type ring pools and places them on characters or at
 * world points. A pooled type grows its list by instantiating until its cap is reached, then
 * reuses entries in turn from a wrap-around counter, reparenting and re-enabling them. The
 * position overload drives only the SparkSmoke1 pool. The GameObject overload branches on whether
 * the target has a CharacterStatus, attaching effects under the head for characters or under the
 * object itself otherwise. Blush placement comes from name lookups in GetBlushPos and
 * GetBlushScale.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    public static ParticleManager Instance;

    /// <summary>
    /// These pools grow to Max entries and then recycle. The ZZZ pool is shared by the character
    /// and non-character paths, so a reused ZZZ can be pulled away from another owner.
    /// </summary>
    private List<GameObject> Pool_ZZZ = new List<GameObject>();
    private List<GameObject> Pool_Fun = new List<GameObject>();
    private List<GameObject> Pool_Yuge = new List<GameObject>();
    private List<GameObject> Pool_Shower = new List<GameObject>();

    /// <summary>
    /// Serialized, so entries assigned in the inspector count toward the caps and become the first
    /// reused slots.
    /// </summary>
    [SerializeField] List<GameObject> Pool_Blush = new List<GameObject>();
    [SerializeField] List<GameObject> Pool_SparkSmoke1 = new List<GameObject>();

    public GameObject Heart;
    public GameObject Anger;
    public GameObject Fun;
    public GameObject ArrowUp;
    public GameObject ArrowDown;
    public GameObject MarkFaceSmile;
    public GameObject MarkFaceAngry;
    public GameObject ZZZ;
    public GameObject Fire;
    public GameObject Blush;
    public GameObject Yuge;
    public GameObject Shower;
    public GameObject AttackSpark;
    public GameObject SparkSmoke1;

    /// <summary>
    /// Cap for the ZZZ, Fun and Yuge pools.
    /// </summary>
    private int Max = 10;


    /// <summary>
    /// Cap for SparkSmoke1, lowered to 10 in Awake when memory saving is on.
    /// </summary>
    private int MaxSparkSmoke1 = 20;


    private int MaxBlush = 20;

    /// <summary>
    /// Next slot to reuse once a pool is full. Each counter starts at 0 and wraps at its cap, so
    /// with Max 10 the eleventh ZZZ request reuses slot 0 and the twelfth reuses slot 1.
    /// </summary>
    private int cntZZZ = 0;
    private int cntFun = 0;
    private int cntYuge = 0;
    private int cntBlush = 0;
    private int cntSparkSmoke1 = 0;

    private void Awake()
    {
        Instance = this;

        // SettingManager.Instance must already be set when this Awake runs.
        if (SettingManager.Instance.MemorySave)
        {
            MaxSparkSmoke1 = 10;
        }
    }

    /// <summary>
    /// The type argument is not read, so every call places a SparkSmoke1 effect. New instances have
    /// no parent, so the local position and rotation set here are world values.
    /// </summary>
    public void MakeParticle(Vector3 Pos, Quaternion qua, Ptype type)
    {
        if (Pool_SparkSmoke1.Count < MaxSparkSmoke1)
        {
            Pool_SparkSmoke1.Add(Object.Instantiate(SparkSmoke1));


            Pool_SparkSmoke1[Pool_SparkSmoke1.Count - 1].transform.localPosition = Pos;
            Pool_SparkSmoke1[Pool_SparkSmoke1.Count - 1].transform.localRotation = qua;



            Pool_SparkSmoke1[Pool_SparkSmoke1.Count - 1].SetActive(true);

            Pool_SparkSmoke1[Pool_SparkSmoke1.Count - 1].GetComponent<ParticleSystem>().Play();
        }
        else
        {
            Debug.Log("cntSparkSmoke1 " + cntSparkSmoke1);

            // A reused slot is moved and replayed even if its previous effect is still running,
            // which restarts it at the new spot.
            Pool_SparkSmoke1[cntSparkSmoke1].transform.localPosition = Pos;
            Pool_SparkSmoke1[cntSparkSmoke1].transform.localRotation = qua;


            Pool_SparkSmoke1[cntSparkSmoke1].SetActive(true);

            Pool_SparkSmoke1[cntSparkSmoke1].GetComponent<ParticleSystem>().Play();

            cntSparkSmoke1++;
            if (cntSparkSmoke1 >= MaxSparkSmoke1) { cntSparkSmoke1 = 0; }
        }

    }

    /// <summary>
    /// Passing RemoverFlag as false destroys the ParticleRemoverOnActiveFalse component on the
    /// spawned or reused ZZZ, so that instance is no longer detached and hidden by its timers. A
    /// reused instance that already lost the component stays without it.
    /// </summary>
    public void MakeParticle(GameObject chara, Ptype type, bool RemoverFlag = true)
    {
        CharacterStatus status = chara.GetComponent<CharacterStatus>();

        // Objects with a CharacterStatus handle only ZZZ, Blush and Charm here. Objects without
        // one take the else branch, which handles Sphere1, ZZZ, Fun and Yuge; any other type does
        // nothing.
        if (status != null)
        {
            if (type == Ptype.ZZZ)
            {
                if (Pool_ZZZ.Count < Max)
                {
                    if (status == null) { return; }

                    // Parented to the head with zeroed local position and rotation, so the effect
                    // sits on the head and follows it.
                    Pool_ZZZ.Add(Object.Instantiate(ZZZ, status.Headtrm));

                    Pool_ZZZ[Pool_ZZZ.Count - 1].transform.localPosition = Vector3.zero;
                    Pool_ZZZ[Pool_ZZZ.Count - 1].transform.localRotation = Quaternion.identity;

                    if (!RemoverFlag)
                    {
                        Destroy(Pool_ZZZ[Pool_ZZZ.Count - 1].GetComponent<ParticleRemoverOnActiveFalse>());
                    }

                    Pool_ZZZ[Pool_ZZZ.Count - 1].SetActive(true);

                    // Returns right after growing the pool, so the counter only advances on reuse.
                    return;
                }
                else
                {
                    if (status == null) { return; }

                    // Reuse takes whatever slot cntZZZ points at, moving it off its old parent
                    // even if it is still active there.
                    Pool_ZZZ[cntZZZ].transform.SetParent(status.Headtrm);
                    Pool_ZZZ[cntZZZ].transform.localPosition = Vector3.zero;
                    Pool_ZZZ[cntZZZ].transform.localRotation = Quaternion.identity;

                    if (!RemoverFlag)
                    {
                        Destroy(Pool_ZZZ[cntZZZ].GetComponent<ParticleRemoverOnActiveFalse>());
                    }

                    Pool_ZZZ[cntZZZ].SetActive(true);

                    cntZZZ++;
                    if (cntZZZ >= Max) { cntZZZ = 0; }
                }
            }


            if (type == Ptype.Blush)
            {
                if (status == null) { return; }
                // Prefers a direct child named face under the head, falling back to the head
                // itself.
                Transform Child = status.Headtrm.Find("face");
                Transform trm = null;
                if (Child == null)
                {
                    trm = status.Headtrm;
                }
                else
                {
                    trm = Child.transform;
                }
                // Blush has its own cap of 20. New and reused instances both get their offset and
                // scale from the character's name.
                if(Pool_Blush.Count < MaxBlush)
                {
                    Pool_Blush.Add(Object.Instantiate(Blush, trm));

                    Pool_Blush[Pool_Blush.Count - 1].transform.localPosition = GetBlushPos(chara.name);
                    Pool_Blush[Pool_Blush.Count - 1].transform.localRotation = Quaternion.identity;
                    Pool_Blush[Pool_Blush.Count - 1].transform.localScale = GetBlushScale(chara.name);

                    Pool_Blush[Pool_Blush.Count - 1].SetActive(true);
                }
                else
                {
                    Pool_Blush[cntBlush].transform.SetParent(trm);
                    Pool_Blush[cntBlush].transform.localPosition = GetBlushPos(chara.name);
                    Pool_Blush[cntBlush].transform.localRotation = Quaternion.identity;
                    Pool_Blush[cntBlush].transform.localScale = GetBlushScale(chara.name);

                    Pool_Blush[cntBlush].SetActive(true);

                    cntBlush++;
                    if (cntBlush >= MaxBlush) { cntBlush = 0; }
                }

            
            }

            if (type == Ptype.Charm)
            {
                // Charm is not pooled: each call creates a new instance and hands the character's
                // transform to StartAnime.
                Object.Instantiate(EffectCharm).GetComponent<EffectAnime>().StartAnime(chara.transform);
            }
        }
        else
        {
            // Sphere1 uses one lazily created object shared by all callers. Stop before Play
            // restarts the effect, so a second call moves it rather than adding another.
            if (type == Ptype.Sphere1)
            {
                if (SphereEffectObj == null)
                {
                    SphereEffectObj = Object.Instantiate(SphereEffect);
                }

                // Placed a third of a unit above the target's world position; the instance is
                // unparented, so its local and world positions match.
                SphereEffectObj.transform.localPosition = chara.transform.position + Vector3.up / 3f;
                SphereEffectObj.SetActive(true);
                SphereEffectObj.GetComponent<ParticleSystem>().Stop();
                SphereEffectObj.GetComponent<ParticleSystem>().Play();
            }



            if (type == Ptype.ZZZ)
            {
                if (Pool_ZZZ.Count < Max)
                {
                    // Without a CharacterStatus, the effect attaches to the object's own transform
                    // rather than a head.
                    Pool_ZZZ.Add(Object.Instantiate(ZZZ, chara.transform));

                    Pool_ZZZ[Pool_ZZZ.Count - 1].transform.localPosition = Vector3.zero;
                    Pool_ZZZ[Pool_ZZZ.Count - 1].transform.localRotation = Quaternion.identity;

                    if (!RemoverFlag)
                    {
                        Destroy(Pool_ZZZ[Pool_ZZZ.Count - 1].GetComponent<ParticleRemoverOnActiveFalse>());
                    }

                    Pool_ZZZ[Pool_ZZZ.Count - 1].SetActive(true);

                    return;
                }
                else
                {
                    Pool_ZZZ[cntZZZ].transform.SetParent(chara.transform);
                    Pool_ZZZ[cntZZZ].transform.transform.localPosition = Vector3.zero;
                    Pool_ZZZ[cntZZZ].transform.transform.localRotation = Quaternion.identity;

                    if (!RemoverFlag)
                    {
                        Destroy(Pool_ZZZ[cntZZZ].GetComponent<ParticleRemoverOnActiveFalse>());
                    }

                    Pool_ZZZ[cntZZZ].SetActive(true);

                    cntZZZ++;
                    if (cntZZZ >= Max) { cntZZZ = 0; }
                }
            }
            // Fun and Yuge follow the same grow-then-reuse pattern as ZZZ, but RemoverFlag is not
            // applied to them.
            if (type == Ptype.Fun)
            {
                if (Pool_Fun.Count < Max)
                {
                    Pool_Fun.Add(Object.Instantiate(Fun, chara.transform));

                    Pool_Fun[Pool_Fun.Count - 1].transform.localPosition = Vector3.zero;
                    Pool_Fun[Pool_Fun.Count - 1].transform.localRotation = Quaternion.identity;

                    Pool_Fun[Pool_Fun.Count - 1].SetActive(true);

                    return;
                }
                else
                {
                    Pool_Fun[cntFun].transform.SetParent(chara.transform);
                    Pool_Fun[cntFun].transform.transform.localPosition = Vector3.zero;
                    Pool_Fun[cntFun].transform.transform.localRotation = Quaternion.identity;

                    Pool_Fun[cntFun].SetActive(true);

                    cntFun++;
                    if (cntFun >= Max) { cntFun = 0; }
                }
            }

            if (type == Ptype.Yuge)
            {
                if (Pool_Yuge.Count < Max)
                {
                    Pool_Yuge.Add(Object.Instantiate(Yuge, chara.transform));

                    Pool_Yuge[Pool_Yuge.Count - 1].transform.localPosition = Vector3.zero;
                    Pool_Yuge[Pool_Yuge.Count - 1].transform.localRotation = Quaternion.identity;

                    Pool_Yuge[Pool_Yuge.Count - 1].SetActive(true);

                    return;
                }
                else
                {
                    Pool_Yuge[cntYuge].transform.SetParent(chara.transform);
                    Pool_Yuge[cntYuge].transform.transform.localPosition = Vector3.zero;
                    Pool_Yuge[cntYuge].transform.transform.localRotation = Quaternion.identity;

                    Pool_Yuge[cntYuge].SetActive(true);

                    cntYuge++;
                    if (cntYuge >= Max - 1) { cntYuge = 0; }
                }
            }
        }

    }

    public enum Ptype
    {
        Heart,
        Anger,
        Fun,
        ArrowUp,
        ArrowDown,
        FaceSmile,
        FaceAngry,
        ZZZ,
        Fire,
        Blush,
        Yuge,
        Charm,
        AttackSpark,
        Sphere1,
        SparkSmoke1
    }
    public GameObject EffectCharm;
    public GameObject SphereEffect;

    private GameObject SphereEffectObj;

    /// <summary>
    /// Case-sensitive substring match: names containing Teddy get a larger, non-uniform scale, and
    /// all other names get 0.9 on every axis.
    /// </summary>
    public Vector3 GetBlushScale(string cname)
    {
        if (cname.IndexOf("Teddy") >= 0)
        {
            return new Vector3(3, 2, 2);
        }

        return new Vector3(0.9f, 0.9f, 0.9f);
    }

    /// <summary>
    /// Returns a local offset from the face or head transform. Checks run in order and the first
    /// match wins. A Player name containing 2_, Girl or tamaki returns (0, 0.0095, 0), while other
    /// Player names fall through to the Ikemen/Player rule and get (0, 0.0219, -0.0005). Names that
    /// match nothing get the same offset as KeikanMan.
    /// </summary>
    public Vector3 GetBlushPos(string cname)
    {
        if (cname.IndexOf("MaetaniHatuki") >= 0)
        {
            return new Vector3(0f, 0.036f, -0.0131f);
        }

        if (cname.IndexOf("MobGirl") >= 0)
        {
            return new Vector3(0f, 0.036f, -0.0185f);
        }

        if (cname.IndexOf("cafe_tenin") >= 0)
        {
            return new Vector3(0f, 0.0274f, -0.0133f);
        }

        if (cname.IndexOf("AMI") >= 0 || cname.IndexOf("YUMI") >= 0 || cname.IndexOf("EMI") >= 0 || cname.IndexOf("MAMI") >= 0)
        {
            return new Vector3(0f, 0.059f, -0.005f);
        }


        if (cname.IndexOf("Player") >= 0)
        {
            if (cname.IndexOf("2_") >= 0 || cname.IndexOf("Girl") >= 0 || cname.IndexOf("tamaki") >= 0)
            {
                return new Vector3(0f, 0.0095f, 0f);
            }
        }


        // IndexOf == 0 requires the name to start with the key rather than merely contain it; the
        // Man_ and MobBoy checks below work the same way.
        if (cname.IndexOf("MobManIsya") == 0)
        {
            return new Vector3(0f, 0.012f, 0.0235f);
        }

        if (cname.IndexOf("AidaChild") >= 0)
        {
            return new Vector3(0f, -0.009f, -0.024f);
        }

        if (cname.IndexOf("GirlChild") >= 0)
        {
            return new Vector3(0f, -0.0174f, -0.0325f);
        }



        if (cname.IndexOf("nekoS") >= 0)
        {
            return new Vector3(0f, -0.0085f, 0.067f);
        }

        if (cname.IndexOf("KeikanMan") >= 0)
        {
            return new Vector3(0f, 0.0073f, 0.0227f);
        }

        if (cname.IndexOf("JiroNonomura") >= 0)
        {
            return new Vector3(0f, 0.0073f, 0.0227f);
        }

        if (cname.IndexOf("Teddy") >= 0)
        {
            return new Vector3(0f, 0.052f, -0.011f);
        }

        if (cname.IndexOf("taiiku_otoko") >= 0)
        {
            return new Vector3(0f, 0.0019f, 0.021f);
        }

        if (cname.IndexOf("Ikemen") >= 0 || cname.IndexOf("Player") >= 0)
        {
            return new Vector3(0f, 0.0219f, -0.0005f);
        }

        if (cname.IndexOf("Man_") == 0)
        {
            return new Vector3(0f, 0.0019f, 0.0163f);
        }

        if (cname.IndexOf("MobBoy") == 0)
        {
            return new Vector3(0f, 0.0019f, 0.0163f);
        }


        if (cname.IndexOf("tamaki") >= 0)
        {
            return new Vector3(0f, 0.0561f, 0f);
        }

        return new Vector3(0f, 0.0073f, 0.0227f);
    }
}
