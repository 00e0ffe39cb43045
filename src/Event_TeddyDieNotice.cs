/*
 * When a character dies, asks Event_TeddyShowBegin.Instance to check whether every tracked enemy
 * is down.
 */
using UnityEngine;

public class Event_TeddyDieNotice : MonoBehaviour
{
    public void OnDeath()
    {
        Event_TeddyShowBegin.Instance.CheckGameClear();
    }
}
