/*
 * Sets the shared flag SystemManager.Visible_Bijutu3F to true when a "Player"-tagged collider
 * enters this trigger, and back to false when it leaves.
 */
using UnityEngine;

public class EnterAreaSchl3F2 : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_Bijutu3F = true;
			Debug.Log ("3階美術室付近");
		}
	}

	private void OnTriggerExit (Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_Bijutu3F = false;
		}
	}

}
