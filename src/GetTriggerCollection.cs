/*
 * On a non-trigger collision with a Player-tagged collider while gtype is Scrub, calls
 * ScrubManager.AddScrub and plays a sound. It then deactivates this object and, depending on the
 * flags, destroys it and spawns a particle.
 */
using UnityEngine;

public class GetTriggerCollection : MonoBehaviour
{
	public enum GType { Scrub }
	[SerializeField] private GType gtype;

	[SerializeField] private bool DoDestroy = true;
	[SerializeField] private bool MakeParticleOnDestroy = true;

	[SerializeField] private ParticleManager.Ptype ptype = ParticleManager.Ptype.Charm;

	void OnCollisionEnter(Collision col)
	{
		if (!col.collider.isTrigger)
		{
			if (col.collider.CompareTag("Player") && gtype == GType.Scrub)
			{
				ScrubManager.Instance.AddScrub();
				SoundManager.Instance.PlaySe("itemgd");
				this.gameObject.SetActive(false);
				if (DoDestroy)
				{
					// Destroy is deferred to the end of the frame, so the particle call below
					// still receives a live object.
					Destroy(this.gameObject);
				}

				if (MakeParticleOnDestroy)
				{
					ParticleManager.Instance.MakeParticle(this.gameObject, ptype, true);
				}
			}
		}
	}
}
