/*
 * Costume-change trigger for player characters 0 and 1, matching the two Folder entries. On entry,
 * a local player that is not ragdolled and has not changed here gets a body built from
 * ObjFileName: through Photon when online, from Resources otherwise. The body is applied by
 * CharaMakeDummy.ChangeStart, and then defenders, the defended character and battle objects are
 * pointed at SystemManager's current character. Leaving deactivates the trigger, clears the
 * changed flag and toggles the next and hidden triggers. Changed, ObjFileName, ChangedName and
 * ClothObj are all indexed by the character number.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeClothTrigger : MonoBehaviour
{
    static string[] Folder = { "CharaPlayerBoy/", "CharaPlayerGirl/" };
    [SerializeField]
    private bool[] Changed = new bool[9];
    [SerializeField]
    private bool Restore;
    [SerializeField]
    private string[] ObjFileName;
    [SerializeField]
    private GameObject[] NextTrigger;
    [SerializeField]
    private GameObject[] HideTrigger;
    /// <summary>
    /// Built in Awake from the text after the first slash of each ObjFileName, so "Folder/Body"
    /// becomes "Body". A name with no slash is kept whole because IndexOf gives -1 and the +1 makes
    /// it 0.
    /// </summary>
    private List<string> ChangedName = new List<string>();
    /// <summary>
    /// Caches the created body per character number, so later entries reuse it instead of loading
    /// again.
    /// </summary>
    private GameObject[] ClothObj = new GameObject[6];

    void Awake()
    {
        for (int i = 0; i < ObjFileName.GetLength(0); i++)
        {
            int SlashNum = ObjFileName[i].IndexOf("/") + 1;
            ChangedName.Add(ObjFileName[i].Substring(SlashNum));
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (!other.isTrigger && other.CompareTag("Player"))
        {
            // Assumes every Player collider carries RagdollGenerater; a ragdolled player is not
            // changed.
            if (other.GetComponent<RagdollGenerater>().isRagDoll)
            {
                return;
            }

            int num = SystemManager.Instance.m_CharaNum;


            // A player that already changed here, or any character number above 1, is rejected
            // before Folder or ClothObj could be indexed out of range.
            if (Changed[num] || num > 1)
            {
                return;
            }
            // A player whose name already contains the target body name is treated as already
            // wearing it.
            if (other.name.IndexOf(ChangedName[SystemManager.Instance.m_CharaNum]) >= 0)
            {
                return;
            }

            if (other.GetComponent<Photon.Pun.PhotonView>() && DestroyManager.Instance.isOnLine && (!other.GetComponent<Photon.Pun.PhotonView>().IsMine))
            {
                return;
            }

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySe("se_shield2");


            if (ClothObj[SystemManager.Instance.m_CharaNum] == null)
            {

                // With Restore set, the saved character file name under Folder replaces
                // ObjFileName. Online, the saved value is "|"-separated and its second field is
                // used.
                if (Restore && (SystemManager.Instance.m_CharacterFileName[num].Length > 0))
                {
                    if (DestroyManager.Instance.isOnLine)
                    {
                        ObjFileName[num] =  Folder[num] + SystemManager.Instance.m_CharacterFileName[num].Split('|')[1];
                    }
                    else
                    {
                        ObjFileName[num] =  Folder[num] + SystemManager.Instance.m_CharacterFileName[num];
                    }
                }
                Debug.LogError("碰到了人物为：：" + other.name);
                if (DestroyManager.Instance.isOnLine)
                {
                    if (other.GetComponent<Photon.Pun.PhotonView>().IsMine)
                    {
                        // The instantiation data carries the character number and player index
                        // along with the networked object.
                        object[] Data = new object[2] { num, DestroyManager.Instance.PlayerIndex };
                        Debug.LogError(ObjFileName[num] + ":::要实例化的身体");
                        ClothObj[num] = Photon.Pun.PhotonNetwork.Instantiate(ObjFileName[num], Vector3.zero, Quaternion.identity, 0,Data);
                    }
                }
                else
                {
                    ClothObj[num] = Instantiate(Resources.Load(ObjFileName[num])) as GameObject;
                }
            }

            // Saved so the defended character's list can find the entry that still names the
            // pre-change object.
            string pastname = other.name;
            var dummy = other.gameObject.GetComponent<CharaMakeDummy>();
            if (dummy == null)
            {
                // Added on first use; it is kept disabled and only its ChangeStart is called.
                other.gameObject.AddComponent<CharaMakeDummy>();
                dummy = other.gameObject.GetComponent<CharaMakeDummy>();
            }
            dummy.enabled = false;
            dummy.ChangeStart(ClothObj[num]);

            // Read after ChangeStart, and everything below is pointed at this object.
            GameObject player = SystemManager.Instance.m_Character;
            CharacterStatus status = player.GetComponent<CharacterStatus>();

            // Every defender now defends this player, and those defending or chasing also get it
            // as their navigation target.
            for (int i = 0; i < status.DefenderChara.Count; i++)
            {
                CharacterAI CAI = status.DefenderChara[i].GetComponent<CharacterAI>();

                CAI.DefendCharacter = player;
                if (CAI.isMoveMode == CharacterAI.MoveMode.Defend || CAI.isMoveMode == CharacterAI.MoveMode.Chase)
                {
                    CAI.Agent_Target = player.transform;
                }
            }

            CharacterAI PlayerCAI = player.GetComponent<CharacterAI>();
            if (PlayerCAI.DefendHuman && PlayerCAI.DefendCharacter != null)
            {
                CharacterStatus cs = PlayerCAI.DefendCharacter.GetComponent<CharacterStatus>();
                for (int i = 0; i < cs.DefenderChara.Count; i++)
                {
                    // Only the first entry that is null or carries the old name is replaced.
                    if (cs.DefenderChara[i] == null || cs.DefenderChara[i].name == pastname)
                    {
                        cs.DefenderChara[i] = player;
                        break;
                    }
                }
            }
            // Each CharacterAI in this character's battle list has its attackers cleared and the
            // player set as attacker 0.
            for (int i = 0; i < SystemManager.Instance.BattleObj[num].List.Count; i++)
            {
                CharacterAI Click02_CAI = SystemManager.Instance.BattleObj[num].List[i].GetComponent<CharacterAI>();
                if (Click02_CAI != null)
                {
                    Click02_CAI.AttackerReset();
                    Click02_CAI.SetAttacker0(player);
                }
            }

            //位置の修正
            if (Restore)
            {
                // Offline, the face is looked up as "face(Clone)". Online, the name is built from
                // the owner's nickname, type or prefix and player index, depending on whether the
                // face object can be found by name.
                string fpath = "face(Clone)";

                if (DestroyManager.Instance.isOnLine)
                {
                    GameObject MainObj = GameObject.Find(DestroyManager.Instance.CurrentPlayerName);
                    GameObject faceObj = GameObject.Find(MainObj.GetComponent<Photon.Pun.PhotonView>().Owner.NickName + "_" + DestroyManager.Instance.CurrentPlayerSix + "_face_" + DestroyManager.Instance.PlayerIndex);
                    if (faceObj == null)
                    {
                        fpath = MainObj.GetComponent<Photon.Pun.PhotonView>().Owner.NickName + "_" + MainObj.GetComponent<PlayerPositionController>().m_Type.ToString() + "_face_No_" + DestroyManager.Instance.PlayerIndex;
                    }
                    else
                    {
                        fpath = (faceObj).name;
                    }
                }

                Transform tf = (status.Headtrm.Find(fpath)).transform;
                // Puts the face back at the stored offset for this character number.
                tf.localPosition = SystemManager.Instance.m_CharacterFacePos[num];
            }

            // Set only after every step, which blocks re-entry until OnTriggerExit clears it.
            Changed[num] = true;
        }
    }

    //顔、体をTriggerの外に出たら
    private void OnTriggerExit(Collider other)
    {
        // Any exit by a local non-trigger Player collider with character number 0 or 1 retires
        // this trigger, even if no change happened on entry.
        if (!other.isTrigger && other.CompareTag("Player"))
        {
            if (SystemManager.Instance.m_CharaNum > 1)
            {
                return;
            }

            if (other.GetComponent<Photon.Pun.PhotonView>() && DestroyManager.Instance.isOnLine && (!other.GetComponent<Photon.Pun.PhotonView>().IsMine))
            {
                return;
            }

            // Deactivating does not stop this method, so the flag reset and trigger toggles below
            // still run.
            gameObject.SetActive(false);
            Changed[SystemManager.Instance.m_CharaNum] = false;


            for (int i = 0; i < NextTrigger.GetLength(0); i++)
            {
                NextTrigger[i].SetActive(true);
            }
            for (int i = 0; i < HideTrigger.GetLength(0); i++)
            {
                HideTrigger[i].SetActive(false);
            }
        }
    }
}
