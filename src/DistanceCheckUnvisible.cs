/*
 * Only on the frame when SystemManager.FrameCnt is 2, it deactivates the object if the player is
 * dis units or more away.
 */
using UnityEngine;

public class DistanceCheckUnvisible : MonoBehaviour
{
	[SerializeField]
	private float dis=500f;

	void Update ()
    {
		if (SystemManager.FrameCnt==2)
        {
			if (SystemManager.Instance.GetDistancePlayer (this.transform.position) >= dis)
            {
				this.gameObject.SetActive (false);
			}
		}
	}
}
