/*
 * Spins the object about one axis, starting from its initial rotation, by stepping an angle
 * counter in FixedUpdate. Depending on the flags, it either wraps around or swings back and forth
 * between -RotateV and RotateV.
 */
using Opsive.ThirdPersonController;
using UnityEngine;

public class AnimeRotate : MonoBehaviour
{
    public bool reverse;	               //反転

    public bool Local = true;               //ローカルかワールドか

    public bool plus = true;              //回転方向

    /// <summary>
    /// Values other than 0, 1 and 2 update no offset, so the object keeps its starting rotation.
    /// </summary>
    public int KaitenJiku = 1;              //回転軸 0:X 1:Y 2:Z

    public float RotateV = 359.9f;       //完了角度

    public bool loop = true;              //ループ

    public float speed = 0.7f;            //速度

    private float Kaiten = 0f;            //回転カウント

    private float rtx;
    private float rty;
    private float rtz;

    private float rotatex = 0f;
    private float rotatey = 0f;
    private float rotatez = 0f;

    void Start()
    {
        rtx = transform.localRotation.eulerAngles.x;
        rty = transform.localRotation.eulerAngles.y;
        rtz = transform.localRotation.eulerAngles.z;

        if (!plus)
        {
            speed = -speed;
        }
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime is the fixed step. With speed 0.7 and a 0.02 s step, the
    /// counter moves 0.7 × 0.02 × 130 = 1.82 degrees per step.
    /// </summary>
    void FixedUpdate()
    {
        //回転値
        Kaiten += speed * Time.deltaTime * 130;

        //反転
        if (reverse)
        {
            // The reverse clamp runs before the loop check. When both flags are on, the counter
            // never exceeds RotateV, so the wrap never triggers and the object swings.
            if (Kaiten > RotateV)
            {
                Kaiten = RotateV;
                speed = -speed;
            }

            if (Kaiten < -RotateV)
            {
                Kaiten = -RotateV;
                speed = -speed;
            }
        }

        //ループ
        if (loop)
        {
            if (Kaiten > RotateV)
            {
                Kaiten -= RotateV;
            }

            if (Kaiten < -RotateV)
            {
                Kaiten += RotateV;
            }
        }

        //回転方向
        if (KaitenJiku == 0)
        {
            rotatex = Kaiten;

        }
        if (KaitenJiku == 1)
        {
            rotatey = Kaiten;

        }
        if (KaitenJiku == 2)
        {
            rotatez = Kaiten;
        }

        if (Local)
        {
            transform.localRotation = Quaternion.Euler(rtx + rotatex, rty + rotatey, rtz + rotatez);
        }
        else
        {
            // World mode applies only the X offset, with Y fixed at 0 and Z at -90.
            transform.rotation= Quaternion.Euler(rtx + rotatex, 0, -90);
        }
    }
}
