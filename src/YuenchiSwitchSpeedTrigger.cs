/*
 * Lets the local player change the speed of a rotating object and a set of animators through a
 * two-choice prompt. Start reads the current speed from AnimeRotate and then from the first
 * animator, which wins if both exist. Entering the trigger shows Min, Speed and Max with the SPEED
 * UP and SPEED DOWN choices, passing this GameObject. SpeedUp and SpeedDown step Speed by Value,
 * clamp it to Min..Max and push it to every target through SpeedEnter.
 */
using UnityEngine;
using UnityEngine.Events;
using Photon.Pun;

public class YuenchiSwitchSpeedTrigger : MonoBehaviour {
    public float Speed;
    /// <summary>
    /// Step added or removed per choice.
    /// </summary>
    public float Value = 5.0f;
    public float Max = 100.0f;
    public float Min = 0.0f;
    [SerializeField]
    AnimeRotate m_AnimeRotate;
    [SerializeField]
    Animator[] Aclips;

    /// <summary>
    /// Choice labels, in the order they are shown.
    /// </summary>
    string[] strs = new string[] { "SPEED UP", "SPEED DOWN" };
    // Use this for initialization
    void Start ()
    {
        if (m_AnimeRotate != null)
            Speed = m_AnimeRotate.speed;
        if(Aclips!=null && Aclips.GetLength(0)>0)
            Speed = Aclips[0].speed;

    }
	
    void OnTriggerEnter(Collider other)
    {
        // Trigger colliders are ignored, so only solid bodies open the prompt.
        if (other.isTrigger == true) return;
        if (other.tag == "Player")
        { 
               PhotonView photonView = other.GetComponent<PhotonView>();
                // In online play only the locally owned player opens the prompt.
                if (photonView && DestroyManager.Instance.isOnLine && !photonView.IsMine)
                {
                    return;
                }
            // With Min 0, Speed 5 and Max 100 the label shows 0, 5 and 100 in that order around
            // the speed caption.
            SystemManager.Instance.ShowSentakusi(Min + "   /      " + "[ 速度  " + Speed + " ]     /   " + Max, strs,null,this.gameObject, SentakuManager.Sentaku.SpeedUpDown);
        }
    }

    public void SpeedUp()
    {
        Speed += Value;
        // These exact results are pulled back by 1: with Value 5, speed 1 becomes 6 and then 5, 6
        // becomes 11 and then 10, and 46 becomes 51 and then 50.
        if (Speed == 6.0f || Speed == 11.0f || Speed == 51.0f)//スピードがおかしくなるんで
        {
            Speed -= 1.0f;
        }
        if (Speed == 5.3f)//回すとボヨヨヨした
        {
            Speed = 5.0f;
        }
            // The clamp comes after those adjustments: 98 plus 5 gives 103, which becomes 100.
            if (Speed > Max)
            {
            Speed = Max;
            }
        SpeedEnter();
    }
    public void SpeedDown()
    {
        Speed -= Value;
        // SpeedDown has no special values: 3 minus 5 gives −2, which is clamped to 0.
        if (Speed < Min)
        {
            Speed = Min;
        }
        SpeedEnter();
    }
    /// <summary>
    /// Writes Speed to the AnimeRotate, if any, and to every animator.
    /// </summary>
    void SpeedEnter()
    {
        if(m_AnimeRotate !=null)
        m_AnimeRotate.speed = Speed;
        if (Aclips !=null)
        {
            for(int i=0;i<Aclips.GetLength(0);i++)
            {
                Aclips[i].speed =Speed;
            }
        }
    }
}
