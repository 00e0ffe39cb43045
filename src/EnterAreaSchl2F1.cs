/*
 * Sets the shared flag SystemManager.Visible_Kateika2F to true when a "Player"-tagged collider
 * enters this trigger, and back to false when it leaves.
 */
using UnityEngine;

public class EnterAreaSchl2F1 : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_Kateika2F = true;
			Debug.Log ("2F家庭科室付近");
		}
	}

	private void OnTriggerExit (Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_Kateika2F = false;
		}
	}

}
