/*
 * Applies a hit to characters entering this trigger. It cancels a Segway ride and takes the
 * attacker from a parent CarAttack or from the serialized field. With an attacker, it deals damage
 * with an impulse through CharacterHealth; without one, it ragdolls the character and pushes it
 * with an explosion force.
 */
using UnityEngine;

using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using UnityEngine.AI;
using Photon.Pun;

public class ImpulseTrigger : MonoBehaviour
{
	[SerializeField] private Vector3 power = new Vector3(300, 300, 300);
	[SerializeField] private float DamageAmount = 0.01f;
	[SerializeField] private bool isCar;

	/// <summary>
	/// Overwritten whenever a parent CarAttack exists, and kept for later hits.
	/// </summary>
	[SerializeField] private GameObject Attacker;
	Vector3 apos;
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Character 1") || other.CompareTag("Player") || other.CompareTag("Enemy"))//キャラはワープするので
		{

			var seg = other.GetComponent<SegwayRide>();
			if (seg != null)
			{
				seg.StopAbility();
			}

			var cartack = GetComponentInParent<CarAttack>();
			if (cartack != null)
			{
				Attacker = cartack.GetAttacker();
			}

			Vector3 sourcePos = Attacker != null ? Attacker.transform.position : transform.position;
			// This is the midpoint at the target's height: target (0,1,0) and source (4,3,2) give
			// (2,2,1), then y becomes 1, so (2,1,1).
			apos = (other.transform.position + sourcePos)/2;
			apos.y = other.transform.position.y;

			RagdollGenerater rag = other.GetComponent<RagdollGenerater>();
			if (rag != null)
			{
				//isRagdollが有効
				if(rag.isRagDoll == true)
				{
					// A character that is already ragdolled is skipped entirely.
					return;
				}
			}

			if (Attacker != null)
			{
				other.GetComponent<CharacterHealth>().Damage(DamageAmount, apos, new Vector3(power.x, power.y, power.z), 20, Attacker, this.gameObject);
			}
			else
			{
				// With no attacker and no RagdollGenerater, the entry has no effect.
				if (rag != null)
				{
					other.GetComponent<RagdollGenerater>().RagdollON(5.0f);
					other.GetComponent<RagdollGenerater>().AddExplosionForceRigidbodies(400, apos, 10);
					other.GetComponent<CharacterHealth>().SoundPlay();
				}

			}
		}
	}

	void AttackSparkMake(Vector3 pos)
	{
		GameObject spark = ParticleManager.Instance.AttackSpark;
		if (spark != null)
		{
			//生成位置／盤から
			Quaternion q = spark.transform.rotation;
			var obj = ObjectPool.Instantiate(spark, pos, q * Quaternion.LookRotation(new Vector3(0, 0, 0)));
		}
	}
}
