/*
 * Logs the num value when a "Player"-tagged collider enters this trigger; leaving it does nothing.
 */
using UnityEngine;

public class EnterAreaSchlGenkanHitColliders : MonoBehaviour
{
	public int num = 1;
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			Debug.Log ("学校玄関付近_hit" + num);
		}
	}

	private void OnTriggerExit (Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
		}
	}

}
