/*
 * Turns this object into a rotating platform that carries characters. When a non-trigger collider
 * tagged Character 1 or Enemy enters, it is parented to the platform, placed in one of nine slots
 * and switched to the RollingStage generic animation. On exit the character returns to its default
 * parent and the animation stops. The component keeps itself disabled while empty, so FixedUpdate,
 * which advances the angle, runs only while riders are counted in cnt.
 */
using Opsive.ThirdPersonController.Actions;
using Opsive.ThirdPersonController;
using System.Collections.Generic;
using UnityEngine;

public class RollingEnterTrigger : MonoBehaviour
{
    public bool Local = true;
    public bool plus = true; // 回転方向
    public int KaitenJiku = 1; // X=0軸、Y=1軸、Z=2軸
    public float RotateV = 359.9f; // 最大回転角
    public bool loop = true; // ループ
    public float speed = 0.7f; // 回転速度
    [SerializeField] private int cnt;
    /// <summary>
    /// Slot list indexed by position; an exit nulls its entry rather than removing it, so the other
    /// riders keep their slot indices.
    /// </summary>
    private List<RigidbodyCharacterController> rbccS = new List<RigidbodyCharacterController>();

    public bool reverse = false; // 往復
    /// <summary>
    /// Accumulated rotation offset in degrees, applied on top of the starting rotation.
    /// </summary>
    float Kaiten = 0.0f;
    /// <summary>
    /// Starting Euler angles captured in Start, so the spin is relative to the placed orientation.
    /// </summary>
    float rtx, rty, rtz;     // 回転の値
    float rotatex, rotatey, rotatez;     // 回転の値

    void Start()
    {
        // Disabled until the first rider enters, so the platform does not spin while empty.
        this.enabled = false;
        rtx = (transform.localRotation).eulerAngles.x;
        rty = (transform.localRotation).eulerAngles.y;
        rtz = (transform.localRotation).eulerAngles.z;
        if (!plus)
        {
            // Negating speed here makes plus=false spin the other way without touching
            // FixedUpdate.
            speed *= -1;
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Entries are refused once cnt exceeds 8, giving at most nine riders, which matches slots
        // 0 to 8.
        if (col.isTrigger || cnt > 8)
        {
            return;
        }
        if (col.CompareTag("Character 1") || col.CompareTag("Enemy"))
        {
            RigidbodyCharacterController rbcc = col.GetComponent<RigidbodyCharacterController>();
            if (rbcc != null)
            {
                // The first freed slot is reused before the list grows.
                int slot = rbccS.IndexOf(null);
                if (slot < 0)
                {
                    slot = rbccS.Count;
                    rbccS.Add(rbcc);
                }
                else
                {
                    rbccS[slot] = rbcc;
                }
                rbcc.transform.SetParent(this.gameObject.transform);
                // Slot 0 sits at the centre; slots 1 to 8 are offset 0.5 units around it on the
                // X/Z plane.
                rbcc.transform.localPosition = Vector3.zero;
                if (slot == 1)
                {
                    rbcc.transform.localPosition += new Vector3(0.5f, 0, 0);
                }
                if (slot == 2)
                {
                    rbcc.transform.localPosition += new Vector3(0.5f, 0, 0.5f);
                }
                if (slot == 3)
                {
                    rbcc.transform.localPosition += new Vector3(0, 0, 0.5f);
                }
                if (slot == 4)
                {
                    rbcc.transform.localPosition += new Vector3(-0.5f, 0, 0);
                }
                if (slot == 5)
                {
                    rbcc.transform.localPosition += new Vector3(-0.5f, 0, -0.5f);
                }
                if (slot == 6)
                {
                    rbcc.transform.localPosition += new Vector3(0, 0, -0.5f);
                }
                if (slot == 7)
                {
                    rbcc.transform.localPosition += new Vector3(-0.5f, 0, 0.5f);
                }
                if (slot == 8)
                {
                    rbcc.transform.localPosition += new Vector3(0.5f, 0, -0.5f);
                }
                rbcc.TryStartGenericAnime("RollingStage", "RollingStage", true, false, true);

                this.enabled = true;
                this.cnt++;
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.isTrigger)
        {
            return;
        }
        if (col.CompareTag("Player") || col.CompareTag("Character 1") || col.CompareTag("Enemy"))
        {
            for (int i = 0; i < rbccS.Count; i++)
            {
                // Matching by instance ID finds the slot that belongs to the leaving object.
                if (rbccS[i] != null && rbccS[i].gameObject.GetInstanceID() == col.gameObject.GetInstanceID())
                {
                    rbccS[i].transform.SetParent(rbccS[i].GetComponent<CharacterStatus>().DefaultParent);
                    rbccS[i].TryStopGenericAnime();
                    rbccS[i] = null;
                    cnt--;
                    break;
                }
            }
            if (this.cnt <= 0)
            {
                this.enabled = false;
            }
        }
    }

    /// <summary>
    /// Angle rate is speed*130 degrees per second; with speed 0.7 that is 91 degrees per second.
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step.
    /// </summary>
    void FixedUpdate()
    {
        // 往復
        Kaiten += speed * Time.deltaTime * 130;
        if (reverse)
        {
            // Reverse clamps the angle to ±RotateV and flips speed, so the platform swings back
            // and forth.
            if (Kaiten > RotateV)
            {
                Kaiten = RotateV;
                speed *= -1;
            }
            if (Kaiten < -RotateV)
            {
                Kaiten = -RotateV;
                speed *= -1;
            }
        }
        // ループ
        if (loop)
        {
            // Loop wraps the angle by RotateV. When reverse is also set, the clamp leaves the
            // angle exactly at RotateV, so this wrap does not fire.
            if (Kaiten > RotateV)
            {
                Kaiten -= RotateV;
            }
            if (Kaiten < -RotateV)
            {
                Kaiten += RotateV;
            }
        }
        // 回転軸
        if (KaitenJiku == 0) { rotatex = Kaiten; }
        if (KaitenJiku == 1) { rotatey = Kaiten; }
        if (KaitenJiku == 2) { rotatez = Kaiten; }
        if (Local)
        {
            // Only the axis selected by KaitenJiku receives Kaiten; the other two offsets stay at
            // their last values.
            transform.localRotation = Quaternion.Euler(rtx + rotatex, rty + rotatey, rtz + rotatez);
        }
        else
        {
            // In world mode only the X angle is used, with Y fixed at 0 and Z at -90.
            transform.rotation = Quaternion.Euler(rtx + rotatex, 0, -90);
        }
    }
}
