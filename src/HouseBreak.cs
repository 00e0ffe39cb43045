/*
 * Breaks a building on a hard enough impact: it hides itself and DissObj, then shows a physics
 * debris object that is hidden again after m_ClearTime seconds. Four seconds after the impact,
 * BuildingBreakManager spawns enemies at each EnemyPoint, aimed at whatever hit it.
 */
using UnityEngine;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Items;
using Opsive.ThirdPersonController.Abilities;
using UnityEngine.AI;
using Photon.Pun;

public class HouseBreak : MonoBehaviour
{
	[SerializeField] private GameObject ObjRigidbody;
	[SerializeField] private GameObject DissObj;

	[SerializeField] private Transform[] EnemyPoint;
	[SerializeField] private bool[] isSniper;
	[SerializeField] private int[] CharaNum;

	[SerializeField] private float m_Velocity = 20;

	[SerializeField] private float m_ClearTime = 60;

	[SerializeField] private bool EnemyON = true;

	GameObject attacker;

	[SerializeField] private bool MomogumiShow;


	private void OnCollisionEnter(Collision collision)
	{
		// sqrMagnitude is compared directly, so the default of 20 means a relative speed above √20
		// ≈ 4.47 units per second.
		if (collision.relativeVelocity.sqrMagnitude > m_Velocity)
		{
			SoundManager.Instance.PlaySe("HouseBreak");
			this.gameObject.SetActive(false);
			if (DissObj != null)
			{
				DissObj.SetActive(false);
			}
			ObjRigidbody.SetActive(true);
			Invoke(nameof(DestroyRigidObj), m_ClearTime);

			attacker = collision.gameObject;
			if (EnemyON)
			{
				Invoke(nameof(EnemyMake), 4);
			}
		}
	}

	private void EnemyMake()
	{
		//モモ組があったら、リーダーが死んでいる時は、敵を出さない
		if (MomogumiShow == true && BuildingBreakManager.Instance.KumityoObj != null)
		{
			// When the leader exists and is dead, no enemies spawn and the visibility call is
			// skipped as well.
			if (BuildingBreakManager.Instance.KumityoObj.GetComponent<Health>().CurrentHealth <= 0)
			{
				return;
			}
		}
		//敵出現
		for (int i = 0; i < EnemyPoint.GetLength(0); i++)
		{
			// isSniper and CharaNum are indexed in step with EnemyPoint, so both arrays must be at
			// least as long as it.
			BuildingBreakManager.Instance.StartEvent(attacker, EnemyPoint[i], isSniper[i], CharaNum[i]);
		}

		if(MomogumiShow == true)
		{
			Invoke(nameof(MomogumiShowON), 1);
		}
	}


	private void MomogumiShowON()
	{
		BuildingBreakManager.Instance.MomogumiVisible();
	}


	private void DestroyRigidObj()
	{
		ObjRigidbody.SetActive(false);
	}
}
