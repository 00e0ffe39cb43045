/*
 * Sets SystemManager.Visible_Seitokai3F to true on entry and false on exit. Unlike the other area
 * triggers, it reacts to "MainCamera"-tagged objects, not "Player", and skips networked objects
 * owned by another user while online.
 */
using UnityEngine;
using Photon.Pun;

public class EnterAreaSchl3F1 : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "MainCamera")
		{
            PhotonView photonview = collider.gameObject.GetComponent<PhotonView>();
            // Without this guard, another user's camera passing through would switch the local
            // player's flag.
            if (photonview != null && DestroyManager.Instance.isOnLine && !photonview.IsMine) { return; }//違うユーザーが違うユーザーのプレハブに入ったら処理無し

            SystemManager.Visible_Seitokai3F = true;
			Debug.Log ("3階生徒会室付近");
		}
	}

	private void OnTriggerExit (Collider collider)
	{
		if (collider.gameObject.tag == "MainCamera")
		{
            PhotonView photonview = collider.gameObject.GetComponent<PhotonView>();
            if (photonview != null && DestroyManager.Instance.isOnLine && !photonview.IsMine) { return; }//違うユーザーが違うユーザーのプレハブに入ったら処理無し

            SystemManager.Visible_Seitokai3F = false;
		}
	}

}
