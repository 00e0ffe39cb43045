/*
 * Runs a timed pest event in a shop area. CharacterBeginCheck is called from outside: it starts
 * the CharacterShow coroutine when the player is inside the area during the event window, and
 * calls CharacterHide when the player is inside but the window has passed. CharacterShow clones
 * GaObj Max times through ObjectPool, collects their Health components, disables the shop destroy
 * triggers and swaps the clerk's greeting. Update runs only while this component is enabled; it
 * polls those Health values and records the mission clear once every one is at zero.
 */
using Opsive.ThirdPersonController;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GaAI_GotoPoints : MonoBehaviour
{
	public GameObject GaObj;//GaPrefab
	public Transform GaParentTrm;
	public Transform[] PosTen;

	public Transform[] PosKabe1;
	public Transform[] PosKabe2;
	public Transform[] PosKabe3;
	public Transform[] PosKabe4;
	public static GaAI_GotoPoints Instance;

	[SerializeField] private List<Health> m_Health = new List<Health>();

	[SerializeField] private int Max = 10;
	[SerializeField] private ShopDestroyTrigger[] mShopDestroyTrigger;
	[SerializeField] public bool GameClear;

	[SerializeField] private GameObject Clerk;
	private List<GameObject> GaS = new List<GameObject>();

	public bool Showed;
	public string AisatuBU;

	private void Awake()
	{
		Instance = this;
	}

	public void CharacterBeginCheck()
	{
		// All bounds are exclusive, and the player must be within them for either branch to run,
		// so outside the area nothing is shown or hidden.
		if (SystemManager.Instance.Mx > -18.4f &&
			SystemManager.Instance.My > -1f &&
			SystemManager.Instance.Mz > -46.1f &&
			SystemManager.Instance.Mx < 24f &&
			SystemManager.Instance.Mz < 2.5)//イベントエリア内
		{
			// GameTime counts seconds of the day: 55800 = 15.5 × 3600 and 61200 = 17 × 3600.
			if (SystemManager.Instance.GameTime > 55800 && SystemManager.Instance.GameTime < 61200)//15:30 - 17:00
			{
				if (!Showed)
				{
					StartCoroutine(CharacterShow());
				}
			}
			else//イベント時間外
			{
				if (Showed)
				{
					CharacterHide();
				}
			}
		}
	}

	public IEnumerator CharacterShow()
	{

		if (!SystemManager.Instance.CharacterEnemy.activeSelf)
		{
			yield break;
		}

		if (!TrophyManager.Instance.MissionCheck(Trophy.ID.Event_Ga))
		{
			SystemManager.Instance.ShowEventNotice(SingletonMonoBehaviour<Localize>.Instance.FindEvent("コンビニで蛾が大量発生！") + "\n15:30-17:00");
		}

		// This is set before the first yield, so later checks do not start a second coroutine
		// while spawning is still under way.
		Showed = true;
		for (int i = 0; i < mShopDestroyTrigger.GetLength(0); i++)
		{
			mShopDestroyTrigger[i].enabled = false;
		}
		// The current greeting is backed up so that CharacterHide or AisatuResetInvoke can put it
		// back.
		AisatuBU = Clerk.GetComponent<ChatEvent>().str_Aisatu;
		Clerk.GetComponent<ChatEvent>().str_Aisatu = "ガがいっぱいで大変！";
		Vector3 Cposition = new Vector3();
		Quaternion q = Quaternion.identity;
		if (GaObj != null)
		{
			Cposition = GaObj.transform.position;
			// The template's own Health is in the list too, so it must also reach zero before
			// Update records the clear.
			m_Health.Add(GaObj.GetComponent<Health>());
			Transform ParentObj = GaParentTrm;
			for (int i = 0; i < Max; i++)
			{
				// Each clone spawns 0.3 further along z than the last; with Max 10 they span 2.7
				// units from the template, one per second.
				var obj = ObjectPool.Instantiate(GaObj, Cposition, q);//出現
				obj.GetComponent<GaAI_Conveni>().Reset();
				obj.transform.SetParent(ParentObj);
				//オブジェクトを移動
				Cposition.z += 0.3f;
				m_Health.Add(obj.GetComponent<Health>());
				
				GaS.Add(obj);

				yield return new WaitForSeconds(1);//セットするごとに1秒待つ
			}
			// Polling in Update starts only once all clones exist.
			this.enabled = true;
		}
		yield break;
	}

	public void CharacterHide()
	{
		for (int i = 0; i < GaS.Count; i++)
		{
			ObjectPool.Destroy(GaS[i]);
		}
		GaS.Clear();
		m_Health.Clear();

		Clerk.GetComponent<ChatEvent>().str_Aisatu = AisatuBU;
		for (int i = 0; i < mShopDestroyTrigger.GetLength(0); i++)
		{
			mShopDestroyTrigger[i].enabled = true;
		}
		Showed = false;
		this.enabled = false;
	}

	private void Update()
	{
		if(SystemManager.FrameCnt == 2 || SystemManager.FrameCnt == 17)
		{
			if(GameClear == false)
			{
				// The loop breaks at the first living entry, and the clear is reached only when
				// index Count-1 is dead after all earlier ones. For example, healths 0,0,5 break
				// at index 2, and an empty list never clears.
				for (int i = 0; i < m_Health.Count; i++)
				{
					if (m_Health[i].CurrentHealth > 0)
					{
						break;
					}

					//全員が死んだらクリア
					if (i == m_Health.Count - 1)
					{
						TrophyManager.Instance.MissionClear(Trophy.ID.Event_Ga);
						GameClear = true;
						this.enabled = false;

						if(Clerk != null)
						{
							// The original greeting returns three seconds later, after the
							// thank-you chat below has been shown.
							Invoke(nameof(AisatuResetInvoke), 3);
							Clerk.GetComponent<CharacterStatus>().AddLike(SystemManager.Instance.m_CharacterStatus.ID,50);//自分を50上げる
							Clerk.GetComponent<ChatEvent>().Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("Oh!Thank you so, so much!"), 10);
							Clerk.GetComponent<CharacterStatus>().SetShapeSmile(0);//笑顔
							for (int j = 0; j < mShopDestroyTrigger.GetLength(0); j++)
							{
								mShopDestroyTrigger[j].enabled = true;
							}
						}

						break;
					}
				}
			}
		}
	}

	private void AisatuResetInvoke()
	{
		Clerk.GetComponent<ChatEvent>().str_Aisatu = AisatuBU;
	}
}
