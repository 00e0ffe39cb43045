/*
 * Sets the shared flag SystemManager.Visible_SchlToire3F to true when a "Player"-tagged collider
 * enters this trigger, and back to false when it leaves.
 */
using UnityEngine;

public class EnterAreaSchlToire3F : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_SchlToire3F = true;
            Debug.Log("3Fトイレ付近");
        }
	}

	private void OnTriggerExit (Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_SchlToire3F = false;
		}
	}

}
