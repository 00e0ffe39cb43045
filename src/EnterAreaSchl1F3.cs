/*
 * Holds SystemManager.Visible_Syokuin1F true while a Player-tagged collider is inside; no
 * PhotonView ownership check is made.
 */
using UnityEngine;

public class EnterAreaSchl1F3 : MonoBehaviour
{
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player")
        {
            SystemManager.Visible_Syokuin1F = true;
			Debug.Log("1F職員室付近");
        }
    }


	void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Player")
        {
            SystemManager.Visible_Syokuin1F = false;
        }
    }
}
