/*
 * Sets the shared flag SystemManager.Visible_PC2F to true when a "Player"-tagged collider enters
 * this trigger, and back to false when it leaves.
 */
using UnityEngine;

public class EnterAreaSchl2F3 : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_PC2F = true;
			Debug.Log ("2FPC室付近");
		}
	}

	private void OnTriggerExit (Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_PC2F = false;
		}
	}

}
