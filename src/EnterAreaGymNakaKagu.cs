/*
 * Sets SystemManager.Visible_GymNaka while a Player-tagged collider is inside and clears it on
 * exit. Online, players whose PhotonView belongs to another client are ignored.
 */
using UnityEngine;

public class EnterAreaGymNakaKagu : MonoBehaviour
{
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player")
        {
			// A collider without a PhotonView always passes this check, online or offline.
			if (collider.GetComponent<Photon.Pun.PhotonView>() && DestroyManager.Instance.isOnLine && (!collider.GetComponent<Photon.Pun.PhotonView>().IsMine))
				return;
			
			SystemManager.Visible_GymNaka = true;
			Debug.Log("体育館中付近");
        }
    }

	private void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Player")
        {
			if (collider.GetComponent<Photon.Pun.PhotonView>() && DestroyManager.Instance.isOnLine && (!collider.GetComponent<Photon.Pun.PhotonView>().IsMine))
				return;
			
			SystemManager.Visible_GymNaka = false;
        }
    }
}
