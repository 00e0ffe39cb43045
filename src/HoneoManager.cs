/*
 * Runs a night event in the school between BeginTime and EndTime. CharacterBeginCheck shows a
 * one-time notice, starts the CharacterShow coroutine when the player is in SchoolIn, and calls
 * CharacterHide for times outside the window. CharacterShow wakes the HoneoObj template and the
 * two statues, spawns a pooled, seated HoneoObj clone at each ObjPoint, and fills m_EnemyHealth
 * and m_ZouHealth. CharacterHide undoes this: it respawns and poses the three originals at their
 * points and returns the clones to the pool. Update polls both health lists and records each
 * mission clear separately.
 */
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class HoneoManager : MonoBehaviour
{
	public static HoneoManager Instance;
	[SerializeField] private GameObject HoneoFreezeObj;
	[SerializeField] private GameObject TyoukokuFreezeObj;

	[SerializeField] private GameObject HoneoObj;
	[SerializeField] private GameObject TyoukokuObj;
	[SerializeField] private GameObject BronzeObj;

	[SerializeField] private GameObject DoorSyodouFuusa;

	private List<GameObject> HoneoObjs = new List<GameObject>();

	public Transform ParentTrm;
	[SerializeField] private Transform[] ObjPoint;
	[SerializeField] private Transform HoneoPoint;
	[SerializeField] private Transform TyoukokuPoint;
	[SerializeField] private Transform BronzePoint;

	[SerializeField] private List<Health> m_EnemyHealth = new List<Health>();
	[SerializeField] private List<Health> m_ZouHealth = new List<Health>();
	[SerializeField] private int Max = 10;
	private List<GameObject> HoneoS = new List<GameObject>();

	/// <summary>
	/// 19 × 3600 = 68400 and 24 × 3600 = 86400 seconds of GameTime; both bounds are compared
	/// exclusively.
	/// </summary>
	private int BeginTime = 19*3600;
	private int EndTime =  24*3600;

	[SerializeField] public bool HoneoClear;
	[SerializeField] public bool ZouClear;
	public bool Showed;
	[SerializeField] private GameObject BronzeDoor;

	/// <summary>
	/// Set once the notice has been shown and never reset in this class, so the notice appears at
	/// most once per instance.
	/// </summary>
	private bool EventNoticeShowed;

	private void Awake()
	{
		Instance = this;
	}

	public void CharacterBeginCheck()
	{
		if (SystemManager.Instance.GameTime > BeginTime && SystemManager.Instance.GameTime < EndTime)//19:00 - 24:00
		{
			// The notice needs at least one of the two events to be uncleared, both in the local
			// flags and in the trophy records.
			if (Showed == false && EventNoticeShowed == false)
			{
				//未達成なら
				if(HoneoClear == false || ZouClear == false)
				{
					//未通知なら
					if (TrophyManager.Instance.MissionCheck(Trophy.ID.Event_Gaikotu) == false || TrophyManager.Instance.MissionCheck(Trophy.ID.Event_Zou) == false)
					{
						EventNoticeShowed = true;
						SystemManager.Instance.ShowEventNotice(SingletonMonoBehaviour<Localize>.Instance.FindEvent("学校でガイコツと像が目を覚ました！") + "\n19:00-0:00");
					}
				}
			}

			// Showed is set synchronously at the start of CharacterShow, so repeated checks do not
			// restart it. If CharacterEnemy is inactive, the coroutine exits before setting it and
			// the next check tries again.
			if(SystemManager.Instance.m_CharaPlace == SystemManager.PlaceID.SchoolIn && Showed == false)
			{
				StartCoroutine(CharacterShow());
			}
		}

		//時間切れ処理
		if((Showed && SystemManager.Instance.GameTime < BeginTime) || SystemManager.Instance.GameTime > EndTime)//開始時間前OR終了時間後
		{
			// Because && groups only the first pair, every check after EndTime calls CharacterHide
			// whether or not the event was shown; before BeginTime it runs only if Showed is set.
			CharacterHide();
		}
    }

	public IEnumerator CharacterShow()
	{
		if (!SystemManager.Instance.CharacterEnemy.activeSelf)
		{
			yield break;
		}
		Showed = true;
		Vector3 Cposition = new Vector3();
		Quaternion q = Quaternion.identity;
		// The door object stays hidden and the bronze door's collider stays enabled while the
		// event runs; CharacterHide reverses both.
		DoorSyodouFuusa.SetActive(false);
		BronzeDoor.GetComponent<Collider>().enabled = true;
		var Wait = new WaitForSeconds(0.1f);
		if (HoneoObj != null)
		{
			//ガレージはたまにフリーズするので、処理追加
			HoneoFreezeObj.SetActive(false);

			// Toggling the template off and on runs its components' OnDisable and OnEnable
			// handlers before it is used.
			HoneoObj.SetActive(false);
			HoneoObj.SetActive(true);
			var ai = HoneoObj.GetComponent<CharacterAI>();
			HoneoObj.GetComponent<ChatEvent>().enabled = true;
			HoneoObj.GetComponent<CapsuleCollider>().enabled = true;
			// Index 0 of m_EnemyHealth is the template, and CharacterHide relies on that position.
			m_EnemyHealth.Add(HoneoObj.GetComponent<Health>());


			TyoukokuObj.GetComponent<CharacterAI>().enabled = true;
			TyoukokuObj.GetComponent<ChatEvent>().enabled = true;
			TyoukokuObj.GetComponent<CapsuleCollider>().enabled = true;
			TyoukokuObj.GetComponent<CharacterStatus>().m_IsRendered.enabled = true;
			// The two statues form the second list, so they count toward ZouClear, not HoneoClear.
			m_ZouHealth.Add(TyoukokuObj.GetComponent<Health>());

			BronzeObj.GetComponent<CharacterAI>().enabled = true;
			BronzeObj.GetComponent<ChatEvent>().enabled = true;
			BronzeObj.GetComponent<CapsuleCollider>().enabled = true;
			BronzeObj.GetComponent<CharacterStatus>().m_IsRendered.enabled = true;
			BronzeObj.GetComponent<CharacterStatus>().m_IsRendered.AnimatorStop = true;//モーション無効化
			m_ZouHealth.Add(BronzeObj.GetComponent<Health>());

			Transform ParentObj = ParentTrm;
			HoneoObj.SetActive(true);
			ai.Root.SetActive(true);
			for (int i = 0; i < ObjPoint.GetLength(0); i++)
			{
				Debug.Log("Honeo A" + i);

				// The template is reactivated and its view and animator enabled before every
				// clone, so each Instantiate starts from the same active setup.
				HoneoObj.SetActive(true);

				//有効プレハブ
				ai.Root.SetActive(true);
				HoneoObj.GetComponent<CharacterAI>().CharaView(true);

				HoneoObj.GetComponent<Animator>().enabled = true;

				var obj = ObjectPool.Instantiate(HoneoObj, ObjPoint[i].position, q);//出現

				Debug.Log("Honeo B" + i);

				obj.transform.SetParent(ParentObj);
				var cai = obj.GetComponent<CharacterAI>();
				cai.Root.SetActive(true);
				obj.GetComponent<CharacterStatus>().m_IsRendered.enabled = true;

				cai.ResetAI();
				cai.enabled = true;

				Cposition.z += 0.3f;
				m_EnemyHealth.Add(obj.GetComponent<Health>());
				HoneoS.Add(obj);

				Debug.Log("Honeo C" + i);

				// The clone is stopped and seated on the SitObject at its spawn point, so each
				// ObjPoint needs a SitObject and each clone a Sit ability.
				cai.StopMove(true);

				//クッション
				Sit Sit = obj.GetComponent<Sit>();
				Sit.SetSitObject(ObjPoint[i].GetComponent<SitObject>());
				Sit.StartAbility();

				// With n points, spawning takes about n × 0.1 s; eight points take about 0.8 s.
				yield return Wait;
			}

			HoneoObj.GetComponent<CharacterStatus>().m_IsRendered.enabled = true;
			ai.enabled = true;
			// After spawning, the template and Tyoukoku are hidden and both freeze objects'
			// replace triggers are armed; CharacterHide resets those triggers.
			HoneoFreezeObj.SetActive(true);
			HoneoFreezeObj.GetComponent<EnemyReplaceTrigger>().ON = true;
			TyoukokuFreezeObj.GetComponent<EnemyReplaceTrigger>().ON = true;
			HoneoObj.SetActive(false);
			TyoukokuObj.SetActive(false);
			// Turns on the health polling in Update.
			this.enabled = true;
		}
		yield break;
	}

	public void CharacterHide()
	{
		BronzeDoor.GetComponent<Collider>().enabled = false;
		DoorSyodouFuusa.SetActive(true);

		HoneoObj.GetComponent<CharacterAI>().enabled = false;
		TyoukokuObj.GetComponent<CharacterAI>().enabled = false;
		BronzeObj.GetComponent<CharacterAI>().enabled = false;
		SystemManager.Instance.BattleCntAdd(HoneoObj, false);
		SystemManager.Instance.BattleCntAdd(TyoukokuObj, false);
		SystemManager.Instance.BattleCntAdd(BronzeObj, false);

		// Index 0 (HoneoObj) and, at indices 1 and 2, the two statues are respawned; the clones go
		// back to the pool below.
		for (int i = 0; i < m_EnemyHealth.Count; i++)
		{
			// When m_EnemyHealth is empty, as when CharacterHide runs before any show, none of
			// these respawns happen; the statues need at least two and three entries respectively.
			if (i == 0)
			{
				m_EnemyHealth[i].GetComponent<CharacterRespawner>().SpawnLocal(HoneoPoint.position, HoneoPoint.rotation);
			}
			if (i == 1)
			{
				TyoukokuObj.GetComponent<CharacterRespawner>().SpawnLocal(TyoukokuPoint.position, TyoukokuPoint.rotation);
			}
			if (i == 2)
			{
				BronzeObj.GetComponent<CharacterRespawner>().SpawnLocal(BronzePoint.position, BronzePoint.rotation);
			}
		}

		//位置を出現ポイントにワープさせる
		HoneoObj.GetComponent<NavMeshAgent>().Warp(HoneoPoint.position);
		// Warp moves the NavMeshAgent, and the transform is then set as well so that position and
		// rotation match the point.
		HoneoObj.transform.SetPositionAndRotation(HoneoPoint.position, HoneoPoint.rotation);

		TyoukokuObj.GetComponent<NavMeshAgent>().Warp(TyoukokuPoint.position);
		TyoukokuObj.transform.SetPositionAndRotation(TyoukokuPoint.position, TyoukokuPoint.rotation);//出現ポイントの位置をセット

		BronzeObj.GetComponent<NavMeshAgent>().Warp(BronzePoint.position);
		BronzeObj.transform.SetPositionAndRotation(BronzePoint.position, BronzePoint.rotation);//出現ポイントの位置をセット

		HoneoObj.GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("HoneoIdle1", "HoneoIdle1");
		TyoukokuObj.GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("sekkouzo", "sekkouzo");
		BronzeObj.GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("bronz_pose_01", "bronz_pose_01");

		// FreezeAll locks position and rotation, so physics does not move the three bodies once
		// their poses start.
		HoneoObj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		TyoukokuObj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		BronzeObj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		BronzeObj.transform.SetPositionAndRotation(BronzePoint.position, BronzePoint.rotation);//出現ポイントの位置をセット

		// The bronze statue is held in the BronzePose1 action with its NavMesh off, and its
		// collider and render check are disabled again.
		var ai = BronzeObj.GetComponent<CharacterAI>();
		ai.ResetAI();
		ai.NavMeshOFF();
		ai.isActionMode = CharacterAI.ActionMode.BronzePose1;
		ai.ChangeMoveMode(CharacterAI.MoveMode.Action);

		BronzeObj.GetComponent<CapsuleCollider>().enabled = false;
		BronzeObj.GetComponent<CharacterStatus>().m_IsRendered.enabled = false;
		BronzeObj.GetComponent<CharacterStatus>().m_IsRendered.AnimatorStop = false;

		// Clones are removed from the battle count and deactivated before going back to the pool.
		for (int i = 0; i < HoneoS.Count; i++)
		{
			SystemManager.Instance.BattleCntAdd(HoneoS[i], false);
			HoneoS[i].SetActive(false);
			ObjectPool.Destroy(HoneoS[i]);
		}

		HoneoObj.SetActive(false);
		TyoukokuObj.SetActive(false);

		HoneoFreezeObj.GetComponent<EnemyReplaceTrigger>().Reset();
		TyoukokuFreezeObj.GetComponent<EnemyReplaceTrigger>().Reset();

		HoneoS.Clear();
		// The lists are cleared so the next CharacterShow rebuilds them from index 0, with the
		// template first again.
		m_EnemyHealth.Clear();
		m_ZouHealth.Clear();
		BronzeDoor.GetComponent<DoorOpen>().DoorCloseInstant();
		// Update is not disabled here; with empty lists its scans find nothing.
		Showed = false;
	}

	private void Update()
	{


		// Scans run only when SystemManager.FrameCnt is 0 or 15. Each list breaks at its first
		// living entry and clears only if its last index is reached, so an empty list never
		// clears.
		if (SystemManager.FrameCnt == 0 || SystemManager.FrameCnt == 15)
		{
			if(HoneoClear == false)
			{
				for (int i = 0; i < m_EnemyHealth.Count; i++)
				{
					if (m_EnemyHealth[i].CurrentHealth > 0)
					{
						break;
					}

					//全員が死んだらフラグON
					if (i == m_EnemyHealth.Count - 1)
					{
						TrophyManager.Instance.MissionClear(Trophy.ID.Event_Gaikotu);
						HoneoClear = true;
					}
				}
			}

			if (ZouClear == false)
			{
				for (int i = 0; i < m_ZouHealth.Count; i++)
				{
					if (m_ZouHealth[i].CurrentHealth > 0)
					{
						break;
					}

					//全員が死んだらフラグON
					if (i == m_ZouHealth.Count - 1)
					{
						TrophyManager.Instance.MissionClear(Trophy.ID.Event_Zou);
						ZouClear = true;
					}
				}
			}



			//両方クリアで終了
			if(HoneoClear == true && ZouClear == true) 
			{ 
				// Once both missions are recorded, polling stops until CharacterShow enables it
				// again.
				this.enabled = false;
			}
		}
	}

   /// <summary>
   /// Returns the template object itself, not any of its pooled clones.
   /// </summary>
   public GameObject GetHoneoObj()
   {
        return HoneoObj;
   }
}
