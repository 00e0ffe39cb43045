/*
 * Sets slot num of the shared SystemManager.Visible_SchlTyurinCollHits array to true while a
 * "Player"-tagged collider is inside this trigger, and to false after it leaves.
 */
using UnityEngine;

public class EnterAreaSchlTyurinUnVisibleHitColliders : MonoBehaviour
{
	/// <summary>
	/// Must be a valid index into that array.
	/// </summary>
	public int num;

	private void OnTriggerEnter (Collider collider)
	{
		if (collider.CompareTag ("Player")) {
			SystemManager.Visible_SchlTyurinCollHits[num] = true;
		}
	}

	private void OnTriggerExit (Collider collider)
	{
		if (collider.CompareTag ("Player")) {
			SystemManager.Visible_SchlTyurinCollHits[num] = false;
		}
	}

}
