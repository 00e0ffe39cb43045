/*
 * Free-flying mouse-look mover. Mouse deltas accumulate into yaw and clamped pitch, and the
 * rotation is rebuilt from those totals each frame. Vertical and Horizontal input push the
 * Rigidbody along the current facing.
 */
using UnityEngine;

public class FlyDeko : MonoBehaviour {

    public float rotationX = 0.0f;//X軸の回転値
    public float rotationY = 0.0f;//Y軸の回転値

    public float lookSpeed = 15;//マウスの感度
    public float moveSpeed = 10;
    

    void Update()
    {
        // 移動方向の初期化
        var move = Vector3.zero;

        //マウス移動量の取得
        rotationX += Input.GetAxis("Mouse X") * lookSpeed;
        rotationY += Input.GetAxis("Mouse Y") * lookSpeed;

        //角度補正
        rotationY = Mathf.Clamp(rotationY, -90, 90);

        //回転移動
        transform.localRotation = Quaternion.AngleAxis(rotationX, Vector3.up);
        // Pitch applied after yaw acts about the turned local axis, so the view never rolls.
        transform.localRotation *= Quaternion.AngleAxis(rotationY, Vector3.left);


        // WSキーで前後に移動
        move += transform.forward * Input.GetAxis("Vertical");
        // ADキーで左右に平行移動(左右にストレイフ)
        move += transform.right * Input.GetAxis("Horizontal");

        //移動量を渡す
        GetComponent<Rigidbody>().AddForce(move * moveSpeed);

    }
}
