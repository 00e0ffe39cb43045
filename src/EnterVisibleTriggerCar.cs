/*
 * Hides Obj at Start unless OnStartVisible is set. When a "Car"-tagged collider from a locally
 * owned or offline vehicle enters, Obj becomes active if UnVisible is false and inactive
 * otherwise. Exit is not handled, so that state stays.
 */
using UnityEngine;
using Photon.Pun;
using EVP;

public class EnterVisibleTriggerCar : MonoBehaviour
{
	public GameObject Obj;
	public bool OnStartVisible;
	public bool UnVisible;

	private void Start ()
	{
		if (!OnStartVisible) {
			Obj.SetActive (false);
		}
	}

	private void OnTriggerEnter (Collider col)
	{
		if (col.CompareTag ("Car")) {          
            PhotonView photonview = col.GetComponent<PhotonView>();
            if (photonview != null && DestroyManager.Instance.isOnLine && !photonview.IsMine) { return; }//違うユーザーが違うユーザーのプレハブに入ったら処理無し

            Debug.Log ("Trigger Car 1 " + col.name);

			// GetComponentInParent checks the collider's own object first, then its ancestors.
			VehicleController vc = col.GetComponentInParent<VehicleController> ();
			if (vc != null) {
				if (vc.enabled == true) {	// (VehicleControllerは2個付いている。同時またはずれて、1個目か2個目がtrueになっているものだけ処理)
					Debug.Log ("Trigger Car 2 " + col.name + " Visible=" + !UnVisible);
					Obj.SetActive (UnVisible == false);
				}
			}
		}
	}
}
