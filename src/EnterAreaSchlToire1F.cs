/*
 * Sets the shared flag SystemManager.Visible_SchlToire1F to true when a "Player"-tagged collider
 * enters this trigger, and back to false when it leaves.
 */
using UnityEngine;

public class EnterAreaSchlToire1F : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_SchlToire1F = true;
            Debug.Log("1Fトイレ付近");
        }
	}

	private void OnTriggerExit (Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			SystemManager.Visible_SchlToire1F = false;
		}
	}

}
