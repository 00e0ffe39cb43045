/*
 * Deactivates this object when it is seen if the current character's saved HasRocketLauncher entry
 * is zero or above.
 */
using Opsive.ThirdPersonController;
using UnityEngine;

public class IsRenderedWeaponDelete : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	private void OnBecameVisible()
	{
		if (SaveGameManager.Instance.HasRocketLauncher [SystemManager.Instance.m_CharaNum] >= 0) {
			gameObject.SetActive (false);//ロケラン持っている時はバズーカ不可視
		}
	}
}
