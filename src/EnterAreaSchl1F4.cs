/*
 * Sets the shared flag SystemManager.Visible_Hoken1F to true when a "Player"-tagged collider
 * enters this trigger, and back to false when it leaves.
 */
using UnityEngine;

public class EnterAreaSchl1F4 : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_Hoken1F = true;
            Debug.Log("1F保健室付近");
        }
	}

	private void OnTriggerExit (Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_Hoken1F = false;
		}
	}

}
