/*
 * Switches the referenced AnimeRotate on only while some camera sees this object's renderer.
 */
using UnityEngine;
using Opsive.ThirdPersonController;

public class IsRenderEnableON : MonoBehaviour {
	[SerializeField] private AnimeRotate mAnimeRotate;
	void OnBecameVisible()
	{
		mAnimeRotate.enabled = true;
	}
	void OnBecameInvisible()
	{
		mAnimeRotate.enabled = false;
	}
}
