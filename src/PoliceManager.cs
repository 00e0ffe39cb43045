/*
 * Brings in police against a target. Each PoliceDie call picks spawn points from where the player
 * is and sends idle patrol cars at the target. It then either revives up to two downed officers it
 * spawned earlier or spawns a new man-woman pair. PoliceCnt limits how many calls take effect
 * until ResetPoliceMaxCnt refills it. KeikanChase instead turns StudentManager's officers toward
 * the target, and ClearPolice and RepairPatoCar tidy up officers and wrecked cars.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PoliceManager : MonoBehaviour {
    public static PoliceManager Instance;
    /// <summary>
    /// PoliceDie decrements PoliceCnt before checking it, so with 4 only three calls after a reset
    /// do anything. The counts 3, 2 and 1 pass; the fourth call reaches 0 and returns.
    /// </summary>
    private int PoliceCntMax = 4;
    private int PoliceCnt = 4;
    [SerializeField]
    private GameObject[] PatoCars;
    [SerializeField]
    private GameObject PoliceMan;
    [SerializeField]
    private GameObject PoliceWoman;
    public GameObject PoliceManLive;
    public GameObject PoliceWomanLive;
    [SerializeField]
    private GameObject PoliceParent;
    [SerializeField]
    private GameObject PatoCarParent;
    [SerializeField]
    private Transform[] SpawnPoint;
    [SerializeField]
    private Transform[] SpawnPointSchool;
    [SerializeField]
    private Transform[] SpawnPointKoban;
    /// <summary>
    /// Counts PoliceDie calls that found no officer to revive. Nothing in this class lowers it, so
    /// with PoolMax 3 only the first two such calls instantiate a pair (1 and 2 pass, 3 fails).
    /// </summary>
    int PolicePoolCnt;
    int PoolMax = 3;
    List<int> DeleteCarID = new List<int>();
    List<float> DeleteCarTime = new List<float>();
    /// <summary>
    /// Last target given to PoliceDie. The spawn coroutine reads it when it creates each officer,
    /// so a second call within 1.5 seconds changes whom the policewoman chases.
    /// </summary>
    GameObject Attacker;
    int PatoCnt;
    List<GameObject> PoliceObjs = new List<GameObject>();

    void Awake () {
        Instance = this;
    }

    public void ResetPoliceMaxCnt () {
        PoliceCnt = PoliceCntMax;
    }

    /// <summary>
    /// Spawn points are chosen before the countdown check, so calls made after the cap keep pushing
    /// PoliceCnt below zero but do nothing else.
    /// </summary>
    public void PoliceDie (GameObject attacker) {
        Transform SpawnParent, SpawnParent2, SpawnParent3, SpawnParent4;
        // In any of the three school places, all four points come from SpawnPointSchool: entries 0
        // and 1 for cars, 2 and 3 for officers.
        if (SystemManager.Instance.m_CharaPlace == SystemManager.PlaceID.SchoolIn ||
            SystemManager.Instance.m_CharaPlace == SystemManager.PlaceID.SchoolGym ||
            SystemManager.Instance.m_CharaPlace == SystemManager.PlaceID.SchoolGround
        ) {
            SpawnParent = SpawnPointSchool[0];
            SpawnParent2 = SpawnPointSchool[1];
            SpawnParent3 = SpawnPointSchool[2];
            SpawnParent4 = SpawnPointSchool[3];
        } else if (
            SystemManager.Instance.Mx > 59.3 &&
            SystemManager.Instance.Mz > -191f &&
            SystemManager.Instance.Mx < 115f &&
            SystemManager.Instance.Mz < -117f
        ) {
            // A rectangle in world X/Z (X between 59.3 and 115, Z between -191 and -117) uses
            // SpawnPointKoban instead. The school check wins if both hold.
            SpawnParent = SpawnPointKoban[0];
            SpawnParent2 = SpawnPointKoban[1];
            SpawnParent3 = SpawnPointKoban[2];
            SpawnParent4 = SpawnPointKoban[3];
        } else {
            // Elsewhere the cars use SpawnPoint entries 0 and 1, while officers still appear at
            // SpawnPointSchool entries 2 and 3.
            SpawnParent = SpawnPoint[0];
            SpawnParent2 = SpawnPoint[1];
            SpawnParent3 = SpawnPointSchool[2];
            SpawnParent4 = SpawnPointSchool[3];
        }
        PoliceCnt--;

        if (PoliceCnt <= 0) {
            return;
        }

        Attacker = attacker;

        PatoCarMake(attacker, SpawnParent, SpawnParent2);

        bool anyMake = false;
        int cnt = 0;
        // Officers with RagdollCount of at least 5 are revived instead of spawning new ones. The
        // first goes to SpawnParent3 and the second to SpawnParent4, and the loop stops after two.
        for (int i=0; i<PoliceObjs.Count; i++) {
            if (PoliceObjs [i].GetComponent<RagdollGenerater>().RagdollCount >= 5f) {
                if (cnt == 0) {
                    PoliceObjs [i].GetComponent<Opsive.ThirdPersonController.CharacterRespawner>().SpawnLocal (SpawnParent3.position, SpawnParent3.rotation);
                }

                if (cnt == 1) {
                    PoliceObjs [i].GetComponent<Opsive.ThirdPersonController.CharacterRespawner>().SpawnLocal (SpawnParent4.position, SpawnParent4.rotation);
                }

                CharacterAI cAI = PoliceObjs [i].GetComponent <CharacterAI>();

                cAI.enabled = true;
                cAI.ChangeMoveMode (CharacterAI.MoveMode.Attack);
                cAI.AttackerAdd (Attacker);
                cAI.ShootableWeaponFlag = true;
                ChatSet (PoliceObjs [i]);
                anyMake = true;
                ++cnt;
                if (cnt>=2) {
                    break;
                }
            }
        }
        // A new pair is only considered when nobody was revived, and PolicePoolCnt rises even when
        // the cap then blocks the spawn.
        if (cnt == 0) {
            PolicePoolCnt++;
            if (PolicePoolCnt < PoolMax) {
                StartCoroutine (StartPoliceMake (SpawnParent3, SpawnParent4));
                anyMake = true;
            }
        }

        if (anyMake == true) {
            SystemManager.Instance.MessageAdd (Localize.Instance.FindKey ("警察の増援が来た！注意！"));
        }
    }

    /// <summary>
    /// Spawns the man at once and the woman 1.5 seconds later. Each one reads Attacker at its own
    /// spawn time.
    /// </summary>
    IEnumerator StartPoliceMake (Transform PoliceManTrm, Transform PoliceWomanTrm) {
        PoliceManMake (PoliceManTrm);
        yield return new WaitForSeconds (1.5f);
        PoliceWomanMake (PoliceWomanTrm);
    }

    /// <summary>
    /// Activates every inactive patrol car, aims it at the target and registers it with
    /// BattleCntAdd. Only the first two are moved to trm1 and trm2; others start where they were
    /// left. Cars with CarHealth at or below 0 are repaired. Returns true if any car was activated.
    /// </summary>
    bool PatoCarMake (GameObject attacker,Transform trm1, Transform trm2) {
        bool ret = false;
        int cnt = 0;
        for (int i=0; i<PatoCars.GetLength(0); i++) {
            if (PatoCars[i].activeSelf == false) {
                if (cnt == 0) {
                    PatoCars [i].transform.SetPositionAndRotation (trm1.position, trm1.rotation);
                }
                if (cnt == 1) {
                    PatoCars [i].transform.SetPositionAndRotation (trm2.position, trm2.rotation);
                }

                PatoCars [i].GetComponent<AgentController>().SetNewTarget (attacker.transform);
                PatoCars [i].SetActive (true);
                ++cnt;
                ret = true;

                SystemManager.Instance.BattleCntAdd (PatoCars [i], true);
                if (PatoCars[i].GetComponent<CarHealth>().CurrentHealth <= 0f) {
                    RepairPatoCar (PatoCars [i]);
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// The template is switched on only for Instantiate so the clone starts active, then switched
    /// off again so the scene keeps an inactive template.
    /// </summary>
    void PoliceManMake (Transform trm) {
        PoliceMan.SetActive (true);
        GameObject gObj = Instantiate (PoliceMan, trm.position, Quaternion.identity);
        CharacterAI cAI = gObj.GetComponent <CharacterAI>();
        cAI.ChangeMoveMode (CharacterAI.MoveMode.Attack);
        cAI.AttackerAdd (Attacker);
        cAI.ShootableWeaponFlag = true;
        cAI.WakeupON = false;
        gObj.transform.SetParent (PoliceParent.transform);
        ChatSet (gObj);
        PoliceMan.SetActive (false);
        PoliceObjs.Add (gObj);
    }
    
    void PoliceWomanMake (Transform trm) {
        PoliceWoman.SetActive (true);
        GameObject gObj = Instantiate (PoliceWoman, trm.position, Quaternion.identity);
        CharacterAI cAI = gObj.GetComponent <CharacterAI>();
        cAI.ChangeMoveMode (CharacterAI.MoveMode.Attack);
        cAI.AttackerAdd (Attacker);
        cAI.ShootableWeaponFlag = true;
        gObj.transform.SetParent (PoliceParent.transform);
        ChatSet (gObj);
        PoliceWoman.SetActive (false);
        PoliceObjs.Add (gObj);
    }

    void ChatSet (GameObject obj) {
        ChatEvent chatEvent = obj.GetComponent <ChatEvent>();
        chatEvent.str_Aisatu = "平和を乱すやつは許さないよ！";
    }

    /// <summary>
    /// Sends every living officer in StudentManager.Polices after the target. With Near true, only
    /// officers within 200 units of the player are sent. Returns true if any qualified, which the
    /// Koban trigger uses to decide whether to spawn reinforcements.
    /// </summary>
    public bool KeikanChase (bool Near, GameObject attacker) {
        bool ret = false;
        for (int i=0; i<StudentManager.Instance.Polices.GetLength(0); i++) {
            if (StudentManager.Instance.Polices[i].GetComponent<Opsive.ThirdPersonController.Health>().CurrentHealth > 0f) {
                if (Near == false || SystemManager.Instance.GetDistancePlayer (StudentManager.Instance.Polices [i].transform.position) <= 200f) {
                    ChangeChaseMode (StudentManager.Instance.Polices [i],attacker);
                    ret = true;
                }
            }
        }
        return ret;
    }

    void ChangeChaseMode (GameObject obj, GameObject attacker) {
        CharacterAI cAI = obj.gameObject.GetComponent <CharacterAI>();
        if (cAI != null) {
            if (cAI.GetComponent<Opsive.ThirdPersonController.Health>().CurrentHealth <= 0f) {
                return;
            }

            cAI.AttackerAdd (attacker);
            cAI.ChangeMoveMode (CharacterAI.MoveMode.Attack);
            ChatEvent chatEvent = cAI.gameObject.GetComponent <ChatEvent>();
            chatEvent.str_Aisatu = Localize.Instance.FindChat ("平和を乱すやつは許さないよ！");
            chatEvent.Chat (chatEvent.str_Aisatu, 20f);
        }
    }

    /// <summary>
    /// Only dead officers farther than 800 units from the player are destroyed. The i-- after
    /// RemoveAt makes sure the element shifted into index i is also checked.
    /// </summary>
    public void ClearPolice () { //プレイヤーからの距離が遠い死んだ警察を削除
        for (int i=0; i<PoliceObjs.Count; i++) {
            if (SystemManager.Instance.GetDistancePlayer (PoliceObjs [i].transform.position) > 800f && PoliceObjs [i].GetComponent <Opsive.ThirdPersonController.Health>().CurrentHealth <= 0f) {
                Destroy (PoliceObjs [i]);
                PoliceObjs.RemoveAt (i);
                i--;
            }
        }
    }

    /// <summary>
    /// Restores a wrecked car: it repairs damage, heals to MaxHealth, clears velocities, makes the
    /// body non-kinematic, re-enables the driving and AI scripts and restarts the siren. Rigidbody
    /// and AgentController are used without null checks, so both must be present.
    /// </summary>
    public void RepairPatoCar (GameObject cobj) {
        if (cobj.GetComponent <EVP.VehicleDamage>() != null) {
            cobj.GetComponent<EVP.VehicleDamage>().Repair();
        }
        CarHealth cHealth = cobj.GetComponent <CarHealth>();
        if (cHealth != null) {
            cHealth.Heal (cHealth.MaxHealth);
        }

        Rigidbody rb = cobj.GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.ResetInertiaTensor();
        rb.isKinematic = false;

        EVP.VehicleController evc = cobj.GetComponent <EVP.VehicleController>();
        if (evc != null) {
            evc.enabled = true;
        }
        CarAttack ca = cobj.GetComponent <CarAttack>();
        if (ca != null) {
            ca.enabled = true;
        }

        cobj.GetComponent <AgentController>().enabled = true;
        AICarDriver aic = cobj.GetComponent <AICarDriver>();
        if (aic != null) {
            aic.enabled = true;
        }
        AgentPolice ap = cobj.GetComponent <AgentPolice>();
        if (ap != null) {
            ap.PlaySiren ();
            ap.enabled = true;
        }
    }
}
