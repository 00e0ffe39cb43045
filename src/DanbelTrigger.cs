/*
 * Lets the player use the rope climbing action: while one of the player's non-trigger colliders is
 * inside this trigger, its GenericAction type is Danberu, and leaving sets it back to None.
 */
using UnityEngine;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
/// <summary>
/// だんべーるのトリガー
/// ※ロープにアタッチされたトリガー
/// 登りするアビリティへのセット
/// </summary>
public class DanbelTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        //プレイヤー判定
        if (!other.isTrigger && other.CompareTag("Player")) {
            other.GetComponent<GenericAction>().type = GenericAction.Type.Danberu;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        //プレイヤー判定
        if (!other.isTrigger && other.CompareTag("Player")) {
            other.GetComponent<GenericAction>().type = GenericAction.Type.None;
        }
    }
}
