/*
 * Acts as an anti-roll bar between two wheel colliders. Each physics step it compares how far each
 * suspension is extended and pushes the two wheel positions on the rigidbody in opposite
 * directions.
 */
using UnityEngine;
using Opsive.ThirdPersonController;

public class AntiRoll : MonoBehaviour
{
    //-------------------------
    // 変数
    //-------------------------
    public WheelCollider WheelL; // ホイールコライダー(左)
    public WheelCollider WheelR; // ホイールコライダー(右)
    public float antiRoll = 5000.0f;//アンチロール速度

    private Rigidbody myRigidbody; // 自分のリジッドボディ
    //-------------------------
    // スタートイベント
    //-------------------------
    void Start()
    {

        if (transform.GetComponent<Rigidbody>())
        {
            // 自分についているリジッドボディを取得する
            myRigidbody = transform.GetComponent<Rigidbody>();
        }
    }
    //-------------------------
    // FixedUpdateイベント
    //-------------------------
    public void FixedUpdate()
    {
        // リジッドボディが無い場合も、ホイールコライダーが無い場合も何もしない
        if (!myRigidbody || !WheelL || !WheelR) return;

        // 初期化
        float travelL = 1.0f;
        float travelR = 1.0f;

        // 左のレイヤーに当たり判定があるかどうか
        WheelHit hit;
        bool groundedL = WheelL.GetGroundHit(out hit);
        // Travel is the suspension extension as a fraction of suspensionDistance. With radius 0.4,
        // suspensionDistance 0.3 and the contact 0.55 below the wheel centre, travel is (0.55 −
        // 0.4) / 0.3 = 0.5; an airborne wheel keeps 1.
        if (groundedL)
            // トラベル更新
            travelL = (-WheelL.transform.InverseTransformPoint(hit.point).y - WheelL.radius) / WheelL.suspensionDistance;

        // 右のレイヤーに当たり判定があるかどうか
        bool groundedR = WheelR.GetGroundHit(out hit);
        // Travel of 0.5 on the left and 0.8 on the right gives a force of −0.3 × 5000 = −1500,
        // lifting the more compressed left side and pulling the right side down. An airborne wheel
        // gets no force, but its travel of 1 still counts.
        if (groundedR)
            // トラベル更新
            travelR = (-WheelR.transform.InverseTransformPoint(hit.point).y - WheelR.radius) / WheelR.suspensionDistance;

        // ロールのアクティブ値
        float antiRollForce = (travelL - travelR) * antiRoll;

        // 左に当たり判定があるなら
        if (groundedL)
            // お互いの間隔を保つように力を加える
            myRigidbody.AddForceAtPosition(WheelL.transform.up * -antiRollForce, WheelL.transform.position);

        // 当たり判定があるなら
        if (groundedR)
            // お互いの間隔を保つように力を加える
            myRigidbody.AddForceAtPosition(WheelR.transform.up * antiRollForce, WheelR.transform.position);
    }
}
