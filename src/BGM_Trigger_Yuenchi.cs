/*
 * Switches the background music through the SystemManager singleton. A collider tagged Player
 * entering this trigger starts the dedicated track, and leaving it restores the main track.
 */
using UnityEngine;
using Opsive.ThirdPersonController;

public class BGM_Trigger_Yuenchi : MonoBehaviour
{
    private void OnTriggerEnter(Collider col)
    {
        //プレイヤーが通過したら専用BGMに変更
        if (col.tag == "Player")
        {
            SystemManager.Instance.Play_BGM_Yuenchi();
        }
    }

    private void OnTriggerExit(Collider col)
    {
        //プレイヤーが通過したらMainBGMに変更
        if (col.tag == "Player")
        {
            SystemManager.Instance.Play_BGM_Main();
        }
    }
}
