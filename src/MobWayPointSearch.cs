/*
 * Sends the mob along a fixed Bezier path found by scene object name, moving onto the path first,
 * without looping, at speed 3. The mover component is cached in Start, so NextWayPoint depends on
 * Start having run.
 */
using UnityEngine;

public class MobWayPointSearch : MonoBehaviour
{
    GameObject m_Character;
    SWS.splineMove m_splineMove;



    void Start()
    {
        m_splineMove = GetComponent<SWS.splineMove>();
    }


    public void NextWayPoint()
    {
        m_splineMove.pathContainer = GameObject.Find("SchoolIN1").GetComponent<SWS.BezierPathManager>();
        m_splineMove.loopType = SWS.splineMove.LoopType.none;
        m_splineMove.moveToPath = true;
        m_splineMove.speed = 3;
        m_splineMove.StartMove();
    }
}
