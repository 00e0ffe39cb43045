/*
 * Forwards JReset to the assigned YuenchiWayPointEvent's JetCoasterReset and ignores its int
 * argument.
 */
using UnityEngine;
using GlobalDefine;

public class JetCoasterReset : MonoBehaviour
{
    [SerializeField] private YuenchiWayPointEvent m_YuenchiWayPointEvent;

    public void JReset(int num)
    {
        m_YuenchiWayPointEvent.JetCoasterReset();
    }
}
