/*
 * Opens a door of one or two leaves while characters or cars are inside its trigger, and closes it
 * when the last one leaves. With ScriptAnimationON, entering registers the door through
 * SystemManager.DoorAnimeObjSet. Each DoorAnime call then rotates or slides the leaves along one
 * axis, scaled by Time.deltaTime, and the right leaf mirrors the left. After the door has stayed
 * fully open for a while, DoorHitObjCheck looks for nearby Player or Enemy layer objects and
 * closes the door if none are found. Once the door is fully shut and empty, DoorAnime unregisters
 * it and closes the occlusion portal.
 */
using UnityEngine;
using Invector;

public class DoorOpen : MonoBehaviour
{
	[SerializeField]
	private Animator animator;
	public GameObject DoorL;
	public GameObject DoorR;
	Transform DoorLTrm;
	Transform DoorRTrm;
	private Vector3 PosOriginalL;
	private Vector3 PosOriginalR;
	private Vector3 RotateOriginalL;
	private Vector3 RotateOriginalR;
	private Quaternion RotateOpenL;
	private Quaternion RotateOpenR;
	/// <summary>
	/// Picks the index into Slide and Rotate that is animated and clamped; all three components are
	/// still added to the leaf pose.
	/// </summary>
	public XYZ moveXYZ;
	[SerializeField]
	private int HitCnt;
	[SerializeField]
	private bool Open;
	[SerializeField]
	private OcclusionPortal m_OcclusionPortal;
	/// <summary>
	/// Counts DoorAnime calls made while the door is fully open. It is reset on each enter and by
	/// each DoorHitObjCheck, so the check repeats after every 401 (rotate) or 201 (slide) such
	/// calls.
	/// </summary>
	private int OpenedWaitCnt;
	/// <summary>
	/// OverlapSphereNonAlloc reports at most this many colliders.
	/// </summary>
	private const int MaxBuffer = 10;
	[SerializeField]
	private float[] Slide=new float[3];
	/// <summary>
	/// Current rotation offset per axis in degrees, used the same way as Slide.
	/// </summary>
	private float[] Rotate=new float[3];
	public enum OpenType
    {
		Rotate,
		Slide
    }

	public enum XYZ
	{
		X,
		Y,
		Z
	}

	public bool ScriptAnimationON=true;
	public OpenType openType = OpenType.Slide;
	public float RotateLimit = 95f;
	public float SlideLimit = 1f;
	public float Speed=1.6f;

	void Start ()
    {
		// The Animator is searched for only when script animation is off; an Animator set in the
		// inspector is driven in either mode.
		if (!ScriptAnimationON)
        {
			if (animator == null)
			{
				animator = this.GetComponent<Animator>();
				if (animator == null)
				{
					animator = this.GetComponentInChildren<Animator>();
				}
			}
		}

		if (DoorL != null)
        {
			DoorLTrm = DoorL.transform;
			PosOriginalL = DoorL.transform.localPosition;
			RotateOriginalL = DoorL.transform.localEulerAngles;
		}

		if (DoorR != null)
        {
			DoorRTrm = DoorR.transform;
			PosOriginalR = DoorR.transform.localPosition;
			RotateOriginalR = DoorR.transform.localEulerAngles;
		}
		// Replaces any serialized portal; this stays null if the same object has no
		// OcclusionPortal.
		m_OcclusionPortal = this.GetComponent<OcclusionPortal>();
	}

    private void OnTriggerEnter(Collider collider)
    {
        // HitCnt rises once for each qualifying collider that enters, and exits lower it the same
        // way.
        if (collider.tag == "Player" || collider.tag == "Character 1" || collider.tag == "Enemy"|| collider.tag == "Car")
        {
            if (!enabled) return;
            // Only solid colliders count, so trigger volumes on characters neither open the door
            // nor change the count.
            if (collider.isTrigger) return;

            OpenedWaitCnt = 0;
            HitCnt++;

            if (animator != null)
            {
                animator.SetBool("Open", true);
            }

            if (ScriptAnimationON)
            {
                Open = true;
                SystemManager.Instance.DoorAnimeObjSet(this);
            }

            if (m_OcclusionPortal != null)
            {
                m_OcclusionPortal.open = true;
            }
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Player" || collider.tag == "Character 1" || collider.tag == "Enemy" || collider.tag == "Car")
        {
            if (!enabled) return;
            if (collider.isTrigger) return;

            if (HitCnt > 0)
            {
                HitCnt--;
            }

            // The door closes only when the count returns to zero; DoorHitObjCheck also zeroes the
            // count if the area is empty.
            if (HitCnt == 0)
            {
                DoorClose();
            }
        }
    }

    private void DoorClose()
    {
        if (animator != null)
        {
            animator.SetBool("Open", false);
        }

        if (ScriptAnimationON)
        {
            Open = false;
        }
    }

    /// <summary>
    /// Returns true when any Player or Enemy layer collider lies within 2 units of the door's
    /// origin. Otherwise it zeroes HitCnt, closes the door and returns false.
    /// </summary>
    public bool DoorHitObjCheck()
    {
        OpenedWaitCnt = 0;

        int layerMask = LayerMask.GetMask("Player", "Enemy");
        Collider[] cachedOverlapColliders_ = new Collider[MaxBuffer];
        float NearTargetRange = 2f;
        int size = Physics.OverlapSphereNonAlloc(transform.position, NearTargetRange, cachedOverlapColliders_, layerMask);
        if (size == 0)
        {
            HitCnt = 0;
            DoorClose();

            return false;
        }

        return true;
    }

    public void DoorAnime()
    {
        //スクリプト　DoorAnimation

        if (openType == OpenType.Rotate)
        {
            if (Open)
            {
                if (Rotate[(int)moveXYZ] < RotateLimit)
                {
                    // Turns at Speed × 200 degrees per second; at the default 1.6 that is 320°/s,
                    // so reaching 95° takes about 0.3 s.
                    Rotate[(int)moveXYZ] += Time.deltaTime * Speed * 200f;
                }
                // Every frame at or past the limit is clamped and counted.
                if (Rotate[(int)moveXYZ] >= RotateLimit)
                {
                    Rotate[(int)moveXYZ] = RotateLimit;

                    OpenedWaitCnt++;
                    if (OpenedWaitCnt > 400) DoorHitObjCheck();
                }
            }
            else
            {
                Rotate[(int)moveXYZ] -= Time.deltaTime * Speed * 200f;
                if (Rotate[(int)moveXYZ] < 0)
                {
                    Rotate[(int)moveXYZ] = 0f;
                }
            }
            if (DoorL != null)
            {
                DoorLTrm.localEulerAngles = new Vector3(RotateOriginalL.x + Rotate[0], RotateOriginalL.y + Rotate[1], RotateOriginalL.z + Rotate[2]);
            }
            if (DoorR != null)
            {
                // Subtracting the offset swings the right leaf the opposite way to the left.
                DoorRTrm.localEulerAngles = new Vector3(RotateOriginalR.x - Rotate[0], RotateOriginalR.y - Rotate[1], RotateOriginalR.z - Rotate[2]);
            }
        }
        else if (openType == OpenType.Slide)
        {
            if (Open)
            {
                // Slides at Speed units per second; at 1.6 the default limit of 1 is reached in
                // about 0.63 s.
                Slide[(int)moveXYZ] += Time.deltaTime * Speed;
                if (Slide[(int)moveXYZ] > SlideLimit)
                {
                    Slide[(int)moveXYZ] = SlideLimit;

                    OpenedWaitCnt++;
                    if (OpenedWaitCnt > 200) DoorHitObjCheck();
                }
            }
            else
            {
                Slide[(int)moveXYZ] -= Time.deltaTime * Speed;
                if (Slide[(int)moveXYZ] < 0f)
                {
                    Slide[(int)moveXYZ] = 0f;
                }
            }
            if (DoorL != null)
            {
                DoorLTrm.localPosition = new Vector3(PosOriginalL.x + Slide[0], PosOriginalL.y + Slide[1], PosOriginalL.z + Slide[2]);
            }
            if (DoorR != null)
            {
                DoorRTrm.localPosition = new Vector3(PosOriginalR.x - Slide[0], PosOriginalR.y - Slide[1], PosOriginalR.z - Slide[2]);
            }
        }

        // The door unregisters only when it is empty, closing, and at zero on the active axis. The
        // portal therefore stays open until the leaves are fully shut.
        if (HitCnt == 0 && !Open && Rotate[(int)moveXYZ] == 0f && Slide[(int)moveXYZ] == 0f)
        {
            SystemManager.Instance.DoorAnimeObjDestory(this);

            if (m_OcclusionPortal != null)
            {
                m_OcclusionPortal.open = false;
            }
        }
    }

    /// <summary>
    /// Sets the active offset straight to zero without touching the leaf transforms or HitCnt. The
    /// leaves jump shut on the next DoorAnime call, which also unregisters the door if HitCnt is 0.
    /// </summary>
    public void DoorCloseInstant()
    {
        //スクリプトアニメーション強制終了
        Open = false;
        OpenedWaitCnt = 0;
        if (openType == OpenType.Slide)
        {
            Slide[(int)moveXYZ] = 0f;
        }
        else
        {
            Rotate[(int)moveXYZ] = 0f;
        }
    }
}
