/*
 * Forwards an animation or UnityEvent call to BuildingBreakManager.Instance.MomogumiVisible and
 * ignores the int argument.
 */
using UnityEngine;

public class Event_MomogumiAtackStart : MonoBehaviour
{
    public void AttackStart(int a)
    {
        BuildingBreakManager.Instance.MomogumiVisible();
    }
}
