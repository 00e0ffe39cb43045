/*
 * Starts the game via SyogaibutuManager whenever any collider enters, trigger colliders included.
 */
using UnityEngine;
using ControlFreak2;

/// <summary>
/// セグウェイゲーム開始トリガー
/// </summary>
public class SegwayStartTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        SyogaibutuManager.Instance.GameStart();
    }
}
