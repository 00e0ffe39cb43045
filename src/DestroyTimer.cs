/*
 * Destroys its GameObject dtime seconds after Start (300 by default), unless the component has
 * been disabled by then.
 */
using UnityEngine;

public class DestroyTimer : MonoBehaviour
{
	[SerializeField]
	private float dtime = 300.0f;

	void Start ()
    {
		Invoke ("DestroyInvoke", dtime);		
	}
	
	//　一定時間で消去
	private void DestroyInvoke ()
    {
        if (this.enabled)
        {
        	Destroy (this.gameObject);
        }
	}
}
