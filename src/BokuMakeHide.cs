/*
 * Deactivates its own GameObject in Start when the active scene is named "wsimulator".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BokuMakeHide : MonoBehaviour
{
	private void Start()
	{
		if (SceneManager.GetActiveScene().name == "wsimulator")
		{
			base.gameObject.SetActive(false);
		}
	}
}
