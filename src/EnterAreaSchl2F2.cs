/*
 * Sets the shared flag SystemManager.Visible_Rika2F to true when a "Player"-tagged collider enters
 * this trigger, and back to false when it leaves.
 */
using UnityEngine;

public class EnterAreaSchl2F2 : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_Rika2F = true;
			Debug.Log ("2F理科室付近");
		}
	}

	private void OnTriggerExit (Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_Rika2F = false;
		}
	}

}
