using UnityEngine.AI;
using UnityEngine;
using Opsive.ThirdPersonController;

public class IsRenderedDummy : MonoBehaviour
{
	public GameObject MobObj;
	public bool _isRendered;
	[SerializeField] private CharacterAI m_CharacterAI;
	private CharacterAI_Time m_AI_time;
	private CharacterAI_Set m_AI_set;
	private Health m_Health;
	private float LastTime;
	private float ElapsedTime;
	[SerializeField] private int isPatroled;

	public bool PatrolEnd;
	public CharacterAI.MoveMode isMoveMode;
	public CharacterAI.ActionMode isActionMode;
	public CharacterAI_Time.NextMove[] watch_nextMove;
	public CharacterAI.ActionMode isActionModeBU = CharacterAI.ActionMode.None;

	public void PositionUpdate()
	{
		// AI components are fetched from MobObj on the first call; without a CharacterAI the call
		// does nothing.
		if (m_CharacterAI == null) {
			m_CharacterAI = MobObj.GetComponent<CharacterAI> ();
			if (m_CharacterAI == null) {
				Debug.LogError ("Dummy AI取得失敗" + MobObj.name);
				return;
			}
			m_AI_time = MobObj.GetComponent<CharacterAI_Time> ();
			m_AI_set = MobObj.GetComponent<CharacterAI_Set> ();
			m_Health = MobObj.GetComponent<Health> ();
			if (m_AI_time != null) {
			watch_nextMove = m_AI_time.GetNextMove ();
			}
		}
		if (m_Health.CurrentHealth <= 0) {
			return;
		}
		// ElapsedTime covers the gap since the previous call or OnEnable; for example, 0.5 s at
		// Speed 1 moves up to 5 units toward Agent_Target.
		ElapsedTime = Time.time - LastTime;
		LastTimeUpdate();
		//パトロール(NavMesh移動のみ)
		if (m_CharacterAI.Patrol && !m_CharacterAI.PatrolEnd){
			if (m_CharacterAI.Agent_Target == null) {
				return;
			}
			Vector3 Target = Vector3.MoveTowards(transform.position,m_CharacterAI.Agent_Target.position , ElapsedTime * m_CharacterAI.Speed * 10);
			transform.position = Target;
			Debug.Log("Dummy transform.position="+transform.position+m_CharacterAI.name+" ElapsedTime"+ ElapsedTime);
			// This is a squared distance, so a value under 1 means within one unit of the target.
			float Rytoi = (transform.position - m_CharacterAI.Agent_Target.position).sqrMagnitude;
			if (m_CharacterAI.isPatrolMode == CharacterAI.PatrolMode.NavMesh) {//正規
				if (Rytoi < 1f) {
					m_CharacterAI.isPatroled++;
					bool b = false;//End||NoElement
					// Patrol wraps or ends when the index runs past the array or reaches a null
					// slot; PatrolLoop restarts at point 0.
					if (m_CharacterAI.PatrolPoint.GetLength (0) <= m_CharacterAI.isPatroled) {
						b = true;
					} else if (m_CharacterAI.PatrolPoint [m_CharacterAI.isPatroled] == null) {
						b = true;
					}
					if (b) {
						if (m_CharacterAI.PatrolLoop) {//Roop
							m_CharacterAI.isPatroled = 0;
						} else {//End
							m_CharacterAI.PatrolEnd = true;
							m_CharacterAI.MoveComplite = true;
							m_CharacterAI.Patrol = false;
							m_CharacterAI.isMoveMode = CharacterAI.MoveMode.None;
						}
					}
					if (!m_CharacterAI.PatrolEnd) {
						m_CharacterAI.Agent_Target = m_CharacterAI.PatrolPoint [m_CharacterAI.isPatroled];
					}
				}
			}
		}

		// Copies the AI's state into this component; isActionModeBU is the value OnBecameVisible
		// replays.
		isMoveMode = m_CharacterAI.isMoveMode;
		isActionMode = m_CharacterAI.isActionMode;
		isPatroled = m_CharacterAI.isPatroled;
		isActionModeBU = isActionMode;


		m_CharacterAI.CheckComplite ();
		if (m_AI_time != null) {
			m_AI_time.Next (false);
			watch_nextMove = m_AI_time.GetNextMove ();
		}

	}
	public void LastTimeUpdate()
	{
		LastTime = Time.time;//フレーム前回との差分追加で移動
	}
	private void OnEnable()
	{
		// Resets the clock so that time spent disabled is not turned into movement.
		LastTimeUpdate();
	}
	private void OnBecameVisible()
	{
		_isRendered = true;
		MobObj.transform.position = transform.position;
		MobObj.SetActive(true);
		Debug.Log("isActionModeBU="+isActionModeBU+" "+name);
		//ダミー期間中アクション
		if (isActionModeBU != CharacterAI.ActionMode.None && m_CharacterAI != null) {
			MobObj.GetComponent<CharacterAI>().ActionCheck (isActionModeBU, false);
		}
		gameObject.SetActive(false);

	}
	private void OnBecameInvisible()
	{
		_isRendered = false;
	}
}
