/*
 * Culls a character's simulation while its body renderer is off screen and restores it when the
 * renderer is seen again. Awake walks up from the renderer to the Animator's object, caches the
 * physics, navigation, AI and ability components found there, and registers with CharacterStatus.
 * Unity's visibility callbacks then toggle those components, but only while AnimatorStop is set;
 * StartBecame sets it and StopBecame clears it. While hidden, a NavMeshAgent moves the transform
 * directly at a boosted speed and the Rigidbody is frozen. When the renderer is seen again, the
 * saved speed, collider, gravity and controller are put back. Objects flagged isCar just register
 * and track _isRendered.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.AI;
using Opsive.ThirdPersonController;
using UnityEngine.Assertions;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Integrations.EVP;
using RootMotion.FinalIK;

[DisallowMultipleComponent]
public class IsRendered : MonoBehaviour
{
	[Multiline] public string text;
	public bool SpeedDownOnAnimatorStop = true;

	/// <summary>
	/// True while a camera sees the renderer; AnimatorStopAfterStart leaves the character running
	/// when this is already true.
	/// </summary>
	public bool _isRendered;
	/// <summary>
	/// Gates all culling and restoring in the visibility callbacks.
	/// </summary>
	public bool AnimatorStop;
	public bool StopAnimatorAfterStart;
	[SerializeField] public bool DummyReplace;
    [SerializeField] private Animator m_Animator;
	[SerializeField] private RigidbodyCharacterController m_RigidbodyCC;
	private bool RootMotion = true;//初期値を変更する場合、初期値で呼ばれるRootMotion=falseの条件を変更必須
	public bool BoneScriptAnimeON;
	public bool isNavMesh;
	private NavMeshAgent m_NavMeshAgent;
	private NavMeshAgentBridge m_NavMeshAgentBridge;
	private Rigidbody m_Rigidbody;
	private CharacterStatus m_CharaStatus;
	private BoneScriptAnimation m_BoneScriptAnimation;
	private Health m_Health;
	private CapsuleCollider m_CapsureCollider;
	private Swim m_Swim;
	[SerializeField] private GameObject m_Character;
	private CharacterAI m_CharacterAI;
	private bool InVisibleOnStartDummy = true;//初期値を変更する場合、初期値で呼ばれるInVisibleOnStartDummy=falseの条件を変更必須
	private LookAtIK m_LookAtIK;
	private RagdollGenerater m_RagdollGenerater;
	private GameObject Dummy;
	private Vector3 pos;
	private Sit m_Sit;
	private Sleep m_Sleep;
	private Ride m_Ride;
	private Fall m_Fall;
	private DriveEdyVehicle m_Drive;
	/// <summary>
	/// Set on the first restore, so the Fall check and its delayed re-enable run at most once per
	/// component.
	/// </summary>
	private bool FallON;
	/// <summary>
	/// Agent speed saved just before the hidden-state boost and put back when the renderer is seen;
	/// it stays zero until the first hide.
	/// </summary>
	private float SpdBU;
	/// <summary>
	/// Time of the last TrmHosei call, used to space those calls at least 30 seconds apart.
	/// </summary>
	private float TrmHoseiTime;

	public bool isCar;
	private void Awake()
	{
		// Vehicles only register with the parent CharacterStatus and skip every character lookup
		// below.
		if(isCar)
		{
			var status = GetComponentInParent<CharacterStatus>();
			if (status != null) {
				status.SetIsRendered (this);
			}
			return;
		}
		DummyReplace = false;
		if (m_Animator == null) {
			m_Animator = GetComponentInParent<Animator> ();
		}
		if (AnimatorStop || StopAnimatorAfterStart || m_Animator != null)
		{
			// GetComponentInParent skips inactive objects by default, so the parent and
			// grandparent are also tried with GetComponent, which does not skip them.
			if (m_Animator == null) {
				m_Animator = transform.parent.gameObject.GetComponent<Animator> ();
				if (m_Animator == null) {
					m_Animator = transform.parent.parent.gameObject.GetComponent<Animator> ();
				}
			}
			// Everything the visibility callbacks toggle is looked up on the Animator's object,
			// which is treated as the character root.
			if (m_Animator != null) {
				m_RigidbodyCC = m_Animator.gameObject.GetComponent<RigidbodyCharacterController> ();
				if (m_RigidbodyCC != null) {
					RootMotion = m_RigidbodyCC.UseRootMotion;
				}
				m_Character = m_Animator.gameObject;
				m_CharaStatus = m_Animator.gameObject.GetComponent<CharacterStatus> ();
				m_Health = m_Animator.gameObject.GetComponent<Health> ();
				m_Sit = m_Animator.gameObject.GetComponent<Sit> ();
				m_Sleep = m_Animator.gameObject.GetComponent<Sleep> ();
				m_Swim = m_Animator.GetComponent<Swim> ();
				m_Ride = m_Animator.gameObject.GetComponent<Ride> ();
				m_Rigidbody = m_Animator.gameObject.GetComponent<Rigidbody> ();
				m_CapsureCollider = m_Animator.gameObject.GetComponent<CapsuleCollider> ();
				m_BoneScriptAnimation = m_Animator.gameObject.GetComponent<BoneScriptAnimation> ();
				m_NavMeshAgentBridge = m_Animator.gameObject.GetComponent<NavMeshAgentBridge> ();
				m_NavMeshAgent = m_Animator.gameObject.GetComponent<NavMeshAgent> ();
				m_CharacterAI = m_Animator.gameObject.GetComponent<CharacterAI> ();
				m_Drive = m_Animator.gameObject.GetComponent<DriveEdyVehicle> ();
				// isNavMesh is only ever switched on, here and in OnBecameInvisible, never back
				// off.
				if (m_NavMeshAgent != null && m_NavMeshAgent.enabled) {
					isNavMesh = true;
				}
				m_RagdollGenerater = m_Animator.gameObject.GetComponent<RagdollGenerater> ();
				m_LookAtIK = m_Animator.gameObject.GetComponent<LookAtIK> ();
				if (m_CharaStatus) {
					m_CharaStatus.SetIsRendered (this);
				}
				m_Fall = m_Animator.gameObject.GetComponent<Fall>();
			}
		}
		// Reached when no Animator was found or its object has no CharacterStatus; the status is
		// then searched for up the hierarchy instead.
		if (m_CharaStatus == null) {
			//視界に見えない初期生成Enemy対策。SkinnedMeshRenderer Body自動アタッチ未対処
			m_CharaStatus = GetComponentInParent<CharacterStatus>();
		}
		if (m_CharaStatus != null){
			// The renderer this component sits on becomes the status's body mesh; with Sex 1, a
			// sibling named Skirt is also linked when present.
			m_CharaStatus.m_SkinnedMeshBody = GetComponent<SkinnedMeshRenderer>();
			if (m_CharaStatus.Sex == 1) {
				var skirt = m_CharaStatus.m_SkinnedMeshBody.gameObject.transform.parent.Find("Skirt");
				if (skirt != null) {
					m_CharaStatus.m_SkinnedMeshSkirt = skirt.GetComponent<SkinnedMeshRenderer>();
				}
			}
		}//視界に見えない初期生成Enemy対策。SkinnedMeshRenderer Body自動アタッチ未対処
		// Runs two seconds later by name; if the renderer has been seen by then, the character is
		// left running.
		if (StopAnimatorAfterStart) {
			Invoke ("AnimatorStopAfterStart", 2f);
		}
	}

	private void Start()
	{
		if(InVisibleOnStartDummy && DummyReplace)
		{
			Invoke("SetDummyReplace", 0.5f);
		}
	}
	private void AnimatorStopAfterStart()
	{
		if (_isRendered) {
			return;
		}
		if(m_Character!=null)
		EventHandler.ExecuteEvent(m_Character, "OnAllowGameplayInput", false);//操作不能で生成して、2秒後にキャラを使う場合に操作不能のままになる不具合対策
		// Same shutdown as being hidden, except that it ignores AnimatorStop, does not boost the
		// agent, and makes the Rigidbody kinematic instead of freezing it.
		m_Animator.enabled = false;
		if (isNavMesh) {
			m_NavMeshAgentBridge.enabled = false;
			m_Rigidbody.isKinematic = true;
			m_CapsureCollider.enabled = false;
		}
		if (m_RigidbodyCC != null) {
			m_RigidbodyCC.enabled = false;
		}
	}
	/// <summary>
	/// Restores the character as if it had just been seen, then clears AnimatorStop so later
	/// visibility changes leave it running.
	/// </summary>
	public void StopBecame()
	{
		OnBecameVisible ();
		AnimatorStop = false;
	}
	/// <summary>
	/// Re-arms culling; nothing is switched off until the next OnBecameInvisible.
	/// </summary>
	public void StartBecame()
	{
		AnimatorStop = true;
	}
	private void OnBecameVisible()
	{
		// A disabled component ignores becoming visible and leaves _isRendered unchanged, whereas
		// OnBecameInvisible clears it first.
		if (!enabled) {
			return;
		}
		_isRendered = true;
		if (isCar) {
			return;
		}
		// Dead or ragdolled characters are never put back to animation. A dead one is switched to
		// ragdoll unless it is already ragdolled with the Animator off; for example, health 0 and
		// isRagDoll false lead to RagdollON(0).
		if (m_RagdollGenerater != null && m_RagdollGenerater.isRagDoll || m_Health != null && m_Health.CurrentHealth <= 0)
		{
			if (m_Health != null && m_Health.CurrentHealth <= 0 && m_RagdollGenerater != null) {
				if (!m_RagdollGenerater.isRagDoll || m_Animator.enabled) {
					m_RagdollGenerater.RagdollON (0f);
				}
			}
			return;
		}
		if (AnimatorStop)
		{
			m_Animator.enabled = true;
			// The agent drove the transform while hidden; turning updatePosition off and resyncing
			// nextPosition to the character hands the position back to the character.
			if (isNavMesh && m_NavMeshAgent.hasPath) {//バグ対策 && m_NavMeshAgent.hasPath
				m_NavMeshAgent.updatePosition = false;
				m_NavMeshAgent.enabled = true;
				// SpdBU undoes the hidden-state boost; before any hide it is zero and the speed is
				// kept.
				if (SpdBU > 0f) {
					m_NavMeshAgent.speed = SpdBU;
				}
				if(m_NavMeshAgent.hasPath){
				m_NavMeshAgent.nextPosition = m_Character.gameObject.transform.position;
				}
			} else if (isNavMesh && SpdBU > 0f) {
				m_NavMeshAgent.speed = SpdBU;
			}
			if (m_RigidbodyCC != null)
			{
				// The controller restore below is skipped while a BoneScriptAnimation is running.
				if (m_BoneScriptAnimation == null || !m_BoneScriptAnimation.enabled) {//BSA途中終了で死亡、
					bool BSAOFF = (m_Sit != null && m_Sit.IsActive);
					// Root is built by StartMethod on first use, and a hidden Root is reactivated.
					if (m_CharacterAI.Root == null) {
						m_CharacterAI.StartMethod ();
					}
					if (!m_CharacterAI.Root.activeSelf) {
						m_CharacterAI.Root.SetActive (true);
					}
					m_RigidbodyCC.enabled = true;

					if (m_NavMeshAgent != null && m_NavMeshAgent.enabled) {
						m_NavMeshAgentBridge.enabled = true;
					}
					m_Rigidbody.isKinematic = false;
					// The collider stays off only when sitting on a seat whose ColliderON is
					// false.
					if (!(m_Sit != null && m_Sit.IsActive) || m_Sit.m_SitObject.ColliderON) {
						m_CapsureCollider.enabled = true;//BSAでONが推奨
					}
					m_CapsureCollider.isTrigger = false;
					if (!FallON) {//RigidbodyCharacterController稼働中にFallONすると、速度制限に引っ掛かる
						FallON = true;
						// FallON is set on every branch, so this runs once; a disabled Fall is
						// switched on by FallOnInvoke three seconds later.
						if (m_Fall == null) {
							FallON = true;
						}else if (!m_Fall.enabled) {
							FallON = true;
							Invoke("FallOnInvoke",3f);
						}
					}

					// Gravity and constraints are left alone while sitting, riding or sleeping;
					// otherwise the last assignment leaves only FreezeRotation, which clears the
					// position locks applied when hidden.
					if (!BSAOFF) {
						if (!(m_Ride != null && m_Ride.IsActive)) {
							if (!(m_Sleep != null && m_Sleep.IsActive)) {
								if (m_CharacterAI.UseGravity) {
									m_Rigidbody.useGravity = true;
								}
								if (m_CharacterAI.UseGravity) {
									m_Rigidbody.constraints = RigidbodyConstraints.None;
								}
								m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
							}
						}
					}
					//PatorolはNavMesh必須
					if (m_CharacterAI.Patrol) {
						// For example, with the last call at 10 s, a restore at 35 s skips
						// TrmHosei and one at 41 s runs it; ZatudanStart runs on every restore.
						if (TrmHoseiTime + 30f < Time.time) {
							m_CharacterAI.TrmHosei();
							TrmHoseiTime = Time.time;
						}
						m_CharacterAI.ZatudanStart();
					}
					m_CharacterAI.LoopControl = false;
					m_CharacterAI.LoopControlBai = 1;
					return;
				}
			}else if(m_CapsureCollider != null)
			{
				m_CapsureCollider.enabled = true;
				m_Rigidbody.isKinematic = false;
				if (m_CharacterAI != null) {
					m_CharacterAI.LoopControl = false;
					m_CharacterAI.LoopControlBai = 1;
				}
			}
		}
	}
	private void UnLockFreezePositionYInvoke()
	{
		if (m_Rigidbody.constraints == RigidbodyConstraints.FreezePositionY)
		{
			m_Rigidbody.constraints = RigidbodyConstraints.None;
			m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		}
	}
	private bool SetDummyReplace()//いつでも使えるようにSetDummyRepalceに切り分け（CharacterStatusから非描画エネミー自動削除などで使用）
	{
		return false;
	}
	private void OnBecameInvisible()
	{
		_isRendered = false;
		// _isRendered is cleared before these guards, so it stays accurate for disabled components
		// and vehicles; m_Character is null unless set in the Inspector or found by Awake.
		if (!enabled || m_Character == null || isCar) {
			return;
		}
		// The player's character is never culled.
		if (m_Character.CompareTag ("Player")) {
			return;
		}
		if (DummyReplace) {
			// Manhattan distance on the ground plane from SystemManager's Mx/Mz point: offsets of
			// 20 and -15 give 35, which is past the 30 limit.
			float Mx = SystemManager.Instance.Mx - transform.position.x;
			float Mz = SystemManager.Instance.Mz - transform.position.z;
			float Mx_Zure = Mathf.Abs (Mx);
			Mz = Mathf.Abs (Mz);
			if (Mx_Zure + Mz > 30f) {
				if(m_LookAtIK != null){
				m_LookAtIK.enabled = false;
				}
				if (SetDummyReplace()) {
					return;
				}
			}
		}
		if (m_RagdollGenerater != null && m_RagdollGenerater.isRagDoll)
		{
			return;
		}
		if (AnimatorStop) {
			// Also skips culling when this renderer object itself is tagged Player.
			if (CompareTag("Player")) {
				return;
			}
			m_Animator.enabled = false;
			if (m_LookAtIK != null) {
				m_LookAtIK.enabled = false;
			}
			if (m_RigidbodyCC != null) {
				m_RigidbodyCC.enabled = false;
			}
			// Re-checks the agent, since it may have been enabled after Awake.
			if (m_NavMeshAgent != null && m_NavMeshAgent.enabled) {
				isNavMesh = true;
			}
			if (isNavMesh) {
				// Detaching, resyncing nextPosition to this object and re-attaching lets the agent
				// move the transform directly while the controller and bridge are off.
				m_NavMeshAgent.updatePosition = false;
				m_NavMeshAgentBridge.enabled = false;
				m_NavMeshAgent.nextPosition = transform.position;//IsRenderedのRigidbodyCC-OFF＆ActiveOFF！Die(name);
				m_NavMeshAgent.updatePosition = true;
				// The speed is saved, raised to at least 1, multiplied by 4 and capped at 10: 0.5
				// gives 4, 2 gives 8 and 3 gives 10.
				SpdBU = m_NavMeshAgent.speed;
				if (m_NavMeshAgent.speed < 1) {
					m_NavMeshAgent.speed = 1;
				}
				m_NavMeshAgent.speed *= 4f;
				if (m_NavMeshAgent.speed > 10f) {
					m_NavMeshAgent.speed = 10f;
				}
				// A swimming character keeps its physics; otherwise the Rigidbody is stopped and
				// fully frozen so only the agent moves it, and the collider goes off.
				if (m_Swim == null || !m_Swim.IsActive) {
					m_Rigidbody.velocity = Vector3.zero;
					m_Rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
					m_CapsureCollider.enabled = false;
				}
			}
		}
	}
	private void FallOnInvoke()
	{
		// Scheduled once from OnBecameVisible when Fall was disabled; it enables the ability and
		// then calls StopAbility straight after.
		m_Fall.enabled = true;
		m_Fall.StopAbility();
	}
	///<summary>
	/// Log a message to the debugger which is visible within the editor.
	/// </summary>
	/// <param name="message">The string message to log.</param>
	[Conditional("UNITY_EDITOR")]
	[Conditional("DEVELOPMENT_BUILD")]
	private void DebugLog(object message)
	{
		Debug.Log(message);
	}

	///<summary>
	/// Log an error message to the debugger which is visible within the editor.
	/// </summary>
	/// <param name="message">The string message to log.</param>
	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("UNITY_EDITOR")]
	private void DebugLogError(object message)
	{
		Debug.LogError(message);
	}
}
