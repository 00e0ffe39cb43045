/*
 * Hides Obj at Start unless OnStartVisible is set. After that, Obj is shown when a "Player"-tagged
 * collider enters and hidden when it leaves; setting UnVisible swaps both results.
 */
using UnityEngine;

public class EnterVisibleTrigger : MonoBehaviour
{
	public GameObject Obj;
	public bool OnStartVisible;
	public bool UnVisible;

	private void Start ()
	{
		if (!OnStartVisible) {
			Obj.SetActive (false);
		}
	}

	private void OnTriggerEnter (Collider col)
	{
		if (col.CompareTag ("Player")) {
			Obj.SetActive (UnVisible == false);
		}
	}
	private void OnTriggerExit (Collider col)
	{
		if (col.CompareTag ("Player")) {
			Obj.SetActive (UnVisible == true);
		}
	}
}
