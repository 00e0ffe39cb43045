/*
 * Holds SystemManager.Visible_Koutyou1F true while a Player-tagged collider is inside; no
 * PhotonView ownership check is made.
 */
using UnityEngine;

public class EnterAreaSchl1F2 : MonoBehaviour
{
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player")
        {
            SystemManager.Visible_Koutyou1F = true;
			Debug.Log("1F校長室付近");
        }
    }


	void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Player")
        {
            SystemManager.Visible_Koutyou1F = false;
        }
    }
}
