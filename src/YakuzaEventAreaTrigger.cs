/*
 * Area trigger for the yakuza event: each component acts on either entry or exit of colliders
 * tagged Player or Car, and calls YakuzaEventManager according to its Area. Online, objects with a
 * PhotonView that is not owned locally are ignored, so only the local player drives the event.
 */
using UnityEngine;

// やくざイベント用のエリア進入したかのスクリプト

public class YakuzaEventAreaTrigger : MonoBehaviour
{
    public enum TriggerType
    {
        Enter,
        Exit
    }

    /// <summary>
    /// Entry components ignore exits and exit components ignore entries.
    /// </summary>
    public TriggerType triggerType;

    public YakuzaEventManager.Place Area;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("Car"))
        {
            if (triggerType == TriggerType.Enter)
            {
                // トリガーに接触したオブジェクトが自分(自分が主人公)だったら
                if (other.GetComponent<Photon.Pun.PhotonView>() && DestroyManager.Instance.isOnLine && !other.GetComponent<Photon.Pun.PhotonView>().IsMine)
                {                
                    return;
                }

                // Area holds one value, so at most one of these independent ifs runs.
                if (Area == YakuzaEventManager.Place.Hiroma)
                {
                    YakuzaEventManager.Instance.YakuzaAIChangeToAttackerStart();
                }
                if (Area == YakuzaEventManager.Place.Jimusyo)
                {
                    Debug.Log("入った！" + Area);
                    YakuzaEventManager.Instance.Yakuza_SetActive(Area);
                }
                if (Area == YakuzaEventManager.Place.Rouya)
                {
                    Debug.Log("入った！" + Area);
                    YakuzaEventManager.Instance.YakuzaRouya_SetActive(true);
                }
                if (Area == YakuzaEventManager.Place.Kumityo)
                {
                    Debug.Log("入った！" + Area);
                    YakuzaEventManager.Instance.Yakuza_SetActive(Area);
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("Car"))
        {
            if (triggerType == TriggerType.Exit)
            {
                // トリガーに退出したオブジェクトが自分(自分が主人公)だったら
                if (other.GetComponent<Photon.Pun.PhotonView>() && DestroyManager.Instance.isOnLine && !other.GetComponent<Photon.Pun.PhotonView>().IsMine)
                {
                    return;
                }

                // Distance is measured from the player via SystemManager, not from the exiting
                // collider; KumityouObj is hidden only beyond 50 units and while
                // EnterKumityoShitsu is false.
                if (Area == YakuzaEventManager.Place.Kumityo)
                {
                    // 警察のほうに戻ったら非表示にする
                    if (SystemManager.Instance.GetDistancePlayer(YakuzaEventManager.Instance.KumityouObj.transform.position) > 50)
                    {
                        // 組長室に入っていたら非表示にしない
                        if (!YakuzaEventManager.Instance.EnterKumityoShitsu)
                        {
                            YakuzaEventManager.Instance.KumityouObj.SetActive(false);
                        }                       
                    }
                }
                if (Area == YakuzaEventManager.Place.Hiroma) 
                {
                    YakuzaEventManager.Instance.YakuzaRouya_SetActive(false);
                    // Clearing this lets a later Kumityo exit hide KumityouObj again.
                    YakuzaEventManager.Instance.EnterKumityoShitsu = false;
                }
            }
        }
    }
}
