/*
 * Runs the Ankou event and the visibility of the cutlery sets. Awake sizes the arrays to match
 * Ankous, and Start records each fish's Health, local position, parent and Rigidbody under the
 * same index. AnkouCookSet puts started fish back in place dead and marks an instant death, which
 * blocks CheckClear. AnkouLifeReset clears that mark and restores them. CheckClear awards the
 * Ankou trophy once every fish is dead. A seated character touching this trigger switches to an
 * eating action and hides the knife and fork.
 */
using System.Collections.Generic;
using UnityEngine;

public class KateikaManager : MonoBehaviour
{
    public static KateikaManager Instance;

    public enum EventName
    {
        Ankou,
        Fugu,
    }

    //Ankou
    [SerializeField] GameObject[] Ankous = null;    //アンコウ
    /// <summary>
    /// Although serialized, Awake replaces this array and Start fills it, so inspector values are
    /// overwritten.
    /// </summary>
    [SerializeField] Vector3[] AnkouPos;    //アンコウ位置
    Transform[] AnkouParent;    //アンコウ親
    Rigidbody[] AnkouRB;    //アンコウrigidbody

    private List<Opsive.ThirdPersonController.Health> EnemyHealth = new List<Opsive.ThirdPersonController.Health>();
    [SerializeField] GameObject[] KnifeFork = null;
    [SerializeField] GameObject[] Hashi = null;
    [SerializeField] GameObject[] Spoon = null;
    bool AnkouInstantDeath = false;

    int clearMax;
    public bool AnkouClearFlag = false;

    private void Awake()
    {
        Instance = this;
        // Sizing happens in Awake so Start can fill every array by index.
        AnkouPos = new Vector3[Ankous.GetLength(0)];
        AnkouParent = new Transform[Ankous.GetLength(0)];
        AnkouRB = new Rigidbody[Ankous.GetLength(0)];
    }

    void Start()
    {
        for (int i = 0; i < Ankous.GetLength(0); i++)
        {
            EnemyHealth.Add(Ankous[i].GetComponent<Opsive.ThirdPersonController.Health>());
            AnkouPos[i] = Ankous[i].transform.localPosition;
            AnkouParent[i] = Ankous[i].transform.parent;
            AnkouRB[i] = Ankous[i].GetComponent<Rigidbody>();
        }
    }

    public void AnkouLifeReset()
    {
        // AnkouCookSet runs first because it can set AnkouInstantDeath; clearing the flag
        // afterwards leaves the event able to clear.
        AnkouCookSet();
        AnkouInstantDeath = false;

        for (int i = 0; i < Ankous.GetLength(0); i++)
        {
            EnemyHealth[i].SetCurrentHealth(EnemyHealth[i].MaxHealth);
            Ankous[i].GetComponent<AnkouAI>().ResetDeath();
        }
    }
    public void AnkouCookSet()
    {
        for (int i = 0; i < Ankous.GetLength(0); i++)
        {
            // Returns from the whole method at the first fish that has not started, so fish after
            // it are left untouched.
            if (!Ankous[i].GetComponent<AnkouAI>().Started) return;

            AnkouInstantDeath = true;
            EnemyHealth[i].InstantDeath();
            // Kinematic is on while the fish is reparented and moved, then turned off, so every
            // handled body ends non-kinematic.
            AnkouRB[i].isKinematic = true;
            Ankous[i].transform.SetParent(AnkouParent[i]);
            Ankous[i].transform.localPosition = AnkouPos[i];
            Ankous[i].transform.localRotation = Quaternion.Euler(0, 0, 0);
            AnkouRB[i].isKinematic = false;
            AnkouClearFlag = false;
        }
    }

    public void AnkouDelete()
    {
        for (int i = 0; i < Ankous.GetLength(0); i++)
        {
            if (Ankous[i].activeSelf == true) Ankous[i].SetActive(false);
        }
    }

    /// <summary>
    /// Walks the fish in order and stops at the first living one. Reaching the last index with a
    /// dead fish awards the trophy and returns true. For healths 0, 0, 5 it breaks at index 2 and
    /// returns false; for 0, 0, 0 it clears. An empty Ankous array returns false. A repeat call
    /// while all stay dead awards again.
    /// </summary>
    public bool CheckClear( EventName ename )
    {
        switch (ename)
        {
            case EventName.Ankou:

                //インスタント失敗中はクリアできない。
                if (AnkouInstantDeath == false)
                {
                    //アンコウが全部死んでいたらクリア！
                    for (int i = 0; i < Ankous.GetLength(0); i++)
                    {
                        if (EnemyHealth[i].CurrentHealth <= 0)
                        {
                            //最後まで生きている奴がいたら、クリアしない。
                            if( i == Ankous.GetLength(0) - 1)
                            {
                                TrophyManager.Instance.MissionClear(Trophy.ID.Event_Ankou);
                                AnkouClearFlag = true;
                                return true;
                            }
                        }
                        else
                            break;
                    }
                }
                break;

            default:
                break;
        }
        return false;
    }

    public void KnifeForkVisible(bool bl)
    {
        for (int i = 0; i < KnifeFork.GetLength(0); i++)
        {
            // SetActive is called only when the state differs.
            if (KnifeFork[i].activeSelf != bl) KnifeFork[i].SetActive(bl);
        }
    }
    public void HashiVisible(bool bl)
    {
        // Hashi and Spoon are set in the inspector, like KnifeFork.
        for (int i = 0; i < Hashi.GetLength(0); i++)
        {
            if (Hashi[i].activeSelf != bl) Hashi[i].SetActive(bl);
        }
    }
    public void SpoonVisible(bool bl)
    {
        for (int i = 0; i < Spoon.GetLength(0); i++)
        {
            if (Spoon[i].activeSelf != bl) Spoon[i].SetActive(bl);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Trigger colliders are ignored; only solid colliders count.
        if (other.isTrigger) return; //判定がトリガーだったら終了

            //キャラとぶつかったら
        if (other.CompareTag("Character 1"))
		{
            // Online, only the PhotonView owner handles the contact, so a touch is not processed
            // on other clients.
            if (other.GetComponent<Photon.Pun.PhotonView>())
            {
                if (DestroyManager.Instance.isOnLine)
                {
                    if (!other.GetComponent<Photon.Pun.PhotonView>().IsMine)
                    {
                        return;
                    }
                }
            }

            CharacterAI characterAI = other.GetComponent<CharacterAI>();
            if (characterAI == null)
            {
                return;     //一応実体確認
            }

            //座っているか？
            if( !characterAI.m_Sit.IsActive )
            {
                return;     //座っていない時は終了
            }


            //アクションして食べる
            characterAI.ChangeMoveMode(CharacterAI.MoveMode.Action);
            characterAI.isActionMode = CharacterAI.ActionMode.Eat02;


            //ナイフアンドフォークがある場合、スイッチOFF
            if (KnifeFork[0].activeSelf == true)
            {
                KnifeForkVisible(false);
            }
        }
    }
}
