/*
 * When a non-trigger collider tagged Player enters this trigger, asks ScrubManager to set its
 * fourth spawned copy walking.
 */
using UnityEngine;
using ControlFreak2;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;


/// <summary>
/// スクラブの自動歩行開始
/// </summary>
public class ScrubWalkON : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger) { return; }

        //プレイヤーに触れたらスクラブちゃん冷蔵庫に歩かす
        if (other.CompareTag("Player"))
        {
            ScrubManager.Instance.ScrubFridgeWalk();
        }
    }
}
