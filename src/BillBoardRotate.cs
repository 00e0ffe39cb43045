/*
 * Combines a running spin with camera facing. Each physics step advances an angle, builds a
 * rotation from it, turns toward the main camera, then multiplies the spin back on. Like
 * BillBoard, it runs only while visible.
 */
using UnityEngine;

public class BillBoardRotate : MonoBehaviour
{
    [SerializeField]
    private bool XFixed;
    [SerializeField]
    private bool YFixed = true;
    [SerializeField]
    private bool ZFixed;

    public float speed = 0.7f;
    public bool loop = true;
    private float RotateV = 359.9f;
    private float Kaiten;
    public bool reverse=false;

    public bool Local=true;
    public  float rtx;
    private  float rty;
    private  float rtz;

    private float rotatex;
    private float rotatey;
    private float rotatez;
    private void Start()
    {
        // The starting local Euler angles act as the base that the spin is added to.
        rtx=transform.localRotation.eulerAngles.x;
        rty=transform.localRotation.eulerAngles.y;
        rtz=transform.localRotation.eulerAngles.z;
    }

    void FixedUpdate()
    {
            // At speed 1 the angle advances 130 degrees per second, so the default 0.7 gives 91.
            Kaiten += speed * Time.deltaTime * 130;
            // In reverse mode the angle is clamped at plus or minus 359.9 and speed flips sign,
            // producing a back-and-forth swing. Because the clamp lands exactly on RotateV, the
            // loop's strict comparison below does not also fire.
            if(reverse)
            {
                if(Kaiten>RotateV)
                {
                    Kaiten=RotateV;
                    speed=-speed;
                }
                if(Kaiten<-RotateV)
                {
                    Kaiten=-RotateV;
                    speed=-speed;
                }
            }
            if(loop)
            {
                // Wrapping subtracts 359.9, not 360, so 360.5 becomes 0.6. With neither loop nor
                // reverse set, Kaiten grows without limit.
                if (Kaiten > RotateV)//リセット
                {//回し過ぎたら戻して回す
                    Kaiten -= RotateV;
                }
                if (Kaiten < -RotateV)//リセット
                {//回し過ぎたら戻して回す
                    Kaiten += RotateV;
                }
            }
            rotatey = Kaiten;
            if(Local)
            {
                transform.localRotation = Quaternion.Euler(rtx+rotatex, rty+rotatey, rtz+rotatez);
            }
            else
            {
                // World mode uses only rtx+rotatex with y fixed at 0 and z at -90, so Kaiten has
                // no effect here.
                transform.rotation=Quaternion.Euler(rtx+rotatex, 0 , -90);
            }
            Vector3 pos = Camera.main.transform.position;
            if (XFixed)
            {
                pos.x = transform.position.x;
            }
            if (YFixed)
            {
                pos.y = transform.position.y;
            }
            if (ZFixed)
            {
                pos.z = transform.position.z;
            }
            // The spin is read before LookAt overwrites the rotation. It is then composed onto the
            // facing rotation, so it turns relative to the camera-facing pose.
            Quaternion spin = Local ? transform.localRotation : transform.rotation;
            transform.LookAt(pos);
            transform.rotation *= spin;
    }

    private void OnBecameVisible()
    {
        enabled = true;
    }

    private void OnBecameInvisible()
    {
        enabled = false;
    }
}
