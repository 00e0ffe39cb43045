/*
 * Switches every object in Objs together. They are hidden at Start unless OnStartVisible is set,
 * and hidden again on the first Update if OnStartUnVisible is set. Later they are shown when a
 * "Player" collider enters and hidden when it leaves, with UnVisible swapping both. Colliders that
 * are themselves triggers are ignored.
 */
using UnityEngine;

public class EnterVisibleTriggerS : MonoBehaviour
{
	public GameObject[] Objs;
	public bool OnStartVisible;
	public bool OnStartUnVisible;
	public bool UnVisible;

	private void Start ()
	{
		if (!OnStartVisible) {
			for (int i = 0; i < Objs.GetLength (0); i++) {
				Objs [i].SetActive (false);
			}
		}
	}

	private void Update ()
	{
		if (OnStartUnVisible) {
			for (int i = 0; i < Objs.GetLength (0); i++) {
				Objs [i].SetActive (false);
			}
		}
		// Disabling itself makes the Update pass run only once. Unity still sends trigger messages
		// to disabled scripts, so entry and exit keep working.
		this.enabled = false;
	}

	private void OnTriggerEnter (Collider col)
	{
		if (col.tag != "Player") {
			return;
		}
		if (col.isTrigger == true) {
			return;
		}

		for (int i = 0; i < Objs.GetLength (0); i++) {
			Objs [i].SetActive (UnVisible == false);
		}
	}
	private void OnTriggerExit (Collider col)
	{
		if (col.tag != "Player") {
			return;
		}
		if (col.isTrigger == true) {
			return;
		}

		for (int i = 0; i < Objs.GetLength (0); i++) {
			Objs [i].SetActive (UnVisible == true);
		}
	}

}
