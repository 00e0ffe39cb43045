/*
 * Reports the main camera entering and leaving this area to SystemManager.VisibleArea, passing
 * AreaName, num and true or false. In online play, a camera with a PhotonView owned by another
 * client is ignored, so only the local view changes area visibility.
 */
using UnityEngine;


public class EnterArea : MonoBehaviour
{
	public int num=0;
	public string AreaName;

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "MainCamera")
		{
			if (collider.GetComponent<Photon.Pun.PhotonView>() && DestroyManager.Instance.isOnLine && (!collider.GetComponent<Photon.Pun.PhotonView>().IsMine))
				return;
			
			SystemManager.Instance.VisibleArea (AreaName, num, true);
        }

    }

	void OnTriggerExit(Collider collider)
	{
        if (collider.tag == "MainCamera")
        {
			if (collider.GetComponent<Photon.Pun.PhotonView>() && DestroyManager.Instance.isOnLine && (!collider.GetComponent<Photon.Pun.PhotonView>().IsMine))
				return;

			SystemManager.Instance.VisibleArea (AreaName, num, false);
        }

    }
}
