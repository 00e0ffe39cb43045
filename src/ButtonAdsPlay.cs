/*
 * Shows or hides the PlayMark object on request, calling SetActive only when the state would
 * change, and logs instead when no mark is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class ButtonAdsPlay : MonoBehaviour
{
    [SerializeField] private GameObject PlayMark;
    public int Num;

    private void Start()
    {

    }

    public void SetPlayMark(bool bl)
    {
        if (PlayMark == null)
        {
            Debug.Log("PlayMark=null");
            return;
        }
        if (PlayMark.activeSelf != bl)
        {
            PlayMark.SetActive(bl);
        }
    }
}
