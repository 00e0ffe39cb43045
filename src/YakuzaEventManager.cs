/*
 * Spawns and removes groups of enemy characters for the areas in Place by cloning the YakuzaObj
 * template under KumityouObj's parent. Each clone is recorded in DestroyObj, and ObjCnt is the
 * next free slot. Start hides the templates and schedules a patrol pair two seconds later. The
 * Hiroma group comes from this object's player trigger, and other areas come through
 * Yakuza_SetActive; both run the MakeMob coroutine. The template is active only while clones are
 * made. DestroyMob and Reset clear the slots and the once-per-entry flags so areas can spawn
 * again, and WeaponYakuzaRespawn shows or hides weapon pickups by saved ownership.
 */
using System.Collections;
using System.Collections.Generic;
using Opsive.ThirdPersonController;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;

public class YakuzaEventManager : MonoBehaviour
{
    /// <summary>
    /// Template for every clone. OnTriggerEnter and MakeMob change its AI settings before cloning,
    /// and MakeMob returns it to patrol in Goto mode and inactive afterwards.
    /// </summary>
    public GameObject YakuzaObj;
    /// <summary>
    /// Single character that is not cloned: it is reactivated for Kumityo, after respawning if its
    /// health is zero. Its parent transform becomes the parent of every clone.
    /// </summary>
    public GameObject KumityouObj;
    
    public enum Place { Out, Genkan, Hiroma, Jimusyo, Rouya, Kumityo }
    /// <summary>
    /// Preplaced characters that YakuzaRouya_SetActive switches as a group; Start hides them all.
    /// </summary>
    public GameObject[] YakuzaObj_Rouya;
    /// <summary>
    /// Clones are stored in spawn order from index 0 upward. DestroyAI and YakuzaAIChangeToAttacker
    /// stop at the first null slot, so they rely on this unbroken filling.
    /// </summary>
    [System.NonSerialized]
    public GameObject[] DestroyObj = new GameObject[50];

    public Transform[] SpawnPointOut;
    public Transform[] SpawnPointGenkan;
    /// <summary>
    /// Each Hiroma point gets a row of five clones; see MakeMob for the offsets.
    /// </summary>
    public Transform[] SpawnPointHiroma;
    public Transform[] SpawnPointJimusyo;
    public Transform[] SpawnPointRouya;
    public Transform[] SpawnPointKumityouShitsu;

    public GameObject SetYakuzaSit1,SetYakuzaSit2,SetYakuzaSit3;

    Transform YakuzaParent;
    /// <summary>
    /// Assigned in Awake so other components can reach this manager from their Start; Reset also
    /// goes through it.
    /// </summary>
    [System.NonSerialized]
    public static YakuzaEventManager Instance;

    /// <summary>
    /// Once-per-entry flags: MakeMob sets each one on its first spawn for that area, and only Reset
    /// clears them.
    /// </summary>
    public bool EnterKumityoShitsu;
    bool EnterJimusyo;

    /// <summary>
    /// Cached in Start and read when Kumityo is entered, to decide whether KumityouObj must respawn
    /// first.
    /// </summary>
    Health m_HealthKumityo;
    /// <summary>
    /// Count of clones stored since the last DestroyMob, which is also the next DestroyObj index.
    /// The Hiroma trigger fires only while it is zero.
    /// </summary>
    int ObjCnt=0;

    /// <summary>
    /// Weapon pickups; each one's kind is taken from a substring of its object name in
    /// WeaponYakuzaRespawnStart.
    /// </summary>
    public GameObject[] YakuzaWeapons;
    /// <summary>
    /// True while WeaponYakuzaRespawnStart is walking the list, so overlapping calls are ignored.
    /// </summary>
    bool WeaponRespawnBegin=false;
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The parent must be captured before KumityouObj is deactivated and before any clone is
        // made.
        YakuzaParent  = KumityouObj.transform.parent;
        KumityouObj.SetActive(false);
        YakuzaRouya_SetActive(false);
        m_HealthKumityo = KumityouObj.GetComponent<Health>();

        YakuzaObj.SetActive(false);
        // The patrol pair is created two seconds after Start.
        Invoke("MakeYakuzaPatrol",2f);
    }

    /// <summary>
    /// Activates the template so its AI can be set up, and writes the localized name onto the
    /// template itself. It then clones the template twice from its position, shifting +2 in x and
    /// +4 in z each time: a template at (10,0,0) gives clones at (10,0,0) and (12,0,4). These
    /// clones are not stored in DestroyObj, so DestroyMob leaves them alone.
    /// </summary>
    void MakeYakuzaPatrol()
    {
        Vector3 pos = new Vector3(0f, 0, 0);
        Quaternion rq ;
        rq = new Quaternion();
        rq = Quaternion.identity;
        pos = YakuzaObj.transform.position;
        YakuzaObj.SetActive(true);
        YakuzaObj.GetComponent<CharacterAI>().NavMeshSwitch(true, true);
        YakuzaObj.GetComponent<CharacterStatus>().Name = SingletonMonoBehaviour<Localize>.Instance.FindName(YakuzaObj.GetComponent<CharacterStatus>().Name);
        for (int w = 0; w < 2; w++)
        {
            GameObject obj = (GameObject)Instantiate(YakuzaObj, pos, rq);
            obj.transform.parent = YakuzaParent;
            pos.x += 2;
            pos.z += 4;
            CharacterStatus CharaS = obj.GetComponent<CharacterStatus>();
            // Appends 1 or 2. Unity already names a clone with a "(Clone)" suffix, so a template
            // "X" gives "X(Clone)1" and "X(Clone)2".
            CharaS.Name = CharaS.Name + "" + (w + 1);
            obj.name = obj.name + "" + (w + 1);


        }
        YakuzaObj.SetActive(false);
    }

    /// <summary>
    /// Starts the Hiroma group when a player enters and no group is currently tracked.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // After DestroyMob, ObjCnt is 0 and the destroyed clone in slot 0 compares equal to
            // null in Unity, so the area can fire again.
            if (DestroyObj[0] == null && ObjCnt <= 0)
            {
                PhotonView photonView = other.GetComponent<PhotonView>();
                // In online play only the locally owned player counts, so a remote avatar entering
                // does not spawn a group on this client.
                if (photonView && DestroyManager.Instance.isOnLine && !photonView.IsMine)
                {
                    return;
                }
                Debug.Log("広間の手前Trigger：敵作成 ObjCnt=" + ObjCnt);
                // Switches the template out of patrol and into Defend before cloning.
                YakuzaObj.GetComponent<CharacterAI>().Patrol = false;
                YakuzaObj.GetComponent<CharacterAI>().isMoveMode = CharacterAI.MoveMode.Defend;
                YakuzaObj.GetComponent<CharacterAI>().NavMeshSwitch(true, true);
                StartCoroutine("MakeMob", Place.Hiroma);

            }
        }
    }

    /// <summary>
    /// Clones the template at the chosen area's spawn points, 0.05 seconds apart so the work
    /// spreads across frames. Each clone goes to DestroyObj[ObjCnt]. At the end the template is
    /// returned to patrol in Goto mode and hidden; this also happens for places with no branch
    /// here.
    /// </summary>
    IEnumerator MakeMob(Place place)
    {
        Quaternion q = Quaternion.identity;
        // The template is active while cloning, so every clone starts active.
        YakuzaObj.SetActive(true);
    
        WaitForSeconds wait5 = new WaitForSeconds(0.05f);

        if (place == Place.Hiroma)
        {
            for (int i = 0; i < SpawnPointHiroma.GetLength(0); i++)
            {
                Vector3 Yposition = SpawnPointHiroma[i].position;
                // Nothing spawns here while SystemManager's CharacterEnemy is inactive.
                if (SystemManager.Instance.CharacterEnemy.activeSelf == true)
                {
                    for (int w = 0; w < 5; w++)
                    {
                        // On day 0 points 2 and 3 are skipped, so four points give 10 clones
                        // instead of 20.
                        if (SystemManager.Instance.day == 0 && (i == 2 || i == 3))
                        {
                        }
                        else
                        {
                            // The offset is applied before each clone, so even the first one is
                            // displaced. Points 0 and 2 step x by −2 to −10, points 1 and 3 by +2
                            // to +10, and any later point stacks all five clones on the point
                            // itself.
                            if (i == 0 || i == 2)
                            {
                                Yposition.x -= 2;
                            }
                            if (i == 1 || i == 3)
                            {
                                Yposition.x += 2;
                            }
                            DestroyObj[ObjCnt] = (GameObject) Instantiate(YakuzaObj, Yposition, q);
                            DestroyObj[ObjCnt].transform.parent = YakuzaParent;
                            DestroyObj[ObjCnt].GetComponent<CharacterAI>().ChangeMoveMode(CharacterAI.MoveMode.Attack);
                            DestroyObj[ObjCnt].GetComponent<CharacterAI>().enabled = true;
                            DestroyObj[ObjCnt].GetComponent<CharacterStatus>().m_IsRendered.enabled = true;
                            DestroyObj[ObjCnt].SetActive(true);

                            ObjCnt++;
                            yield return wait5;
                        }

                    }
                }
            }
        }

        if (place == Place.Jimusyo)
        {
            // Only the first Jimusyo entry spawns, one clone per point, each targeting the player
            // character.
            if (!EnterJimusyo && SystemManager.Instance.CharacterEnemy.activeSelf==true)
            {
                EnterJimusyo = true;
                for (int i = 0; i < SpawnPointJimusyo.GetLength(0); i++)
                {
                    Vector3 pos = SpawnPointJimusyo[i].position;
                    DestroyObj[ObjCnt] = (GameObject)Instantiate(YakuzaObj, pos, q);
                    DestroyObj[ObjCnt].transform.parent = YakuzaParent;
                    DestroyObj[ObjCnt].GetComponent<CharacterStatus>().m_IsRendered.enabled = true;
                    DestroyObj[ObjCnt].SetActive(true);
                    CharacterAI obj = DestroyObj[ObjCnt].GetComponent<CharacterAI>();
                    obj.Agent_Target = SystemManager.Instance.m_Character.transform;
                    obj.ChangeMoveMode(CharacterAI.MoveMode.Attack);
                    obj.enabled = true;
                    ObjCnt++;
                    yield return wait5;
                }
            }
        }

        // Runs on every Jimusyo call, even when the spawn above was skipped by the flag.
        if (place == Place.Jimusyo)
        {
            WeaponYakuzaRespawn();
        }

        if (place == Place.Kumityo)
        {
            if (!EnterKumityoShitsu)
            {
                EnterKumityoShitsu = true;
                // A dead KumityouObj is first moved back to its start position through its
                // CharacterRespawner, then activated.
                if (m_HealthKumityo.CurrentHealth <= 0)
                {
                    KumityouObj.GetComponent<CharacterRespawner>().SpawnStartPosition();
                }
                KumityouObj.SetActive(true);

                CharacterAI objK    = KumityouObj.GetComponent<CharacterAI>();
                objK.Agent_Target   = SystemManager.Instance.m_Character.transform;
                objK.ChangeMoveMode(CharacterAI.MoveMode.Attack);
                objK.NavMeshSwitch(true, true);


                for (int i = 0; i < SpawnPointKumityouShitsu.GetLength(0); i++)
                {
                    Vector3 pos = SpawnPointKumityouShitsu[i].position;
                    DestroyObj[ObjCnt] = (GameObject)Instantiate(YakuzaObj, pos, q);
                    DestroyObj[ObjCnt].transform.parent = YakuzaParent;
                    DestroyObj[ObjCnt].GetComponent<CharacterStatus>().m_IsRendered.enabled = true;
                    DestroyObj[ObjCnt].SetActive(true);
                    CharacterAI obj = DestroyObj[ObjCnt].GetComponent<CharacterAI>();
                    obj.Agent_Target = SystemManager.Instance.m_Character.transform;
                    obj.ChangeMoveMode(CharacterAI.MoveMode.Attack);
                    obj.enabled = true;
                    ObjCnt++;
                    yield return wait5;
                }
            }
        }




        // Restores the template for the next patrol or spawn.
        YakuzaObj.GetComponent<CharacterAI>().Patrol = true;
        YakuzaObj.GetComponent<CharacterAI>().ChangeMoveMode(CharacterAI.MoveMode.Goto);
        YakuzaObj.SetActive(false);
        yield break;
     
    }

    public void WeaponYakuzaRespawn()
    {
        if (WeaponRespawnBegin==false)
        {
            StartCoroutine(WeaponYakuzaRespawnStart());
        }
    }
    /// <summary>
    /// Walks the pickups 0.1 seconds apart. An inactive pickup respawns when the saved entry for
    /// the current character's weapon of that kind is negative, and an active one is hidden when
    /// that entry is zero or more. A pickup whose name contains none of the six kind names is left
    /// as it is.
    /// </summary>
    IEnumerator WeaponYakuzaRespawnStart()
    {
        WeaponRespawnBegin = true;
        WaitForSeconds wait = new WaitForSeconds(0.1f);
        for (int w = 0; w < YakuzaWeapons.GetLength(0); w++)
        {
            if (YakuzaWeapons[w].activeSelf == false)
            {
                if (YakuzaWeapons[w].name.IndexOf("Katana") >= 0 && SaveGameManager.Instance.HasKatana[SystemManager.Instance.m_CharaNum] < 0)
                {
                    YakuzaWeapons[w].GetComponent<Respawner>().Spawn();
                }
                else
                if ((YakuzaWeapons[w].name.IndexOf("Pistol") >= 0 && SaveGameManager.Instance.HasPistol[SystemManager.Instance.m_CharaNum] < 0))
                {
                    YakuzaWeapons[w].GetComponent<Respawner>().Spawn();
                }
                else
                if ((YakuzaWeapons[w].name.IndexOf("Rocket") >= 0 && SaveGameManager.Instance.HasRocketLauncher[SystemManager.Instance.m_CharaNum] < 0))
                {
                    YakuzaWeapons[w].GetComponent<Respawner>().Spawn();
                }
                else
                if ((YakuzaWeapons[w].name.IndexOf("Shotgun") >= 0 && SaveGameManager.Instance.HasShotGun[SystemManager.Instance.m_CharaNum] < 0))
                {
                    YakuzaWeapons[w].GetComponent<Respawner>().Spawn();
                }
                else
                if ((YakuzaWeapons[w].name.IndexOf("Assault") >= 0 && SaveGameManager.Instance.HasAssaultRifle[SystemManager.Instance.m_CharaNum] < 0))
                {
                    YakuzaWeapons[w].GetComponent<Respawner>().Spawn();
                }
                else
                if ((YakuzaWeapons[w].name.IndexOf("Sniper") >= 0 && SaveGameManager.Instance.HasSniperRifle[SystemManager.Instance.m_CharaNum] < 0))
                {
                    YakuzaWeapons[w].GetComponent<Respawner>().Spawn();
                }
            }
            else
            {
                if (YakuzaWeapons[w].name.IndexOf("Katana") >= 0 && SaveGameManager.Instance.HasKatana[SystemManager.Instance.m_CharaNum] >= 0)
                {
                    YakuzaWeapons[w].SetActive(false);
                }
                else
                if ((YakuzaWeapons[w].name.IndexOf("Pistol") >= 0 && SaveGameManager.Instance.HasPistol[SystemManager.Instance.m_CharaNum] >= 0))
                {
                    YakuzaWeapons[w].SetActive(false);
                }
                else
                if ((YakuzaWeapons[w].name.IndexOf("Rocket") >= 0 && SaveGameManager.Instance.HasRocketLauncher[SystemManager.Instance.m_CharaNum] >= 0))
                {
                    YakuzaWeapons[w].SetActive(false);
                }
                else
                if ((YakuzaWeapons[w].name.IndexOf("Shotgun") >= 0 && SaveGameManager.Instance.HasShotGun[SystemManager.Instance.m_CharaNum] >= 0))
                {
                    YakuzaWeapons[w].SetActive(false);
                }
                else
                if ((YakuzaWeapons[w].name.IndexOf("Assault") >= 0 && SaveGameManager.Instance.HasAssaultRifle[SystemManager.Instance.m_CharaNum] >= 0))
                {
                    YakuzaWeapons[w].SetActive(false);
                }
                else
                if ((YakuzaWeapons[w].name.IndexOf("Sniper") >= 0 && SaveGameManager.Instance.HasSniperRifle[SystemManager.Instance.m_CharaNum] >= 0))
                {
                    YakuzaWeapons[w].SetActive(false);
                }
            }
            yield return wait;
        }
        // Cleared only after the last pickup, so a WeaponYakuzaRespawn call during the walk starts
        // nothing.
        WeaponRespawnBegin=false;
    }

    /// <summary>
    /// Entry point for spawning any area; it clears the template's patrol flag before MakeMob
    /// clones it.
    /// </summary>
    public void Yakuza_SetActive(Place place)
    {
        YakuzaObj.GetComponent<CharacterAI>().Patrol = false;
        StartCoroutine("MakeMob", place);

    }

    public void YakuzaRouya_SetActive(bool bl)
    {
        for (int w = 0; w < YakuzaObj_Rouya.GetLength(0); w++)
        {
            YakuzaObj_Rouya[w].SetActive(bl);
        }
    }

    /// <summary>
    /// Resets the count first, then hides each clone at once, since Destroy itself takes effect
    /// only at the end of the frame.
    /// </summary>
    public void DestroyMob()
    {
        ObjCnt = 0;
        for (int w = 0; w < DestroyObj.GetLength(0); w++)
        {
            if (DestroyObj[w] != null)
            {
                DestroyObj[w].SetActive(false);
                Destroy(DestroyObj[w],0);
            }
        }
    }
    /// <summary>
    /// Freezes clones in slot order: the AI loopWait becomes 5000, the Animator is turned off, and
    /// SphereColliders are disabled. GetComponentsInParent also reaches ancestors, including
    /// YakuzaParent, so their SphereColliders are disabled too. The walk ends at the first empty
    /// slot.
    /// </summary>
    public void DestroyAI()
    {
        for (int w = 0; w < DestroyObj.GetLength(0); w++)
        {
            if (DestroyObj[w] == null)
            {
               Debug.Log("DestroyAI="+ w);
               return;
            }
            else
            {
                DestroyObj[w].GetComponent<CharacterAI>().loopWait = 5000;
                DestroyObj[w].GetComponent<Animator>().enabled = false;
                foreach (var item in DestroyObj[w].GetComponentsInParent<SphereCollider>())
                {
                    item.enabled = false;
                }
            }

        }
    }

    public void YakuzaAIChangeToAttackerStart()
    {
        StartCoroutine("YakuzaAIChangeToAttacker");
    }
    /// <summary>
    /// Sends clones after the player character in Attack mode, 0.05 seconds apart. The walk ends at
    /// the first empty slot, or at the first clone already in Chase or with health at or below
    /// zero, and later clones are left unchanged.
    /// </summary>
    IEnumerator YakuzaAIChangeToAttacker()
    {
        WaitForSeconds wait = new WaitForSeconds(0.05f);
        for (int w = 0; w < DestroyObj.GetLength(0); w++)
        {
            if (DestroyObj[w] == null)
            {
                break;
            }
            else
            {
                CharacterAI obj = DestroyObj[w].GetComponent<CharacterAI>();
                if (obj.isMoveMode == CharacterAI.MoveMode.Chase || obj.gameObject.GetComponent<CharacterHealth>().CurrentHealth<=0)
                {
                    break;
                }
                obj.Agent_Target = SystemManager.Instance.m_Character.transform;
                obj.ChangeMoveMode(CharacterAI.MoveMode.Attack);
                obj.NavMeshSwitch(true, true);
            }
            yield return wait;
        }
    }

    /// <summary>
    /// Lets Jimusyo and Kumityo spawn again and hides KumityouObj. DestroyObj and ObjCnt are
    /// untouched; DestroyMob clears those.
    /// </summary>
    public void Reset()
    {
        EnterKumityoShitsu = false;
        EnterJimusyo = false;
        Instance.KumityouObj.SetActive(false);
    }

}
