/*
 * Starts the named generic animation on this object's RigidbodyCharacterController once at Start,
 * and again each time ReplayON is switched on.
 */
using Opsive.ThirdPersonController;
using UnityEngine;


//=====================================
//Genericアニメテストクラス
//=====================================
public class AnimeGenericPlayTest : MonoBehaviour
{
    //-------------------------
    //変数
    //-------------------------
    // Genericアニメーション再生キューブ
    [SerializeField] private string GenericName = string.Empty;
    /// <summary>
    /// Works as a one-shot trigger, for example ticked in the Inspector. Update plays the animation
    /// and clears the flag, so it fires once per set.
    /// </summary>
    [SerializeField] private bool ReplayON;
    private RigidbodyCharacterController m_RigidbodyCC;

    //-------------------------
    //スタートイベント
    //-------------------------
    private void Start()
    {
        // キャラアニメの再生 RigidbodyCharacterController
        m_RigidbodyCC = gameObject.GetComponent<RigidbodyCharacterController>();
        m_RigidbodyCC.TryStartGeneric(GenericName);
    }

    //-------------------------
    //アップデートイベント
    //-------------------------
    private void Update()
    {
        // フラグが立ったらジェネリックアニメを再生する
        if (ReplayON)
        {
            m_RigidbodyCC.TryStartGeneric(GenericName);
            ReplayON = false;
        }
    }
}
