/*
 * StartAnime parents the effect one unit below the given transform and plays a sound. FixedUpdate
 * then raises it spd units per second and destroys it once its local y passes MaxY, about 5.5 s
 * after starting at -1.
 */
using UnityEngine;

public class EffectAnime : MonoBehaviour
{
	private float spd=2f;
	private int MaxY=10;
	int frame=0;

	public void StartAnime(Transform trm)
	{
		this.transform.SetParent (trm);
		this.transform.localPosition = Vector3.zero - Vector3.up;
		SoundManager.Instance.PlaySe ("Holy (2)");
	}

	void FixedUpdate ()
	{
		this.transform.localPosition += Vector3.up * Time.deltaTime * spd;

		if (this.transform.localPosition.y > MaxY)
		{
			this.enabled = false;
			Destroy (this.gameObject);
		}
	}
}
