/*
 * When a "Player"-tagged collider enters, obj's active state is set to In_Active; on exit it is
 * set to the opposite. Each side can be switched off through In and Exit.
 */
using UnityEngine;

public class EnterTriggerObjActive : MonoBehaviour
{
	public bool In = true;
	public bool Exit = true;
	public bool In_Active = true;

	public GameObject obj;

	private void OnTriggerEnter (Collider col)
	{
		if (col.tag != "Player") {
			return;
		}
		if (In) {
			obj.SetActive (In_Active);
		}
	}
	private void OnTriggerExit (Collider col)
	{
		if (col.tag != "Player") {
			return;
		}

		if (Exit) {
			obj.SetActive (!In_Active);
		}
	}

}
