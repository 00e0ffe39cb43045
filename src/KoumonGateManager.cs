/*
 * Animates a pair of doors every frame, either swinging them or sliding them along one chosen
 * axis. Start records each door's local position and rotation. DoorAnime keeps a per-axis offset
 * in Slide or Rotate, adds it to the left door's start pose and subtracts it from the right's, so
 * the two doors move as a mirrored pair. Setting Open drives the offset toward its limit and
 * clearing it drives the offset back to zero, with isOpen and isClose reporting when an end is
 * reached. Awake exposes the latest instance through the static Instance.
 */
using UnityEngine;

public class KoumonGateManager : MonoBehaviour
{
    public GameObject DoorL;
    public GameObject DoorR;

    private Transform DoorLTrm;
    private Transform DoorRTrm;
    private Vector3 PosOriginalL;
    private Vector3 PosOriginalR;
    private Quaternion RotateOriginalL;
    private Quaternion RotateOriginalR; 
    private Quaternion RotateOpenL;
    private Quaternion RotateOpenR;

    /// <summary>
    /// Selects the animation branch; an openType other than Rotate or Slide leaves both doors
    /// untouched.
    /// </summary>
    public DoorOpen.OpenType openType = DoorOpen.OpenType.Slide ;
    /// <summary>
    /// Cast to int, this indexes the three-element Slide and Rotate arrays, so only that axis's
    /// offset ever changes.
    /// </summary>
    public DoorOpen.XYZ moveXYZ;

    public float RotateLimit = 95;
    [SerializeField]
    private float[] Slide = new float[3];
    public float SlideLimit = 1;

    /// <summary>
    /// Rotation offset in degrees per axis, kept between 0 and RotateLimit on the moveXYZ axis.
    /// </summary>
    private float[] Rotate = new float[3];

    /// <summary>
    /// Sliding moves Speed units per second, while rotating turns Speed × 200 degrees per second.
    /// For example, 1.6 gives 320°/s, which reaches a 95° limit in about 0.3 s; a slide to a limit
    /// of 1 takes 1 / 1.6 ≈ 0.63 s.
    /// </summary>
    public float Speed = 1.6f;

    [SerializeField]
    public bool Open = false; 
    public bool isOpen = false;
    public bool isClose=true;

    public static KoumonGateManager Instance;

    void Awake()
    {
        Instance = this; 
    }

    void Start()
    {
       if (DoorL!=null)
       {
           DoorLTrm = DoorL.transform;
           PosOriginalL = DoorL.transform.localPosition;
           RotateOriginalL = DoorL.transform.localRotation;
       }

       if (DoorR != null)
       {
           DoorRTrm = DoorR.transform;
           PosOriginalR = DoorR.transform.localPosition;
           RotateOriginalR = DoorR.transform.localRotation;
       }
      
    }

    void Update()
    {
        DoorAnime();
    }

    public void DoorAnime()
    {
        if (openType == DoorOpen.OpenType.Rotate )
        {

            if (Open)
            {
                // Opening only advances while the offset is below the limit, and an overshoot is
                // clamped back to RotateLimit on the frame it happens.
                if (Rotate[(int)moveXYZ] < RotateLimit)
                {
                    Rotate[(int)moveXYZ] += Time.deltaTime * Speed * 200;

                    if (Rotate[(int)moveXYZ] > RotateLimit)
                    {
                        Rotate[(int)moveXYZ] = RotateLimit;
                        isOpen = true;
                    }
                }
            }
            else
            {
                isOpen = false;

                // Closing subtracts on every frame, even at rest, and the clamp holds the offset
                // at zero.
                Rotate[(int)moveXYZ] -= Time.deltaTime * Speed * 200;

                if (Rotate[(int)moveXYZ] < 0)
                {
                    isClose = true;
                    Rotate[(int)moveXYZ] = 0;
                }             
            }

            if (DoorL != null)
            {
                // The angle is rebuilt from the stored start Euler angles plus the offset, rather
                // than accumulated on the current rotation, so frame-time drift cannot build up.
                DoorLTrm.localRotation = Quaternion.Euler(new Vector3(
                RotateOriginalL.eulerAngles.x + Rotate[0],
                RotateOriginalL.eulerAngles.y + Rotate[1],
                RotateOriginalL.eulerAngles.z + Rotate[2]));
            } 
 
            if (DoorR != null)
            {
                // Subtracting here makes the right door swing the opposite way to the left.
                DoorRTrm.localRotation = Quaternion.Euler(new Vector3(
                    RotateOriginalR.eulerAngles.x - Rotate[0],
                    RotateOriginalR.eulerAngles.y - Rotate[1],
                    RotateOriginalR.eulerAngles.z - Rotate[2]));
            } 

        }

        else if (openType == DoorOpen.OpenType.Slide)
        {
            if (Open)
            {
                isClose = false;

                // For example, Speed 1.6 at a 0.02 s frame adds 0.032 per frame until the offset
                // is clamped at SlideLimit.
                Slide[(int)moveXYZ] += Time.deltaTime * Speed;

                if (Slide[(int)moveXYZ] > SlideLimit)
                {
                    Slide[(int)moveXYZ] = SlideLimit;
                    isOpen = true;
                }
            }
            else
            {
                isOpen = false;

                Slide[(int)moveXYZ] -= Time.deltaTime * Speed;

                if (Slide[(int)moveXYZ] < 0)
                {
                    isClose = true;

                    Slide[(int)moveXYZ] = 0;
                }          
            }

            if (DoorL != null)
            {
                DoorLTrm.localPosition = new Vector3(
                PosOriginalL.x + Slide[0],
                PosOriginalL.y + Slide[1],
                PosOriginalL.z + Slide[2]);
            } 

            if (DoorR != null)
            {
                // Subtracting here makes the right door slide away from the left along the same
                // axis.
                DoorRTrm.localPosition = new Vector3(
                PosOriginalR.x - Slide[0],
                PosOriginalR.y - Slide[1],
                PosOriginalR.z - Slide[2]);
            } 
        
        }
       
    }

}
