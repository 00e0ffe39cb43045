/*
 * Runs one character's behaviour as two state machines ticked from FixedUpdate: MoveMode decides
 * how it travels (patrol points, NavMesh or direct Goto steering, chase, attack, defend, flee),
 * and ActionMode decides what it does on arrival (sitting, animations, props, outfit swaps,
 * talking, turning). Characters far from the player are hidden and throttled, so they update only
 * on their own frame slot and jump between patrol points. A finished step goes through
 * CheckComplite, which either promotes the queued nextMoveMode or nextActionMode or hands control
 * back to CharacterAI_Time for its next step. Trigger callbacks, OnDamage and AlertCol fill the
 * attacker list that Attack, Chase, Defend and Runaway act on.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using RootMotion.FinalIK;
using Photon.Pun;
using Opsive.ThirdPersonController.Integration.FinalIK;
using Opsive.ThirdPersonController.Achievement;
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Integrations.EVP;

/// <summary>
/// RequireComponent makes Unity add the NavMeshAgent, CharacterStatus, NavMeshAgentBridge and
/// ChatEvent alongside this script, so Awake and the movement code read those four without null
/// checks.
/// </summary>
[RequireComponent (typeof(UnityEngine.AI.NavMeshAgent))]
[RequireComponent (typeof(CharacterStatus))]
[RequireComponent (typeof(Opsive.ThirdPersonController.NavMeshAgentBridge))]
[RequireComponent (typeof(ChatEvent))]
[DisallowMultipleComponent]
public class CharacterAI : MonoBehaviour, IPunObservable
{
	/// <summary>
	/// OnDamage invokes m_Event with argument 0 on a hit that leaves health above zero, but only
	/// when EventOnDamage is set.
	/// </summary>
	[SerializeField] EventSelect	m_Event;
	/// <summary>
	/// OnDamage invokes m_EventDeath with argument 0 on a hit that finds health already at or below
	/// zero, but only when EventOnDeath is set.
	/// </summary>
	[SerializeField] EventSelect	m_EventDeath;
	[SerializeField] bool			EventOnDamage;
	[SerializeField] bool			EventOnDeath;
	/// <summary>
	/// When true, Goto, AllMove and Defend show their progress as chat bubbles above the character
	/// through m_chatEvent.
	/// </summary>
	bool							GotoLogON=false;
	bool							isConfuse=false;
	float							ConfuseCnt=0f;
	/// <summary>
	/// Room used to pick a seat through ChairManager.IDCheck. It is set by GetRoomFromAITitle or by
	/// the Sit action's scan of patrol point names. ResetAI does not clear it, so a later
	/// SitSeatAuto keeps an older room when no title matches.
	/// </summary>
	public Room						isRoom;
	
	/// <summary>
	/// FixedUpdate acts on these values in three places: Runaway, Goumon_Kousoku, Itagaki,
	/// GotoSeatAuto, SitClubSeat, SitMySeat and GotoHome at the top of the tick; Defend, Attack,
	/// Chase, Goto, Return, Runaway and Idle in the branch taken when Patrol is off; Action, Chase,
	/// Defend and PathMotion when queued in nextMoveMode.
	/// </summary>
	public enum MoveMode{
		None,
		Idle,
		Sleep,
		Die,
		Seach,
		Chase,
		Attack,
		Goto,
		Defend,
		Guard,
		PathMotion,
		Return,
		Action,
		Itagaki,
		Goumon_Kousoku,
		SitMySeat,
		Runaway,
		GotoSeatAuto,
		Pannic,
		Stop,
		GotoHome,
		GotoClub,
		SitClubSeat,
	}
	/// <summary>
	/// ActionCheck runs with isActionMode on every processed tick. Most branches clear the mode and
	/// call CheckComplite at once, while turning, talking, horse and cooking checks stay set and
	/// repeat until their own end condition is met.
	/// </summary>
	public enum ActionMode{
		Stand,
		Sleep,
		Sit,
		Eat,
		Drink,
		Kiss,
		ShakeHands,
		Dance1,
		None,
		TalkNoGestures,
		Talk1,
		LookAt,
		RotateToTarget,
		RotateToTargetRotation,
		SleepDiss,
		ChangeSwim,
		ChangeGym,
		ChangeDougi,
		ChangeKendou,
		ChangeKyudou,
		ChangeTaisougi,
		ChangeSoccer,
		ChangeBasket,
		ChangeTennis,
		ChangeBaseBall,
		ChangeVolleyball,
		ChangeKickBoxing,
		ChangeSchoolWear1,
		ChangeBallet,
		ObjVisible,
		ObjVisibleAll,
		ObjUnVisible,
		ObjUnVisibleAll,
		DanceRotate,
		ResetAbility,
		UnVisibleMe,
		PC01,
		PC02,
		PC03,
		RotateN,
		RotateE,
		RotateS,
		RotateW,
		KabanOku,
		KabanToru,
		ColliderOff,
		ItagakiRemoveKokugo,
		ItagakiRemoveEigo,
		ItagakiRemoveSugaku,
		ItagakiRemoveAll,
		BaskeDribble1,
		BaskeDribble2,
		BaskeDribble3,
		BaseBall1,
		BaseBall2,
		BaseBall3,
		Tennis1,
		Tennis2,
		Tennis3,
		GetGotoSchool,
		GetSchool,
		GetLunch,
		GetAfterSchool,
		VisibleMe,
		CheckAnkouClear,
		AnkouReset,
		AnkouCookSet,
		CheckEatKateika,
		SitNote,
		SitSleep,
		SitCheek,
		SitActionRandom,
		SitEatRandom,
		StopGenericAnime,
		Eat01,
		Eat02,
		Eat03,
		Eat04,
		Eat05,
		Eat_stand,
		Eat_standLoop,
		Drink_stand,
		Drink_standLoop,
		SearchHorse,
		ReadBook,
		RideHorse,
		SekkouzoPose,
		ChangeRikujo,
		GestureTalk1,
		BronzePose1,
		BronzePose2,
		Dancing,
		LookAtPlayer,
		TalkArmUp,
		TalkFrustrated,
		SetTargetPlayer,
		HoneoPose1,
		Ducking,
		CheckTrophy,
		Talk2HandsHip,
		TalkChangeAisatu,
		Danberu,
		ChangeAisatsu_AfterSchool,
		RotateN_Instant,
		RotateE_Instant,
		RotateS_Instant,
		RotateW_Instant,
		TakoyakiMake,
	}
	/// <summary>
	/// Passed to CharacterAI_Time.Next on the first step and then cleared. StartMethod does this
	/// when MobAItimeLoad is set, otherwise the first per-slot tick in FixedUpdate does.
	/// </summary>
	public bool SkipStart=true;
	/// <summary>
	/// Title of the current CharacterAI_Time entry. SitSeatAuto scans it for room keywords, and the
	/// CheckTrophy action parses it with Enum.Parse as a Trophy.ID, which throws unless it names an
	/// enum member exactly.
	/// </summary>
	public string AItitle = string.Empty;
	public MoveMode isMoveMode;
	public enum PurposeMode{
		Defender,
		Attacker,
		Catcher,
		ShopMember,
		Teacher,
		Student,
		People,
		Patroller,
		None,
		Police,
	}
	public PurposeMode isPurposeMode = PurposeMode.Student;
	/// <summary>
	/// Purpose saved by DefendStart before it switches to Defender; ChangeMoveMode(Runaway)
	/// restores it when the defended character is dropped, unless it is still None.
	/// </summary>
	public PurposeMode PurposeModeOriginal = PurposeMode.None;
	public PurposeMode nextPurposeMode = PurposeMode.None;
	/// <summary>
	/// Move waiting to start; CheckComplite hands it to ChangeMoveMode once the current step
	/// completes, and FixedUpdate promotes Action, Chase, Defend and PathMotion under their own
	/// conditions.
	/// </summary>
	public MoveMode nextMoveMode;
	public Transform nextTarget;
	/// <summary>
	/// Seconds waitcnt must exceed before Attack acts on a tick; Attack sets it to 0.5 after each
	/// successful item use, so the pause after the first shot or swing may differ from the starting
	/// value.
	/// </summary>
	public float AttackWait=0.3f;
	/// <summary>
	/// When false, CharaView leaves Rigidbody.isKinematic and useGravity as they are when showing
	/// or hiding the character.
	/// </summary>
	public bool UseGravity = true;
	/// <summary>
	/// When false, OnDamage stops after firing events if both this character and the attacker are
	/// tagged Enemy, so enemies do not retaliate against or flee from each other.
	/// </summary>
	public bool FriendlyFire = true;
	public ActionMode isActionMode=ActionMode.None;
	public ActionMode nextActionMode=ActionMode.None;
	public MoveMode MoveModeOriginal;
	public bool MobAItimeLoad;
	private HumanBodyBones HeadBone = HumanBodyBones.Head;
	private HumanBodyBones ChestBone =  HumanBodyBones.Chest;
	public int iID;
	/// <summary>
	/// Seconds spent in Chase since the last moving attack; once past 2, AllMove lets an armed
	/// chaser call Attack while still running, then resets it.
	/// </summary>
	private float AttackOnMovingCnt=0;

	/// <summary>
	/// A sniper keeps the player as fallback target in AttackerCheck, uses the camera far clip
	/// plane as its culling radius, chases only past a squared distance of 3000, and holds fire
	/// when a Default-layer hit lies within 3 units ahead.
	/// </summary>
	public bool isSniper=false;

	public SitObject SitEventObj;
	public SleepObject SleepEventObj;
	/// <summary>
	/// DefendHuman with DefendCharacter means the character follows and protects that object;
	/// DefendPoint, when set, replaces it as the Return destination in ChangeMoveMode.
	/// </summary>
	public bool DefendHuman=false;
	public GameObject DefendCharacter;
    public Transform DefendPoint;
    /// <summary>
    /// Cleared by OnTriggerExitMiddle when the defended character leaves the middle trigger, which
    /// lets Defend queue a new Defend move toward it; while true, Defend turns to fighting the
    /// first attacker instead.
    /// </summary>
    public bool DefendReturned=false;
	
	/// <summary>
	/// With Patrol on, FixedUpdate walks PatrolPoint and returns before the non-patrol modes, the
	/// nextMoveMode handling and ActionCheck, so none of those run until the patrol ends.
	/// </summary>
	public bool Patrol = false;
	public bool PatrolLoop = true;
	/// <summary>
	/// Point steers straight at each point without the agent, NavMesh uses the agent, NavMeshRandom
	/// is turned into NavMesh on the first patrol tick after choosing one random point, and Path
	/// and PointRandom get no branch of their own in this class.
	/// </summary>
	public PatrolMode isPatrolMode = PatrolMode.NavMesh;
	public enum PatrolMode { Point, NavMesh, Path, PointRandom, NavMeshRandom };
	public Transform[] PatrolPoint;
	/// <summary>
	/// Index of the patrol point being approached; -1 means not started, and the next patrol tick
	/// moves it to 0. Past the last index or on a null entry the patrol either loops to 0 or ends.
	/// </summary>
	[SerializeField]
	public int isPatroled = -1;
	public float PatrolWait = 0f;
	float PatrolCnt = 0f;
	/// <summary>
	/// Set when a non-looping patrol runs past its last point; ResetPatrol clears it together with
	/// isPatroled and MoveComplite.
	/// </summary>
	[SerializeField]
	public bool PatrolEnd = false;
    SWS.splineMove m_spmove;
	Opsive.ThirdPersonController.NavMeshAgentBridge m_naveMeshAgentBridge;
	UnityEngine.AI.NavMeshAgent m_Agent;	
	private Animator m_Animator;
    private RigidbodyCharacterController m_RigidbodyCC;
	Rigidbody m_Rigidbody;
    private CapsuleCollider m_CapsuleCollider;
	[HideInInspector] public Health m_Health;
	/// <summary>
	/// Keys run from 1 at time 0 down to 0.25 at time 1; the steering code samples it at one minus
	/// the squared distance to the target.
	/// </summary>
	[SerializeField] protected AnimationCurve m_ArriveRampDownCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.25f));
	/// <summary>
	/// Scales steering input and direct MoveTowards steps. Awake adds 0.01 per CharacterStatus ID,
	/// so with the default 0.5 a character with ID 20 moves at 0.7.
	/// </summary>
	[SerializeField]public float Speed=0.5f;
	/// <summary>
	/// Itagaki keeps the speed in effect before it zeroes Speed on arrival, then raises Speed by
	/// 0.1 per tick until it is back at this value.
	/// </summary>
	float Speedtmp=0.5f;
	public bool CompliteNext =true;
	public float  chatDistance=4.0f;
	/// <summary>
	/// Lines spoken in order by the talk actions, each looked up through Localize.FindChat;
	/// TalkChangeAisatu copies entry 0 into the greeting instead.
	/// </summary>
	public string[] chatstr;
	LookAtIK	m_LookAtIK;
	FinalIKControllerBridge m_FinalIKControllerBridge;
	BoneScriptAnimation m_BoneScriptAnimation;
	Transform CharacterChestT=null;
	[SerializeField] Place NowPlace;
    
	public enum Place{
		None,
		Kyositu1_1,
		Kyositu1_2,
		Kyositu2_1,
		Kyositu2_2,
		Kyositu3_1,
		Kyositu3_2,
	}
	public enum Room{
		None,
		Class1_1,
		Class1_2,
		Class2_1,
		Class2_2,
		Class3_1,
		Class3_2,
		Ongaku,
		Bijutsu,
		Rika,
		Kateika,
		PC,
		Tosyo,
		Ground,
		Takkyu,
		TaiikuKan,
		Tennis,
		Pool,
		Classroom,
	}
	[SerializeField] CharacterStatus m_CharacterStatus;
	/// <summary>
	/// Seconds since Attack last acted; Attack does its work when this exceeds AttackWait and
	/// resets it to 0, and AllMove sets it past AttackWait to force an immediate attack.
	/// </summary>
	[SerializeField] private float waitcnt=0;
	/// <summary>
	/// Current destination or opponent, shared by patrol, Goto, AllMove, Attack, the rotation
	/// actions and Runaway; many branches read its position without a null check, so those modes
	/// need it set.
	/// </summary>
	public Transform Agent_Target;
	/// <summary>
	/// AllMove calls SetDestination again only when Agent_Target has moved away from this cached
	/// position or the current path has no corners.
	/// </summary>
	Vector3 Agent_TargetPosOld;
	/// <summary>
	/// Up to four attackers, newest first; AttackerAdd shifts the others down and drops the oldest,
	/// and Attack, Defend and AttackerCheck act on slot 0.
	/// </summary>
	[SerializeField]
	private GameObject[] m_Attacker = new GameObject[4];
	Collider hitCol;
	float StopAnimatorCnt;
	[SerializeField] bool Initialized;

	private bool BoneScriptAnimeAttached = false;

	ChatEvent m_chatEvent;
	/// <summary>
	/// Degrees per tick turned by RotateN, RotateE, RotateS and RotateW; always set to -4 before
	/// use, so those actions always turn the same way.
	/// </summary>
	private float RotateAdd=-4;

    /// <summary>
    /// Seconds accumulated while Attack waits between actions; a queued Chase or Defend can
    /// override Attack once it reaches 6, and Defend treats 5 the same way.
    /// </summary>
    [SerializeField] private float AttackTime = 0;
    /// <summary>
    /// Snapshot used by SamePositionCheck and AllMove to tell whether the character has moved more
    /// than 1 unit (x plus z) over the last interval.
    /// </summary>
    Vector3 PositionSame;
    float TimePositionSame = 0;

	/// <summary>
	/// Props fetched from DeskObjManager for the current action; WillDestroyObjReset returns each
	/// to ObjectPool and empties the list, which SleepDiss and DefendStart trigger.
	/// </summary>
	List<GameObject> WillDestoryObj = new List<GameObject>();
	
	float distance;
	Transform m_Transform;
	/// <summary>
	/// Set by OnTriggerEnterSmall when a Return move touches a Point-tagged trigger at
	/// Agent_Target's exact position; a queued PathMotion starts only while it is true.
	/// </summary>
	[SerializeField] private bool NavReturned=false;
	public GameObject[] GameObjects;
	/// <summary>
	/// Set when a non-looping patrol or an Itagaki run finishes; a queued Action move is promoted
	/// only after it is true.
	/// </summary>
	[SerializeField] public bool MoveComplite = false;//目的移動完了
	public int ChatCnt=0;
	/// <summary>
	/// Seconds until the next talk line; talk actions decrease it by deltaTime times LoopControlBai
	/// and speak when it reaches zero.
	/// </summary>
	private float ChatWait=0;

	/// <summary>
	/// Inspector mirrors of the NavMeshAgent state, refreshed on each processed tick; with
	/// Nav_DrawPath on, a LineRenderer is added on first need and redrawn whenever the agent's path
	/// object changes.
	/// </summary>
	[SerializeField] private bool	Nav_DrawPath=false;
	[SerializeField] private bool	Nav_PathPending=false;
	[SerializeField] private bool	Nav_HasPath=false;
	[SerializeField] private NavMeshPathStatus	Nav_pathStatus;
	[SerializeField] private bool	Nav_UpdatePos=false;
	[SerializeField] private int	Nav_Corners=0;
	private UnityEngine.AI.NavMeshPath Nav_Path=null;
    private LineRenderer      line;
	[SerializeField] private Vector3	Nav_NextPos;
	
	/// <summary>
	/// -1 until a talk action runs; then 1 or 0 records whether ChatEvent.ComeNearTalk was on
	/// before talking switched it off, so ComeNearTalkReset can put it back.
	/// </summary>
	int ComeNearTalk_Original=-1;
	/// <summary>
	/// Set by DefendStart; the next patrol start consumes it and forces NavMesh patrol mode.
	/// </summary>
	public bool NavMeshFlag = false;
	/// <summary>
	/// Scratch object created in StartMethod; RotateToTarget copies this transform's pose into it
	/// and turns it toward the target to get the goal rotation.
	/// </summary>
	private GameObject tmptrm=null;
	CharacterAI_Time  m_CharacterAI_Time;

	public Opsive.ThirdPersonController.Abilities.Sit m_Sit;
	public Opsive.ThirdPersonController.Abilities.Sleep m_Sleep;
	/// <summary>
	/// Cycles through 0..m_MaxCharacter; hunger, eating and CharacterAI_Time steps run only on the
	/// tick where it equals this character's ID, so different IDs do that work on different ticks.
	/// </summary>
	int frameCnt=0;
	/// <summary>
	/// Ticks to skip entirely at the top of FixedUpdate.
	/// </summary>
	public int loopWait=0;
	/// <summary>
	/// Throttled mode for unseen characters. While on, FixedUpdate returns early except on this
	/// ID's frame slot or when LoopControlNum counts down from 150 to 0, and LoopControlBai is 150
	/// instead of 1 so direct moves and chat timers advance 150 times as far on the ticks that do
	/// run.
	/// </summary>
	public bool LoopControl=false;
	private static int LoopControlMax = 150;
	private int LoopControlNum=LoopControlMax;
	public int LoopControlBai=LoopControlMax;
	private RagdollGenerater m_RagdollGenerater;
    private Opsive.ThirdPersonController.Abilities.Generic m_Generic;
	/// <summary>
	/// Patrol index saved for ItagakiInvoke, which runs one second later and cannot take an
	/// argument.
	/// </summary>
	private int ItagakiNum;

	/// <summary>
	/// Shared result buffer for AlertCol, SitSearchCol, SleepSearchCol and SearchFriendMob; it is
	/// created on first use, and overlaps beyond 100 colliders are dropped by
	/// OverlapSphereNonAlloc.
	/// </summary>
	private Collider[] Colbuffer = null;
    private const int MaxBuffer = 100;
	float WaitTimeTest=0;

	/// <summary>
	/// Own seat, taken from CharacterStatus.MySeat in Awake or SitMySeat, set by the KabanOku
	/// overload, and replaced by SitSeatAuto when the room is Classroom; the bag is parked on it.
	/// </summary>
	SitObject m_MySeat=null;
	public SitObject m_SittingSeat=null;
	/// <summary>
	/// Set when a Sit action leaves the Sit ability active; ChangeMoveMode clears it for every mode
	/// except Action, and SitRestore sits the character again on re-enable while it is set.
	/// </summary>
	[SerializeField]
	public bool SitFlag=false;
	/// <summary>
	/// While set, OnTriggerEnter turns the capsule into a kinematic trigger on contact via
	/// ActiveCol(false), letting the character pass colliders on its way to a seat.
	/// </summary>
	public bool SitDisableColFlag=false;
	Transform KabanTrm=null;

	/// <summary>
	/// Seconds during which FixedUpdate only stops movement and returns; Eat and Drink set it to 3.
	/// </summary>
	[HideInInspector]
	public float StopTalkWait=0;
	

	int m_MaxCharacter;
    /// <summary>
    /// Character object that was active before an outfit change. Each Change action sets it to this
    /// object when empty, DeepCopy carries it to the copy, and restoring calls ChangeCloth with it
    /// and tells its CharacterAI to run SleepDiss.
    /// </summary>
    GameObject RestoreCloth=null;
	[SerializeField]
	public bool isClothChanged=false;

	AIAgent m_AIAgent;
	CharacterIK m_CharacterIK;
	Inventory m_Inventory;
	Collider MeleeWeaponCol=null;

	/// <summary>
	/// Set on entering a WalkStop-tagged trigger unless attacking, chasing, panicking or fleeing;
	/// while set FixedUpdate only stops movement. Leaving the trigger, RunawayStart and
	/// AlertReceive clear it.
	/// </summary>
	bool WalkStop=false;
	Vector3 pos;
	[SerializeField]
	public GameObject Mesh;
	[SerializeField]
	public GameObject Root;

	/// <summary>
	/// False until Runaway's first tick has chosen a destination; ChangeMoveMode clears it, so each
	/// new Runaway entry runs that setup again.
	/// </summary>
	private bool RunawayStartFlag=false;
	private bool RunawayEndFlag=false;
	/// <summary>
	/// When true, FixedUpdate skips distance culling and throttling for this character.
	/// </summary>
	public bool VisibleAlways=false;

	IsRendered m_IsRendered;

    /// <summary>
    /// WakeupTime is set in StartMethod to 25200 plus a random 0 to 299; WakeupPos is the HomePoint
    /// local position or the start position when that is zero.
    /// </summary>
    public bool WakeupON=false;
	private bool isDied=false;
	public float WakeupTime = 0f;
	public Vector3 WakeupPos;
    public int WakeupDay=0;
	/// <summary>
	/// Ticks left in which AllMove keeps steering with Goto without rechecking line of sight; it is
	/// set to 10 when a clear line of sight starts a Goto run and decremented each time.
	/// </summary>
	bool GotoNoNavMesh=false;
    int GotoCnt=0;
	
	public bool ShootableWeaponFlag=false;
	public bool MeleeWeaponFlag=false;
	public bool HasWeapon=false;
    /// <summary>
    /// Lets AllMove call HasWeaponCheck only once during Chase; OnDamage and AlertReceive call it
    /// every time.
    /// </summary>
    bool HasWeaponChecked=false;

	[SerializeField]private bool isCarDrive=false;

	ControlFreak2Input m_cf2input;
	/// <summary>
	/// While true, the per-slot hunger and eating work in FixedUpdate is skipped; Ducking and
	/// TakoyakiMake set it and DuckingOFF clears it.
	/// </summary>
	public bool isDucking=false;
	GameObject m_ParticleHeart;
	GameObject m_ParticleAnger;
	GameObject m_ParticleFun;
	GameObject m_ParticleZZZ;
	GameObject m_ParticleBlush;
	/// <summary>
	/// True when a ControlFreak2Input component exists; such a character skips OnEnable restoring,
	/// uses a different bag offset, and eats or drinks only while EatFlag is set.
	/// </summary>
	public bool isPlayerChara=false;
	Fall m_Fall;
	/// <summary>
	/// Hints that the defended character is driving, sitting, sleeping or ordering; Defend follows
	/// into the vehicle, seat or bed while set, and ChangeMoveMode(Defend) clears all four.
	/// </summary>
	public bool isDefendCharaDrive=false;
	public bool isDefendCharaSit=false;
	public bool isDefendCharaSleep=false;
	public bool isDefendCharaOrder=false;
	public bool isSleepDiss=false;
	/// <summary>
	/// Set by OnDisable; OnEnable restores patrol, seat and dance state only when this is true.
	/// </summary>
	public bool Disabled=false;
	/// <summary>
	/// Value from ChairManager.GetID; TrmHosei turns 1 to 15 into a fixed offset of 0.3 or 0.6
	/// units, and the throttled patrol step adds four times it to the step length.
	/// </summary>
	[SerializeField] int idSpeed=0;
	/// <summary>
	/// Mask with only the Default layer bit, used by the sniper's line-of-fire raycast in Attack.
	/// </summary>
	LayerMask m_DefaultLayer;
	RaycastHit m_RaycastHit;
	Opsive.ThirdPersonController.AnimatorMonitor m_AnimatorMonitor;
	/// <summary>
	/// When true, CharaView neither enables the capsule nor unfreezes the rigidbody on show.
	/// </summary>
	public bool ColliderOFF_Freeze=false;

	/// <summary>
	/// Caches sibling components once. A ControlFreak2Input marks the player character, Generic and
	/// Fall are read from the controller's object, and non-Chase characters begin throttled until
	/// CharaView shows them.
	/// </summary>
	void Awake()
	{
		// Instance ID of the GameObject, unique among loaded objects for this session.
		iID = gameObject.GetInstanceID();
		
		m_Inventory = GetComponent<Inventory>();
		m_CharacterIK = GetComponent<CharacterIK> ();
		m_AIAgent = GetComponent<Opsive.ThirdPersonController.AIAgent> ();
		m_AnimatorMonitor = GetComponent<Opsive.ThirdPersonController.AnimatorMonitor> ();
		m_Sit = GetComponent<Opsive.ThirdPersonController.Abilities.Sit>();
		m_Sleep = GetComponent<Opsive.ThirdPersonController.Abilities.Sleep>();
		m_CharacterAI_Time = GetComponent<CharacterAI_Time>();
		m_CharacterStatus = GetComponent<CharacterStatus>();
		if(m_CharacterStatus!=null && m_CharacterStatus.MySeat!=null){
			m_MySeat=m_CharacterStatus.MySeat;
		}
        m_spmove = GetComponent<SWS.splineMove>();
		

		m_Agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		m_naveMeshAgentBridge = GetComponent<Opsive.ThirdPersonController.NavMeshAgentBridge>();
		m_Animator = GetComponent<Animator>();
		m_Rigidbody = GetComponent<Rigidbody>();
		
		m_LookAtIK = GetComponent<LookAtIK>();
        // Limits how far LookAtIK may turn the head, to half weight.
        if(m_LookAtIK!=null){m_LookAtIK.solver.clampWeightHead=0.5f;}
		m_FinalIKControllerBridge = GetComponent<Opsive.ThirdPersonController.Integration.FinalIK.FinalIKControllerBridge>();
		m_BoneScriptAnimation = GetComponent<BoneScriptAnimation>();
		BoneScriptAnimeAttached=true;
		m_chatEvent = GetComponent<ChatEvent>();
	    m_Health = GetComponent<Health>();
		m_RigidbodyCC = GetComponent<RigidbodyCharacterController>();
		m_Transform = transform;
		m_CapsuleCollider = GetComponent<CapsuleCollider>();

		m_IsRendered = GetComponentInChildren<IsRendered>();
		m_RagdollGenerater = GetComponent<RagdollGenerater>();

		if(m_RigidbodyCC != null){
			m_Generic = m_RigidbodyCC.GetComponent<Generic>();
		}

		m_cf2input = GetComponent<ControlFreak2Input>();
		if(m_cf2input!=null){
			isPlayerChara=true;
		}
		if(m_RigidbodyCC!=null){
			m_Fall = m_RigidbodyCC.GetComponent<Fall>();
		}
		isDucking=false;
		// Bit mask for the layer named Default, built by shifting 1 by its layer index.
		m_DefaultLayer = 1<<LayerMask.NameToLayer ("Default");

		// Starting in throttled mode means a character does almost nothing per tick until it is
		// first shown by distance culling.
		if(isMoveMode!= MoveMode.Chase){
			SetAISkip();
		}
		// IDs of -1 and below keep the base speed; ID 30 turns the default 0.5 into 0.8.
		if(m_CharacterStatus.ID>=0){
			Speed=Speed+m_CharacterStatus.ID*0.01f;
		}

    }

	/// <summary>
	/// Sets HasWeapon when a primary item is equipped or any item is available, and MeleeWeaponFlag
	/// when CharacterStatus holds a melee weapon and nothing is equipped; neither flag is cleared
	/// here, so one positive check lasts.
	/// </summary>
	private void HasWeaponCheck()
    {
	  if (m_Inventory.GetCurrentItem (typeof (PrimaryItemType)) == null)
	  {
      	var availableItems = new List<ItemType>();
			m_Inventory.GetAvailableItems (ref availableItems);
			if(m_CharacterStatus.m_MeleeWeapon!=null)
			{
				MeleeWeaponFlag=true;
			}			
			if (availableItems.Count > 0) {
				HasWeapon = true;
			}
	  }
	  else HasWeapon=true;
      HasWeaponChecked = true;
    }

	// Use this for initialization
	void Start ()
	{
		// StartMethod runs first so Mesh, Root and the schedule exist; the seat-based offset index
		// is fetched only for IDs other than -1 that are below 97.
		StartMethod();
		if(m_CharacterStatus.ID!=-1 && m_CharacterStatus.ID < 97){
			idSpeed = ChairManager.Instance.GetID(m_CharacterStatus.ID);
		}
	}
	/// <summary>
	/// Also public so it can be called again. The model and skeleton root are found by trying fixed
	/// child names in order, so the prefab needs one name from each list, or the .gameObject reads
	/// throw.
	/// </summary>
	public void StartMethod()
	{
		if(m_CharacterStatus.m_MeleeWeapon!=null){MeleeWeaponCol=m_CharacterStatus.m_MeleeWeapon.GetComponent<Collider> ();}
		m_MaxCharacter = SystemManager.Instance.MaxCharacter;
		
		Transform MeshTransform = transform.Find("Mesh");
		if(MeshTransform==null){
			MeshTransform = transform.Find("Model");
		}
		if(MeshTransform==null){
			MeshTransform = transform.Find("Kitten_LOD3");
		}
		Mesh = MeshTransform.gameObject;
		Transform rootTransform = transform.Find("root");
		if(rootTransform==null){
			rootTransform = transform.Find("mixamorig:Hips");
		}
		if(rootTransform==null){
			rootTransform = transform.Find("PelvisRoot");
		}
		if(rootTransform==null){
			rootTransform = transform.Find("sdef:Hips");
		}
		if(rootTransform==null){
            // This layout keeps its root bone two levels deeper, under Base and then root_bone.
            rootTransform = transform.Find("Arm_Cat");
            if(rootTransform!=null){
				rootTransform =  rootTransform.Find("Base");
				rootTransform =  rootTransform.Find("root_bone");
			}
		}
            Root = rootTransform.gameObject;

        CharacterChestT = m_Animator.GetBoneTransform(ChestBone);

		Kaban kaban = GetComponentInChildren<Kaban>();
		if(kaban!=null){
			KabanTrm=kaban.transform;
		}
		// ResetAI returns to this mode, so it records whatever mode the inspector or a DeepCopy
		// set before StartMethod.
		MoveModeOriginal=isMoveMode;
		
		if(m_CharacterStatus.HomePoint!=null){
			WakeupPos = m_CharacterStatus.HomePoint.localPosition;
		}
		if(WakeupPos==Vector3.zero){
			WakeupPos= transform.position;
		}
		// Random 0 to 299 is added so characters sharing a home do not all share one wake time
		// value.
		WakeupTime = 25200 + UnityEngine.Random.Range(0, 300);

		if (MobAItimeLoad)
		{
			// Starts CharacterAI_Time right away instead of waiting for this character's first
			// frame slot.
			m_CharacterAI_Time.Next(SkipStart); SkipStart = false;
		}
		// Scratch transform for RotateToTarget; a new empty object is made on each StartMethod
		// call.
		tmptrm = new GameObject();
	}

	/// <summary>
	/// Starts the Sit ability and, five seconds later, hides the character if it is seated and no
	/// camera renders it.
	/// </summary>
	void	SitAnimeStartAnimeOFF()
	{
		m_Sit.StartAbility();
		Invoke("SitAnimeOFFonNoRender",5f);
	}
	void	SitAnimeOFFonNoRender()
	{
		if(!m_IsRendered._isRendered)
		{
			if(m_Sit.isSat){CharaView(false);}
		}
	}
	/// <summary>
	/// Used by seated actions one or two seconds after starting, so an unseen character stops
	/// animating once its pose is set.
	/// </summary>
	void AnimeOFF_NoRender()
	{
		if(!m_IsRendered._isRendered)
		{
			CharaView(false);
		}
		
	}
	void SetAISkip()
	{
		LoopControl=true;
		LoopControlBai=LoopControlMax;
	}
	/// <summary>
	/// Restores state only after an OnDisable, so the very first enable does nothing. It resumes an
	/// unfinished NavMesh patrol toward the current point, sits again through SitRestore, and
	/// restarts DanceRotate for objects whose names contain either of two fixed substrings.
	/// </summary>
	void	OnEnable()
	{
		if(isPlayerChara){return;}
		if(Disabled)
		{
			if(Patrol && !PatrolEnd && isPatrolMode == PatrolMode.NavMesh && isPatroled >= 0){
				NavMeshStart(PatrolPoint[isPatroled]);
			}

			SitRestore();
			if(isActionMode==ActionMode.DanceRotate)
			{
				if (name.IndexOf("Hakutyo")>=0 || name.IndexOf("Leather")>=0)
				{
					m_RigidbodyCC.enabled=true;
					m_Animator.enabled=true;
					m_RigidbodyCC.TryStartGenericAnime("DanceRotate","DanceRotate",false,false,false);
				}
			}
			
		}
		
	}
	public void	OnDisable()
	{
		Disabled=true;
	}

	/// <summary>
	/// Invoked 0.1 seconds after culling reveals the character; if IsRendered still reports no
	/// camera, it is hidden again.
	/// </summary>
	void IsRenderedCheck(){
		if(m_IsRendered != null){
			if(!m_IsRendered._isRendered)
				CharaView(false);
		}	
	}

	void FixedUpdate ()
	{
		// && binds tighter than ||, so the tick ends when loopWait is positive or a ragdoll is
		// active; loopWait decreases in both cases.
		if(loopWait>0 || m_RagdollGenerater != null && m_RagdollGenerater.isRagDoll){loopWait--;return;}
		if(StopTalkWait>0)
		{
			StopMove();
			StopTalkWait-=Time.deltaTime;
			return;
		}

		// With m_MaxCharacter 3, frameCnt runs 1, 2, 3, 0, 1..., so IDs 0 to 3 each get one slot
		// in four ticks.
		frameCnt++;
		if(frameCnt> m_MaxCharacter){frameCnt=0;}

		// Culling half-width. Default 45, the camera far plane for snipers, 100 on the two ground
		// places; inside with the player inside it is 18, 8 if the player is outside, 0 if the
		// height gap exceeds 2; outside while the player is inside it is 25. Values above 2 get
		// FpsMinusDistance added, clamped to at least 2.
		float cDistance = 45;
		if(!VisibleAlways)
		{
			pos = transform.position;

			var bl=true;
			
			var place = SystemManager.Instance.NowPlace(pos);
			if(isSniper){
				cDistance = Camera.main.farClipPlane;
			}
			if(place==SystemManager.PlaceID.SchoolGround || place==SystemManager.PlaceID.SchoolBaseBall){
				cDistance=100;				
			}
			else if(SystemManager.Instance.m_CharaPlace==SystemManager.PlaceID.SchoolIn){
				cDistance = 18;
				if(place==SystemManager.PlaceID.SchoolOut){
					cDistance += 7;
				}
			}
			// This block runs after the others and overrides them for characters inside, including
			// the sniper value.
			if(place==SystemManager.PlaceID.SchoolIn){
				cDistance = 18;
				if(SystemManager.Instance.m_CharaPlace==SystemManager.PlaceID.SchoolOut){
					cDistance -= 10;
				}else if(SystemManager.Instance.m_CharaPlace==SystemManager.PlaceID.SchoolIn
				&& Mathf.Abs(SystemManager.Instance.My - pos.y)>2){cDistance=0;}
			}
			if(cDistance > 2){
				cDistance = cDistance + (float)(SystemManager.FpsMinusDistance);
				if(cDistance < 2){cDistance = 2;}//負
			}

			

		    // The test is per axis, so the visible region is a square: at cDistance 18 a character
		    // 17 units off in both x and z stays shown.
		    if (Mathf.Abs(pos.x - SystemManager.Instance.Mx) > cDistance || Mathf.Abs(pos.z - SystemManager.Instance.Mz) > cDistance)
		    {
		        bl=false;
                if(m_LookAtIK!=null){m_LookAtIK.enabled=false;}
		    }
			// A dead character whose ragdoll is not yet destroyed is marked died, loses its
			// capsule and has its ragdoll frozen, which keeps CharaView from being called for it
			// below.
			if(m_Health.CurrentHealth <= 0 && m_RagdollGenerater!=null && m_RagdollGenerater.isRagDoll && !m_RagdollGenerater.isRagDollDestroy){
				isDied=true;
				m_CapsuleCollider.enabled=false;
				m_CapsuleCollider.isTrigger=false;
				m_RagdollGenerater.RagdollFreeze();
			}
			// Mesh and Root are switched only when their state differs from the wanted one; a
			// reveal also rechecks real rendering 0.1 seconds later.
			if(Mesh.activeSelf!=bl || Root.activeSelf!=bl)
			{
				Mesh.SetActive(bl);
				Root.SetActive(bl);
				if(!isDied && !isCarDrive)
				{
					CharaView(bl);
					if(bl)
					{
						Invoke("IsRenderedCheck",0.1f);
					}
				}
					
			}
			// The throttled tick runs only on this ID's frame slot or when the countdown hits 0;
			// at -1 the countdown restarts from 150 and the tick still returns.
			if(LoopControl)
			{
				LoopControlNum--;
				
				if(m_CharacterStatus.ID!=frameCnt && LoopControlNum!=0)
				{
					if(LoopControlNum < 0){LoopControlNum=LoopControlMax;}
					return;
				}
			}
		}
		// A ragdoll that became active during the culling block stops the tick here.
		if(m_RagdollGenerater != null && m_RagdollGenerater.isRagDoll){
			return;
		}
		if(WalkStop)
		{
			StopMove();
			return;
		}

		if(m_Agent!=null)
		{
			Nav_HasPath=m_Agent.hasPath;
			Nav_PathPending=m_Agent.pathPending;
			Nav_pathStatus=m_Agent.pathStatus;
			Nav_UpdatePos=m_Agent.updatePosition;
			Nav_NextPos=m_Agent.nextPosition;
			
			if(Nav_DrawPath && m_Agent.hasPath)
			{
				// The path is compared by reference, so the line is redrawn whenever the agent
				// hands back a different path object.
				if(Nav_Path==null || Nav_Path != m_Agent.path)
				{
					if (line == null) {
						line = gameObject.AddComponent<LineRenderer>();
					}
					if(m_Agent.path.corners.Length!=0)
					{
						Nav_Path=m_Agent.path;
						Nav_Corners=Nav_Path.corners.Length;
						
						line.enabled = true;
						line.positionCount = Nav_Path.corners.Length;
						line.SetPositions(Nav_Path.corners);
					}
					else
					{
						line.enabled = false;
					}
				}
			}

        }

		// Slow per-character work runs on the tick matching this ID, or at frameCnt 1 for
		// MobAItimeLoad characters; fleeing, fighting and ducking characters skip it.
		if(m_CharacterStatus.ID==frameCnt ||MobAItimeLoad && frameCnt==1){
			if(isMoveMode!=MoveMode.Runaway && isMoveMode!=MoveMode.Attack && isMoveMode!=MoveMode.Chase && !isDucking)
			{
				m_CharacterStatus.AddHungry(1);
				if(m_CharacterStatus.items.Count > 0){
					// Only the first carried item is considered: food once Hungry exceeds 5, drink
					// or medicine once it exceeds 1, and the player character also needs EatFlag.
					if(m_CharacterStatus.items[0].type==ItemSub.Type.Eat && (!isPlayerChara && m_CharacterStatus.Hungry > 5 || isPlayerChara && m_CharacterStatus.Hungry > 5 && EatFlag)){
						Eat();
					}else if((m_CharacterStatus.items[0].type==ItemSub.Type.Drink || m_CharacterStatus.items[0].type==ItemSub.Type.Medicine) && (!isPlayerChara && m_CharacterStatus.Hungry > 1 || isPlayerChara && m_CharacterStatus.Hungry > 1 && EatFlag)){
						Drink();
					}
				}
			
				if(isMoveMode!=MoveMode.Defend)
				{
					if (m_CharacterAI_Time!=null)
					{
						// SystemManager can force a restart by raising this character's
						// AItimeUpdate flag; the flag is cleared after one Next(true).
						if(m_CharacterStatus.ID >= 0 && SystemManager.Instance.AItimeUpdate[m_CharacterStatus.ID])
						{
							SkipStart=false;
							m_CharacterAI_Time.Next(true);SystemManager.Instance.AItimeUpdate[m_CharacterStatus.ID]=false;
						}else
						{
							if(SkipStart==false)
							{m_CharacterAI_Time.Next(false);}
							else
							{m_CharacterAI_Time.Next(SkipStart);SkipStart = false;}
							
							
						}
					}
					// An ended patrol with no action running or queued is reported as complete
					// here.
					if(PatrolEnd)
					{
						if(!Patrol && isActionMode==ActionMode.None && nextActionMode==ActionMode.None)
						{
							CheckComplite();
						}
					}
				}

				
				// A NaN height is recovered by placing the character at y 1, with NaN x or z
				// replaced by 0, and stopping all rigidbody motion.
				if (float.IsNaN(transform.position.y))
				{
					float x;
					if(float.IsNaN(transform.position.x)){x=0;}else{x=transform.position.x;}
					float z;
					if(float.IsNaN(transform.position.z)){z=0;}else{z=transform.position.z;}
					transform.SetPositionAndRotation(new Vector3(x, 1, z),Quaternion.identity);
					m_Rigidbody.velocity = Vector3.zero;
					m_Rigidbody.angularVelocity = Vector3.zero;
					m_Rigidbody.ResetInertiaTensor();
				}
			}
        }
		
		// A character fallen below -10 is lifted straight up: one at (10, -12, 400) lands at (10,
		// 7.8, 400), one at z 300 at height 1. The capsule is switched back on when gravity would
		// otherwise drop it again.
		if(transform.position.y<-10){
			var pp = transform.position;
			var lz = 345;
			float anz;
			if(pp.z > lz){anz=7.8f;}else{anz=1;}

			transform.SetPositionAndRotation(new Vector3(pp.x, anz, pp.z), Quaternion.identity);
			m_Rigidbody.velocity = Vector3.zero;
			m_Rigidbody.angularVelocity = Vector3.zero;
			m_Rigidbody.ResetInertiaTensor();
			if(m_Rigidbody.useGravity && !m_Rigidbody.isKinematic && !m_CapsuleCollider.enabled)
			{
				m_CapsuleCollider.enabled=true;
				m_CapsuleCollider.isTrigger=false;
			}
		}
		
       
		// Keeps SitDisableColFlag set every tick while the ColliderOff action is current, so
		// touching a collider turns the capsule into a trigger.
		if(isActionMode == ActionMode.ColliderOff){SitDisableColFlag=true;}
		if(isActionMode == ActionMode.ResetAbility){

			m_RigidbodyCC.TryStopAllAbilities();
			isActionMode = ActionMode.None;
			CheckComplite();
		}
		if(isMoveMode == MoveMode.Runaway){
			Runaway ();
		}
		// Once the Goumon_Kousoku generic ability starts, the character is pinned at a fixed local
		// pose and made kinematic; the attempt repeats every tick while the mode holds.
		if(isMoveMode == MoveMode.Goumon_Kousoku){
			if(m_RigidbodyCC.TryStartGeneric("Goumon_Kousoku"))
			{
				transform.localPosition=new Vector3(-12.91f,5.81f,171.216f);
				transform.localRotation = Quaternion.Euler(0, 135.4f, 0);
				m_Rigidbody.isKinematic=true;
			}
		}

		// Each tick where the Generic ability is idle advances Itagaki; until that patrol ends,
		// the tick returns here and skips the regular patrol, modes and ActionCheck.
		if(isMoveMode == MoveMode.Itagaki)
		{
			if(!m_RigidbodyCC.GetComponent<Generic>().IsActive)
			{
				Itagaki(PatrolPoint,GameObjects);
			}
			if (!PatrolEnd)
			{
				return;
			}
		}
		if(isMoveMode == MoveMode.GotoSeatAuto)
		{
			SitSeatAuto();
		}

		if(isMoveMode == MoveMode.SitClubSeat)
		{
			ChairSelect tmpChair = GetComponent<ChairSelect>();
			if(tmpChair == null && isClothChanged && RestoreCloth!=null){
				isClothChanged=!CharacterBaseManager.Instance.ChangeCloth(gameObject,CharacterBaseManager.Cloth.SeihukuB,RestoreCloth);
				RestoreCloth.GetComponent<CharacterAI>().isActionMode=ActionMode.SleepDiss;
				RestoreCloth.GetComponent<CharacterAI>().isClothChanged=false;
				isActionMode = ActionMode.None;
				gameObject.SetActive(false);
				return;
			}else if(tmpChair != null){
				// This branch runs when ChairSelect exists and the cloth condition fails, and
				// expects its ClubChair to be set.
				SitObject ClubChair = tmpChair.ClubChair;
				// Each seat-seeking mode builds a one-point patrol to the chair, walks there as
				// Goto with collisions off, and queues Sit; PatrolPoint must already hold at least
				// one slot.
				SitEventObj=ClubChair;
				Agent_Target = SitEventObj.transform;
				ResetPatrol();
				PatrolPoint[0]=Agent_Target;
				Patrol=true;
				ActiveCol(false);
				SitDisableColFlag=true;
				ChangeMoveMode(MoveMode.Goto);
				nextActionMode=ActionMode.Sit;
			}
		}

		// Needs a seat from m_MySeat or CharacterStatus.MySeat; with neither, SitEventObj is null
		// and reading its transform throws.
		if(isMoveMode == MoveMode.SitMySeat){
			if(m_MySeat==null){
				if(m_CharacterStatus.MySeat!=null)
				{
					m_MySeat=m_CharacterStatus.MySeat;
				}
			}
			SitEventObj=m_MySeat;
			Agent_Target = SitEventObj.transform;
			ResetPatrol();
			PatrolPoint[0]=Agent_Target;
			Patrol=true;
			ActiveCol(false);
			SitDisableColFlag=true;
			ChangeMoveMode(MoveMode.Goto);
			nextActionMode=ActionMode.Sit;
		}
		// GotoHome switches to a NavMesh patrol to HomePoint with a 0.6 stopping distance and
		// picks one of the four fixed strings at random as the greeting; changing the mode to Goto
		// makes this run once.
		if(isMoveMode == MoveMode.GotoHome){
			if(m_CharacterStatus.HomePoint!=null)
			{
				Agent_Target = m_CharacterStatus.HomePoint;
				ResetPatrol();
				PatrolPoint[0]=Agent_Target;
				Patrol=true;
				isPatrolMode=PatrolMode.NavMesh;
				ChangeMoveMode(MoveMode.Goto);
				NavMeshStart(Agent_Target);
            	m_Agent.stoppingDistance = 0.6f;	
				
				var BaisatuTexts = new string[]{
					"じゃあね。",
					"バイバイ。",
					"さよなら。",
					"お疲れー。",
				};
				int cnt = UnityEngine.Random.Range(0,BaisatuTexts.GetLength(0));
				m_chatEvent.str_Aisatu = BaisatuTexts[cnt];
			}
		}
		
		// Patrol handling always ends in the return below, so while Patrol is on neither
		// nextMoveMode promotion nor ActionCheck runs; queued work waits until the patrol ends and
		// CheckComplite runs.
		if(Patrol)
		{
			if(PatrolPoint.GetLength(0) > 0 && m_Health.CurrentHealth > 0 && !PatrolEnd)
			{
				// First patrol tick: stop sitting, move to point 0 and start the agent or
				// steering.
				if (isPatroled == -1)
				{
					if(NavMeshFlag)
					{
						isPatrolMode=PatrolMode.NavMesh;
						NavMeshFlag=false;
					}
					
					if(m_Sit!=null){if(m_Sit.IsActive){
						m_Sit.StopAbility();
						m_RigidbodyCC.TryStopAllGeneric();
					}}

					isPatroled++;
					Agent_Target = PatrolPoint[isPatroled];
					
               
	                // Picks one random point, copies it to slot 0 and nulls slot 1, so a
	                // non-looping patrol ends after one point; the array needs at least two
	                // entries.
	                if(isPatrolMode == PatrolMode.NavMeshRandom){
	                    int UR = UnityEngine.Random.Range(0, PatrolPoint.GetLength(0));
	                    PatrolPoint[0]=PatrolPoint[UR];
	                    Agent_Target = PatrolPoint[0];
	                    PatrolPoint[1] = null;
	                    isPatrolMode = PatrolMode.NavMesh;
	                }

					if(!m_Agent.enabled && isPatrolMode == PatrolMode.NavMesh)
					{
						NavMeshSwitch(true, true);
					}
					if(isPatrolMode == PatrolMode.NavMesh)
					{
						// An invalid path usually means the agent is off the mesh; Warp puts it on
						// the nearest mesh point within 4 units before SetDestination.
						if(m_Agent.pathStatus==NavMeshPathStatus.PathInvalid)
						{
							NavMeshHit hit;
							if(NavMesh.SamplePosition(transform.position, out hit, 4f, NavMesh.AllAreas)){
								m_Agent.Warp(hit.position);
							}
							if(!gameObject.activeSelf){gameObject.SetActive(true);}
						}
						m_Agent.enabled=true;
						m_Agent.SetDestination(Agent_Target.position);
					}
					else if(m_IsRendered!=null)
					{
						m_IsRendered.isNavMesh=false;
					}
					if(isActionMode == ActionMode.DanceRotate)
					{
						m_RigidbodyCC.TryStartGenericAnime("DanceRotate","DanceRotate",false,true,false);
					}
					if(isActionMode == ActionMode.Dancing)
					{
						m_RigidbodyCC.TryStartGenericAnime("Dancing","Dancing",false,true,false);
					}
				}
				// Squared distance, so every threshold below is squared: 1.5 is about 1.22 units
				// and 0.5 about 0.71.
				distance = (transform.position - Agent_Target.position).sqrMagnitude;
				
				// Point mode drives the character without the agent: through
				// RigidbodyCharacterController when it is active and not kinematic, otherwise by
				// moving the transform directly with physics off.
				if(isPatrolMode == PatrolMode.Point)
				{
	                m_Agent.enabled = false;
                    m_naveMeshAgentBridge.enabled = false;
					m_Animator.enabled = m_RigidbodyCC .enabled;

	                if (distance > 1.5f)
	                {
						Vector3 move = Vector3.zero;

						Vector3 targetPosition = new Vector3(Agent_Target.position.x, transform.position.y, Agent_Target.position.z);
	                    if (m_RigidbodyCC.enabled && isActionMode != ActionMode.DanceRotate && !m_Rigidbody.isKinematic)
						{
							var rotation = Quaternion.LookRotation (m_Transform.forward);
							// Target in local space: z is forward input and x sideways input,
							// scaled by Speed.
							move = m_Transform.InverseTransformPoint (Agent_Target.position);
							move.y = 0f;
							if (move.sqrMagnitude > 1f) {
								move.Normalize ();
								// Slow down near the destination.
								if (distance < 1) {
									move *= m_ArriveRampDownCurve.Evaluate(1 - distance) ;
								}
							}

							if(!m_CapsuleCollider.isTrigger)
							{
	                        	m_Rigidbody.isKinematic = false;
								m_CapsuleCollider.enabled=true;
							}
							
            				m_RigidbodyCC.Move (move.x * Speed, move.z * Speed, rotation);
						}
						else
						{
							transform.LookAt(targetPosition);
							if(isActionMode != ActionMode.DanceRotate && !m_CapsuleCollider.isTrigger)
							{
								m_Rigidbody.isKinematic = true;
								m_CapsuleCollider.enabled=false;
							}
							// Step per tick is Speed × 4 × LoopControlBai × deltaTime: at Speed
							// 0.5, throttled (150) and 0.02 s this is 6 units, 0.04 units when not
							// throttled.
							var newPosition = Vector3.MoveTowards(transform.position, Agent_Target.position, Speed * 4 * LoopControlBai * Time.deltaTime);
							
							transform.position = newPosition;
							pos = transform.position;
							if(LoopControl){LoopControlRangeEnterCheck(cDistance);}
						}
	                }
	                SamePositionCheck ();

				}
				else if (isPatrolMode == PatrolMode.NavMesh)
				{
					// In NavMesh mode the agent moves the transform itself only when the rigidbody
					// controller is off; otherwise the bridge turns the agent's path into
					// controller input.
					m_Agent.updatePosition =!m_RigidbodyCC.enabled;
				}
				
				if (Agent_Target != null)
				{

					// NavMesh patrols advance once within 1.5 squared or once the path is
					// complete, Point patrols every tick; the distance test inside still requires
					// arrival, and PatrolCnt must be zero or less.
					if (isPatrolMode == PatrolMode.NavMesh && distance < 1.5f || isPatrolMode == PatrolMode.NavMesh && m_Agent.pathStatus == NavMeshPathStatus.PathComplete || isPatrolMode == PatrolMode.Point)
					{
		                if (distance <= 1.5f && PatrolCnt <= 0)
		                {
							isPatroled++;
							bool isEnd = false;
							// Running past the array or reaching a null slot ends the pass, so a
							// shorter route can sit in a longer array by nulling the next entry.
							if (PatrolPoint.GetLength(0) <= isPatroled){isEnd = true;}
							else if (PatrolPoint[isPatroled] == null){isEnd = true;}

							if (isEnd)
							{
								if (PatrolLoop)
								{
									isPatroled = 0;
								}
								else
								{
									// A finished non-looping patrol clears the move, stops the
									// body and, if ColliderOff was holding collisions off, turns
									// them back on.
									PatrolEnd = true;
									MoveComplite = true;
									isMoveMode = MoveMode.None;
									Patrol = false;
									if(m_RigidbodyCC.enabled)
	                                {
										StopMove();
									}
									if(SitDisableColFlag && isActionMode==ActionMode.ColliderOff)
									{
		                                SitDisableColFlag = false;
		                                ActiveCol(true);
		                                isActionMode = ActionMode.None;
									}
								}
							}
							if (!PatrolEnd)
							{
								Agent_Target = PatrolPoint[isPatroled];
								if (isPatrolMode == PatrolMode.NavMesh)
								{
									if(!m_Agent.enabled){
										NavMeshSwitch(true,true);
									}
							        m_Agent.SetDestination(Agent_Target.position);
								}
								else if (isPatrolMode == PatrolMode.Point)
								{
									if(LoopControl)
									{
										
				                        transform.LookAt(new Vector3(Agent_Target.position.x, transform.position.y, Agent_Target.position.z));
				                        // Throttled points are reached in one jump of Speed plus
				                        // four times idSpeed units: with Speed 0.5 and idSpeed 2
				                        // the step is 8.5 units.
				                        Vector3 newPosition = Vector3.MoveTowards(transform.position, Agent_Target.position, Speed + idSpeed*4);
				                        transform.position = newPosition;
										
										LoopControlRangeEnterCheck(cDistance);
										
									}
									else
									{
										if(!m_RigidbodyCC.enabled)
										{
											// Spreads characters sharing a point by their
											// seat-based offset when the controller is not moving
											// them.
											TrmHosei();
										}
										
									}
								}
							}
							else if (PatrolEnd)
							{
								CheckComplite();
							}
		                }
					}
				}
			}
			return;
		}
		else
		{
	        // Defend runs for defenders even when the move mode is something else, so a Defender
	        // purpose keeps following its charge.
	        if (isMoveMode == MoveMode.Defend || isPurposeMode == PurposeMode.Defender)
	        {
	        	Defend ();
	        }
			if(isMoveMode == MoveMode.Attack){
				Attack();
			}
			if(isMoveMode == MoveMode.Chase || isMoveMode == MoveMode.Defend || isMoveMode == MoveMode.Goto || isMoveMode == MoveMode.Return || isMoveMode == MoveMode.Runaway)
			{
				// Chase, Defend, Goto, Return and Runaway share AllMove for pathing; Idle stops,
				// clears the mode and reports completion in one tick.
				AllMove();
			}
			if (isMoveMode == MoveMode.Idle)
			{
				StopMove();
				isMoveMode = MoveMode.None;
				CheckComplite();
			}
		}


		if (nextMoveMode != MoveMode.None)
		{
			// A queued Action starts only after the previous move reports MoveComplite.
			if (nextMoveMode == MoveMode.Action && MoveComplite)
	        {
				isActionMode = nextActionMode;
	            nextActionMode = ActionMode.None;
	            ChangeMoveMode(nextMoveMode);
	            nextMoveMode = MoveMode.None;
	        }
	        if (nextMoveMode == MoveMode.Chase || nextMoveMode == MoveMode.Defend)
	        {
				// A queued Chase or Defend replaces an Attack only when the attack wait was reset
				// or 6 seconds of waiting have passed, and only for non-shooters whose target is
				// more than 1 unit away.
				if(isMoveMode != MoveMode.Attack || waitcnt <= 0 || AttackTime >= 6)
				{
					AttackTime = 0;
					if(Agent_Target!=null && !ShootableWeaponFlag){
						if((transform.position - Agent_Target.position).sqrMagnitude>1){
							ChangeMoveMode(MoveMode.Chase);
							nextMoveMode=MoveMode.None;
						}
					}
				}
	        }

	        if (nextMoveMode == MoveMode.PathMotion)
	        {
	            if (NavReturned)
	            {
	                ChangeMoveMode(nextMoveMode);
	            }
	        }
			// nextTarget becomes the target only once nothing is queued.
			if (nextMoveMode == MoveMode.None)
			{
				if (nextTarget != null)
				{
					Agent_Target = nextTarget;
					nextTarget = null;

				}
			}
				

		}
		// Reset true makes one-shot actions clear isActionMode, so they fire once per setting.
		ActionCheck(isActionMode,true);
	}
	/// <summary>
	/// Nudges the character by a fixed offset picked by idSpeed: 11 gives +0.6 x and +0.3 z; 0 and
	/// values above 15 leave it in place.
	/// </summary>
	public void TrmHosei(){
		if (idSpeed == 1)
		{
			transform.position += new Vector3(0.3f, 0.0f, 0.0f);
		}
		if (idSpeed == 2)
		{
			transform.position += new Vector3(0.0f, 0.0f, 0.3f);
		}
		if (idSpeed == 3)
		{
			transform.position += new Vector3(0.3f, 0.0f, 0.3f);
		}
		if (idSpeed == 4)
		{
			transform.position += new Vector3(-0.3f, 0.0f, 0.0f);
		}
		if (idSpeed == 5)
		{
			transform.position += new Vector3(0.0f, 0.0f, -0.3f);
		}
		if (idSpeed == 6)
		{
			transform.position += new Vector3(-0.3f, 0.0f, -0.3f);
		}
		if (idSpeed == 7)
		{
			transform.position += new Vector3(0.3f, 0.0f, -0.3f);
		}
		if (idSpeed == 8)
		{
			transform.position += new Vector3(-0.3f, 0.0f, 0.3f);
		}
		if (idSpeed == 9)
		{
			transform.position += new Vector3(0.6f, 0.0f, 0.0f);
		}
		if (idSpeed == 10)
		{
			transform.position += new Vector3(0.0f, 0.0f, 0.6f);
		}
		if (idSpeed == 11)
		{
			transform.position += new Vector3(0.6f, 0.0f, 0.3f);
		}
		if (idSpeed == 12)
		{
			transform.position += new Vector3(0.3f, 0.0f, 0.6f);
		}
		if (idSpeed == 13)
		{
			transform.position += new Vector3(-0.3f, 0.0f, 0.6f);
		}
		if (idSpeed == 14)
		{
			transform.position += new Vector3(0.3f, 0.0f, -0.6f);
		}
		if (idSpeed == 15)
		{
			transform.position += new Vector3(0.6f, 0.0f, -0.3f);
		}
	}
	/// <summary>
	/// Every 3 seconds compares x plus z movement since the snapshot. Moving 0.4 in x and 0.5 in z
	/// sums to 0.9, so it counts as stuck and the snapshot stays where it was.
	/// </summary>
	void SamePositionCheck ()
	{
        TimePositionSame += Time.deltaTime;
        if (TimePositionSame > 3)
        {
            TimePositionSame = 0;
            if (Mathf.Abs(PositionSame.x - transform.position.x) + Mathf.Abs(PositionSame.z - transform.position.z) > 1)
            {
                PositionSame = transform.position;
            }
            else
            {
                TimePositionSame = 0;
				// A stuck character whose agent sits more than 1.5 units above or below it gets
				// the agent moved back onto the body first.
				if(m_Agent.enabled && Mathf.Abs(m_Agent.nextPosition.y-transform.position.y)>1.5)
                {
                    m_Agent.nextPosition=transform.position;
                }
                else if(Patrol && !PatrolEnd && isPatrolMode != PatrolMode.NavMesh)
				{
					// A hidden stuck patroller is placed on its current point; a visible one
					// switches to NavMesh toward the next point if one exists.
					if(!Mesh.activeSelf)
					{
						if(m_RigidbodyCC.enabled)
						{
							m_RigidbodyCC.SetPosition(PatrolPoint[isPatroled].position);
						}
						else
						{
							transform.position=PatrolPoint[isPatroled].position;
						}
					}
					else if(isPatroled + 1 < PatrolPoint.GetLength(0))
                    {
						isPatrolMode=PatrolMode.NavMesh;
                        Agent_Target = PatrolPoint[isPatroled + 1];
                        StopMove();
                        if(m_Agent.speed < 1)
                        {
                            m_Agent.speed = 1;
                        }
                        m_Agent.stoppingDistance = 0.5f;
                        NavMeshStart(Agent_Target);
						
                        return;
                    }
				}
				else if (isPurposeMode == PurposeMode.Attacker || isPurposeMode == PurposeMode.Defender)
				{
					AttackerCheck ();
					if (m_Attacker[0] != null)
					{
						ChangeMoveMode(MoveMode.Attack);
					}
					
				}
            }
        }
	}
	/// <summary>
	/// Called after a throttled jump. When the character lands within half the culling width of the
	/// player at the same height, it is moved back to the previous point, or two back if that lies
	/// even farther from the player, then offset, synced to the controller and taken out of
	/// throttling.
	/// </summary>
	void LoopControlRangeEnterCheck(float cDistance)
	{
		// Characters more than 2 units above or below the player are never pulled back.
		if(Mathf.Abs(pos.y - SystemManager.Instance.My) > 2){return;}

		float cDistance2 = cDistance/2;
		// With cDistance 18 the pull-back applies within 9 units on both axes, and only if the
		// previous point is farther from the player than the current position.
		if (Mathf.Abs(pos.x - SystemManager.Instance.Mx) < cDistance2 && Mathf.Abs(pos.z - SystemManager.Instance.Mz) < cDistance2
		&& isPatroled>0 && SystemManager.Instance.GetDistancePlayer(transform.position) < SystemManager.Instance.GetDistancePlayer(PatrolPoint[isPatroled-1].position)){
			transform.position=PatrolPoint[isPatroled-1].position;
			// The second step back needs isPatroled of at least 3, and also decrements the index
			// so the target becomes that earlier point.
			if(isPatroled -2>0 && SystemManager.Instance.GetDistancePlayer(PatrolPoint[isPatroled-1].position) < SystemManager.Instance.GetDistancePlayer(PatrolPoint[isPatroled-2].position)){
				transform.position=PatrolPoint[isPatroled-2].position;
				isPatroled--;
				Agent_Target = PatrolPoint[isPatroled];
			}
			TrmHosei();
			m_RigidbodyCC.SetPosition(transform.position);
			LoopControl=false;LoopControlBai=1;
		}
	}

	/// <summary>
	/// Branches are separate ifs on amode; clearing isActionMode does not stop the call, and
	/// branches that never clear it repeat each processed tick until their own end test passes.
	/// </summary>
	public void ActionCheck(ActionMode amode,bool Reset = false)
	{
		// Reports a trophy only when the player is sitting and this character is being rendered;
		// CheckComplite runs either way.
		if(amode == ActionMode.CheckTrophy){
			if(Reset){isActionMode = ActionMode.None;}
			if(SystemManager.Instance.m_Character.GetComponent<Sit>().IsActive)
			{
				if(m_CharacterStatus.m_IsRendered._isRendered)
				{
					TrophyManager.Instance.MissionClear((Trophy.ID)Enum.Parse(typeof(Trophy.ID), AItitle));
				}
			}
			CheckComplite();
		}

		if(amode == ActionMode.SetTargetPlayer){
			if(Reset){isActionMode = ActionMode.None;}
			
			// Makes the player the target and newest attacker without changing the move mode.
			Agent_Target=SystemManager.Instance.m_Character.transform;
			AttackerAdd(SystemManager.Instance.m_Character);
			CheckComplite();
		}
		
		if(amode == ActionMode.LookAtPlayer){
	        if(Reset){isActionMode = ActionMode.None;}
			transform.LookAt(SystemManager.Instance.m_Character.transform);
			CheckComplite();
		}

		// Both this and TakoyakiMake set isDucking, which pauses hunger and eating until
		// DuckingOFF.
		if (amode == ActionMode.Ducking)
		{
			if(Reset){isActionMode = ActionMode.None;}
	        m_RigidbodyCC.TryStartGenericAnime("Ducking","Ducking",false,true,false);
	        isDucking=true;
			CheckComplite();
		}

		if (amode == ActionMode.TakoyakiMake)
		{
			if(Reset){isActionMode = ActionMode.None;}
	        m_RigidbodyCC.TryStartGenericAnime("TakoyakiMake","TakoyakiMake",false,false,false);
	        isDucking=true;
			CheckComplite();
		}

		if(amode == ActionMode.ChangeAisatsu_AfterSchool){
	        if(Reset){isActionMode = ActionMode.None;}
			// One of the four fixed strings is chosen at random as this character's greeting.
			var BaisatuTexts = new string[]{
				"じゃあね。",
				"バイバイ。",
				"さよなら。",
				"お疲れー。",
			};
			int cnt = UnityEngine.Random.Range(0,BaisatuTexts.GetLength(0));
			m_chatEvent.str_Aisatu = BaisatuTexts[cnt];
			CheckComplite();
		}
		if(amode == ActionMode.GestureTalk1){
			StopMove();
	        if(Reset){isActionMode = ActionMode.None;}
	        m_RigidbodyCC.TryStartGenericAnime("","Hands Forward Gesture",true,false,false);
			CheckComplite();
		}
		if(amode == ActionMode.Talk2HandsHip){
			StopMove();
	        if(Reset){isActionMode = ActionMode.None;}
	        m_RigidbodyCC.TryStartGenericAnime("","Hands Hip Pose",true,false,false);
			CheckComplite();
		}
		// With no action and no fight, each processed tick stops the body and calls CheckComplite,
		// which asks CharacterAI_Time for its next step when nothing is queued.
		if(amode == ActionMode.None && isMoveMode != MoveMode.Chase && isMoveMode != MoveMode.Attack && isMoveMode != MoveMode.Defend){
			StopMove();
	        if(Reset){isActionMode = ActionMode.None;}
	        CheckComplite();
		}

		if(amode == ActionMode.SekkouzoPose){
	        if(Reset){isActionMode = ActionMode.None;}
	        m_RigidbodyCC.TryStartGenericAnime("sekkouzo","sekkouzo",true,false,false);
			CheckComplite();
		}	

		if(amode == ActionMode.BronzePose1){
	        if(Reset){isActionMode = ActionMode.None;}
			m_Animator.enabled=true;
	        m_RigidbodyCC.TryStartGenericAnime("bronz_pose_01","bronz_pose_01",true,false,false);
			CheckComplite();
		}
		if(amode == ActionMode.BronzePose2){
	        if(Reset){isActionMode = ActionMode.None;}
	        m_RigidbodyCC.TryStartGenericAnime("bronz_pose_02","bronz_pose_02",true,false,false);
			CheckComplite();
		}
		if(amode == ActionMode.HoneoPose1){
	        if(Reset){isActionMode = ActionMode.None;}
	        m_RigidbodyCC.TryStartGenericAnime("HoneoIdle1","HoneoIdle1",true,false,false);
			CheckComplite();
		}

		if(amode == ActionMode.Dancing){
	        if(Reset){isActionMode = ActionMode.None;}
	        m_RigidbodyCC.TryStartGenericAnime("Dancing","Dancing",true,true,false);
			CheckComplite();
		}

		// A missing seat is filled by SitSeatAuto(true); if no room can be found, m_SittingSeat
		// stays null and placing the book throws.
		if(amode == ActionMode.ReadBook){
	        if(Reset){isActionMode = ActionMode.None;}
	        if(m_SittingSeat==null)
			{
				SitSeatAuto(true);
			}
	        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_SittingSeat.transform, DeskObjManager.Type.Book,true,0,null));
			CheckComplite();
		}

		if(amode == ActionMode.Danberu)
		{
			if(Reset){isActionMode = ActionMode.None;}
			DanberuStart();
			CheckComplite();
		}

		// Horses are searched only on global frame 10; once found, the character walks there as a
		// one-point Goto patrol.
		if(amode == ActionMode.SearchHorse){
			if(SystemManager.FrameCnt==10){
				var tmp = RidingClubManager.Instance.SearchHorse();
				if(tmp!=null){
					GetComponent<Ride>().SetRideableObject(tmp);
					isActionMode = ActionMode.None;
					ResetPatrol();
					nextMoveMode = MoveMode.Goto;
					Patrol = true;
					PatrolPoint[0]=tmp.transform;
					CheckComplite();
				}
			}
		}
		// Rides the assigned horse, searching for another on global frame 10 when none is assigned
		// or the assigned one is already ridden.
		if(amode == ActionMode.RideHorse){
			var Riding=GetComponent<Ride>();
			if(Riding.m_RideableObject == null || Riding.m_RideableObject.isRiding){
				if(SystemManager.FrameCnt==10){
					var tmp = RidingClubManager.Instance.SearchHorse();
					if(tmp!=null){
						GetComponent<Ride>().SetRideableObject(tmp);
					}else{
						return;
					}
				}else{
					return;
				}
			}
			CharaView(true);
			Riding.enabled=true;
			Riding.StartAbility();
			isActionMode = ActionMode.None;
			CheckComplite();
		}
		// After returning props, a swapped outfit hands SleepDiss to the restored character;
		// otherwise the bag is picked up, the character is registered with StudentManager for
		// waking and deactivated.
		if(amode == ActionMode.SleepDiss){
	        WillDestroyObjReset();
			if(isClothChanged && RestoreCloth!=null){
				isClothChanged=!CharacterBaseManager.Instance.ChangeCloth(gameObject,CharacterBaseManager.Cloth.SeihukuB,RestoreCloth);
				RestoreCloth.GetComponent<CharacterAI>().isActionMode=ActionMode.SleepDiss;
				RestoreCloth.GetComponent<CharacterAI>().isClothChanged=false;
				isActionMode = ActionMode.None;
				gameObject.SetActive(false);
			}else{
				KabanToru();
				
				isSleepDiss=true;
				isActionMode = ActionMode.None;
				CheckComplite();
				StudentManager.Instance.AddWakeUpObj(this);
				gameObject.SetActive(false);
			}
		}
		// Sleep needs a SleepObject from SleepEventObj or already on the ability; with none, the
		// action just completes.
		if(amode == ActionMode.Sleep){
			if(m_Sleep!=null)
			{
				if(SleepEventObj!=null)
				{
					m_Sleep.m_SleepObject=SleepEventObj;
				}
				if(m_Sleep.m_SleepObject != null)
				{
					m_Sleep.StartAbility();
					m_CharacterStatus.SetShapeEyeClose();
					m_chatEvent.str_Aisatu="zzz...";
					NavMeshOFF();
				}
			}
			isActionMode = ActionMode.None;
			CheckComplite();
		}
		// Loads this ID's sequence from StudentManager into CharacterAI_Time, resets NowState to
		// -1 and steps without calling CheckComplite.
		if(amode == ActionMode.GetSchool){
			m_CharacterAI_Time.SetNextMove(StudentManager.Instance.GetAI_School(m_CharacterStatus.ID));
            m_CharacterAI_Time.NowState=-1;
			ResetPatrol();
			isActionMode = ActionMode.None;
			m_CharacterAI_Time.Next(false);
		}
		if(amode == ActionMode.GetAfterSchool){
			// Members of one club value load that club's sequence; that club just completes here.
			if(m_CharacterStatus.JoinedClub!=CharacterStatus.Club.Ankou){
				isActionMode = ActionMode.None;
				m_CharacterAI_Time.NowState=-1;
				ResetPatrol();
				m_CharacterAI_Time.SetNextMove(StudentManager.Instance.GetAI_Club(m_CharacterStatus.JoinedClub));
				m_CharacterAI_Time.Next(false);
			}else{
				isActionMode = ActionMode.None;
				CheckComplite();
			}
		}
		if(amode == ActionMode.StopGenericAnime){
			m_RigidbodyCC.TryStopGenericAnime();
			isActionMode = ActionMode.None;
			CheckComplite();
		}

		if(amode == ActionMode.AnkouCookSet){
			KateikaManager.Instance.AnkouCookSet();
			isActionMode = ActionMode.None;
			CheckComplite();
		}
		if(amode == ActionMode.AnkouReset){
			KateikaManager.Instance.AnkouLifeReset();
			isActionMode = ActionMode.None;
			CheckComplite();
		}
		// Waits, without clearing the action, until KateikaManager reports AnkouClearFlag.
		if(amode == ActionMode.CheckAnkouClear){
			if(KateikaManager.Instance.AnkouClearFlag){
				isActionMode = ActionMode.None;
				CheckComplite();
			}
		}

		// Enables KateikaManager's BoxCollider for one second, after which
		// CheckEatKateikaOFF_Invoke disables it.
		if(amode == ActionMode.CheckEatKateika){
	        if(Reset){isActionMode = ActionMode.None;}
			KateikaManager.Instance.GetComponent<BoxCollider>().enabled=true;
			Invoke("CheckEatKateikaOFF_Invoke",1f);
			CheckComplite();
		}

		if(amode == ActionMode.BaskeDribble1){
	        m_RigidbodyCC.TryStartGenericAnime("","BaskeDribble1",true,false,false);
			isActionMode = ActionMode.None;
			CheckComplite();
		}

		if (amode == ActionMode.ItagakiRemoveAll)
		{
			SchoolItagakiManager.Instance.ResetAll();
			isActionMode = ActionMode.None;
			CheckComplite();
		}
		if (amode == ActionMode.ItagakiRemoveEigo)
		{
			SchoolItagakiManager.Instance.ResetEigo();
			isActionMode = ActionMode.None;
			CheckComplite();
		}
		if (amode == ActionMode.ItagakiRemoveSugaku)
		{
			SchoolItagakiManager.Instance.ResetSugaku();
			isActionMode = ActionMode.None;
			CheckComplite();
		}
		if (amode == ActionMode.ItagakiRemoveKokugo)
		{
			SchoolItagakiManager.Instance.ResetKokugo();
			isActionMode = ActionMode.None;
			CheckComplite();
		}
		// Deactivating the object triggers OnDisable, so a later enable goes through OnEnable's
		// restore path.
		if(amode == ActionMode.UnVisibleMe){
			gameObject.SetActive(false);
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
		}
		// Shows GameObjects[0], which must exist.
		if(amode == ActionMode.ObjVisible){
			GameObjects[0].SetActive(true);
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
		}
		if(amode == ActionMode.ObjVisibleAll){
			for(int i=0; i < GameObjects.GetLength(0); i++){
				if(GameObjects[i]!=null){
					GameObjects[i].SetActive(true);
				}
			}
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
		}
		if(amode == ActionMode.ObjUnVisibleAll){
			for(int i=0; i < GameObjects.GetLength(0); i++){
				if(GameObjects[i]!=null){
					GameObjects[i].SetActive(false);
				}
			}
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
		}

		// CheckComplite runs before ChangeCloth, so the next step is requested while this object
		// is still the active one.
		if(amode == ActionMode.ChangeSwim){
			if(RestoreCloth==null){RestoreCloth=gameObject;}
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
            isClothChanged=CharacterBaseManager.Instance.ChangeCloth(gameObject, CharacterBaseManager.Cloth.Swim);
		}
		if(amode == ActionMode.ChangeGym){
			if(RestoreCloth==null){RestoreCloth=gameObject;}
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
            isClothChanged=CharacterBaseManager.Instance.ChangeCloth(gameObject, CharacterBaseManager.Cloth.Gym);
		}
		if(amode == ActionMode.ChangeBasket){
			if(RestoreCloth==null){RestoreCloth=gameObject;}
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
            isClothChanged=CharacterBaseManager.Instance.ChangeCloth(gameObject, CharacterBaseManager.Cloth.Baske);
		}
		if(amode == ActionMode.ChangeBallet){
			if(RestoreCloth==null){RestoreCloth=gameObject;}
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
            isClothChanged=CharacterBaseManager.Instance.ChangeCloth(gameObject, CharacterBaseManager.Cloth.Ballet);
		}

		if(amode == ActionMode.ChangeBaseBall){
			if(RestoreCloth==null){RestoreCloth=gameObject;}
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
            isClothChanged=CharacterBaseManager.Instance.ChangeCloth(gameObject, CharacterBaseManager.Cloth.BaseBall);
		}

		if(amode == ActionMode.ChangeSoccer){
			if(RestoreCloth==null){RestoreCloth=gameObject;}
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
            isClothChanged=CharacterBaseManager.Instance.ChangeCloth(gameObject, CharacterBaseManager.Cloth.Soccer);
		}

		if(amode == ActionMode.ChangeTennis){
			if(RestoreCloth==null){RestoreCloth=gameObject;}
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
            isClothChanged=CharacterBaseManager.Instance.ChangeCloth(gameObject, CharacterBaseManager.Cloth.Tennis);
		}

		if(amode == ActionMode.ChangeRikujo){
			if(RestoreCloth==null){RestoreCloth=gameObject;}
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
            isClothChanged=CharacterBaseManager.Instance.ChangeCloth(gameObject, CharacterBaseManager.Cloth.Rikujo);
		}
		// ResetCloth swaps back to RestoreCloth if one was recorded.
		if(amode == ActionMode.ChangeSchoolWear1){
	        if(Reset){isActionMode = ActionMode.None;}
			CheckComplite();
			ResetCloth();
		}

		if(amode == ActionMode.KabanOku){
			if(Reset){isActionMode = ActionMode.None;}
			KabanOku();
			CheckComplite();
		}
		if(amode == ActionMode.KabanToru){
			if(Reset){isActionMode = ActionMode.None;}
			KabanToru();
			CheckComplite();
		}

		if(amode == ActionMode.PC01){
	        if(Reset){isActionMode = ActionMode.None;}
	        m_RigidbodyCC.TryStartGenericAnime("","pc01",true,false,false);
			CheckComplite();
		}
		if(amode == ActionMode.PC02){
	        if(Reset){isActionMode = ActionMode.None;}
	        m_RigidbodyCC.TryStartGenericAnime("","pc02",true,false,false);
			CheckComplite();
		}
		if(amode == ActionMode.PC03){
	        if(Reset){isActionMode = ActionMode.None;}
	        m_RigidbodyCC.TryStartGenericAnime("","pc03",true,false,false);
			CheckComplite();
		}

		// Puts a pencil in the right hand and a note on m_SittingSeat, which must be set; hides
		// the character one second later if unseen.
		if(amode == ActionMode.SitNote){
	        if(Reset){isActionMode = ActionMode.None;}
	        m_RigidbodyCC.TryStartGenericAnime("","desk_write",false,false,false);
	        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, DeskObjManager.Type.Enpitu,true,m_CharacterStatus.Sex,null));
	        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_SittingSeat.transform, DeskObjManager.Type.Note,true,0,null));
			Invoke("AnimeOFF_NoRender",1);
			CheckComplite();
		}
		if(amode == ActionMode.SitActionRandom){
			if(m_SittingSeat==null)
			{
				SitSeatAuto(true);
			}
	        if(Reset){isActionMode = ActionMode.None;}
			// Six equal outcomes: 0 and 1 both write, so writing has a 2 in 6 chance; 5 also puts
			// a phone in the left hand.
			int UR = UnityEngine.Random.Range(0,6);
			if (UR == 0 || UR == 1)
			{
		        m_RigidbodyCC.TryStartGenericAnime("","desk_write",false,false,false);
		        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, DeskObjManager.Type.Enpitu,true,m_CharacterStatus.Sex,null));
		        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_SittingSeat.transform, DeskObjManager.Type.Note,true,0,null));
			}
			if (UR == 2)
			{
		        m_RigidbodyCC.TryStartGenericAnime("","desk_sleep",false,false,false);
			}
			if (UR == 3)
			{
		        m_RigidbodyCC.TryStartGenericAnime("","desk_sit_03",false,false,false);
			}
			if (UR == 4)
			{
		        m_RigidbodyCC.TryStartGenericAnime("","desk_sit_04",false,false,false);
			}
			if (UR == 5)
			{
		        m_RigidbodyCC.TryStartGenericAnime("","desk_smapho",false,false,false);
		        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandLtrm, DeskObjManager.Type.SmartPhone,true,0,null));
			}
			Invoke("AnimeOFF_NoRender",1);
			CheckComplite();
		}
		if(amode == ActionMode.Eat02){
	        if(Reset){isActionMode = ActionMode.None;}
			if(m_SittingSeat==null)
			{
				SitSeatAuto(true);
			}
			EatKnifeForkStart();
            Invoke("AnimeOFF_NoRender",2);
			CheckComplite();
		}
		if(amode == ActionMode.SitEatRandom){
	        if(Reset){isActionMode = ActionMode.None;}
			if(m_SittingSeat==null)
			{
				SitSeatAuto(true);
			}
			// Five equal outcomes, and hunger drops by 80 whichever is chosen.
			int UR = UnityEngine.Random.Range(0,5);
			if (UR == 0)
			{
				m_RigidbodyCC.TryStartGenericAnime("","eat_standL",false,false,false);
		        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, DeskObjManager.Type.Onigiri,true,m_CharacterStatus.Sex,null));
				WillDestoryObj[WillDestoryObj.Count-1].GetComponent<ItemSub>().RemoveCover();
			}
			if (UR == 1)
			{
				m_RigidbodyCC.TryStartGenericAnime("","eat_standL",false,false,false);
		        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, DeskObjManager.Type.Sandwich,true,m_CharacterStatus.Sex,null));
				WillDestoryObj[WillDestoryObj.Count-1].GetComponent<ItemSub>().RemoveCover();
			}
			if (UR == 2)
			{
				m_RigidbodyCC.TryStartGenericAnime("","eat_standL",false,false,false);
		        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, DeskObjManager.Type.YakisobaPan,false,0,null));
				WillDestoryObj[WillDestoryObj.Count-1].GetComponent<ItemSub>().RemoveCover();
			}
			if (UR == 3)
			{
				m_RigidbodyCC.TryStartGenericAnime("","eat01",false,false,false);
		        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, DeskObjManager.Type.Hasi,true,m_CharacterStatus.Sex,null));
		        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_SittingSeat.transform, DeskObjManager.Type.Bentou,true,0,null));
				WillDestoryObj[WillDestoryObj.Count-1].GetComponent<ItemSub>().RemoveCover();
			}
			if (UR == 4)
			{
				int HAN = UnityEngine.Random.Range(0,2);
				m_RigidbodyCC.TryStartGenericAnime("","drink 03",false,false,false);
				if(HAN == 0)
				{
					WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, DeskObjManager.Type.Greentea,true,m_CharacterStatus.Sex,null));
				}else
				{
					WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, DeskObjManager.Type.Coffee,true,m_CharacterStatus.Sex,null));
				}
			}
			m_CharacterStatus.AddHungry(-80);
            Invoke("AnimeOFF_NoRender",2);
			CheckComplite();
		}


		// Takes its seat from SitEventObj first, else from a SitObject on the last reached patrol
		// point, else from a room found in patrol point names through ChairManager. Collisions
		// come back on because the character is already at the seat.
		if (amode == ActionMode.Sit){
			
			NavMeshOFF();
			m_Sit.enabled=true;
			SitDisableColFlag=false;
            ActiveCol(true);
			
            if(SitEventObj!=null)
			{
				m_Sit.SetSitObject(SitEventObj);
				m_Sit.StartAbility();
				m_SittingSeat=m_Sit.m_SitObject;
				SitEventObj=null;
				Invoke("CheckComplite",2);
				if(Reset){isActionMode = ActionMode.None;}
			}
			else if(PatrolEnd && !m_Sit.IsActive)
			{
				// After a finished patrol isPatroled is one past the last point, so index
				// isPatroled-1 is that point.
				SitObject st = PatrolPoint[isPatroled-1].GetComponent<SitObject>();
				if(st!=null){
					m_Sit.SetSitObject(st);
					m_Sit.StartAbility();
					Invoke("CheckComplite",1);
					if(Reset){isActionMode = ActionMode.None;}
				}else{
					for(int i=0; i < PatrolPoint.GetLength(0); i++)
					{
						if(PatrolPoint[i]==null){
							break;
						}
						// IndexOf > 0 requires the keyword after position 0, so a point named
						// exactly "PC_1" does not match.
						if(PatrolPoint[i].name.IndexOf("Kateika") > 0) {isRoom=Room.Kateika;break;}
						if(PatrolPoint[i].name.IndexOf("Rika") > 0) {isRoom=Room.Rika;break;}
						if(PatrolPoint[i].name.IndexOf("Bijut") > 0) {isRoom=Room.Bijutsu;break;}
						if(PatrolPoint[i].name.IndexOf("PC") > 0) {isRoom=Room.PC;break;}
						if(PatrolPoint[i].name.IndexOf("Ongaku") > 0) {isRoom=Room.Ongaku;break;}
					}
					if(isRoom != Room.None){
						// A negative ID is overwritten with 1 in CharacterStatus itself so
						// ChairManager gets a valid index.
						if(m_CharacterStatus.ID < 0){m_CharacterStatus.ID = 1;}
						m_Sit.SetSitObject(ChairManager.Instance.IDCheck(m_CharacterStatus.ID, isRoom));
						m_Sit.StartAbility();
						m_SittingSeat=m_Sit.m_SitObject;
						Invoke("CheckComplite",2);
						if(Reset){isActionMode = ActionMode.None;}
					}
				}
			}
			if(m_Sit.IsActive)
			{SitFlag=true;}

		}

		if(amode == ActionMode.TalkChangeAisatu){
			m_chatEvent.str_Aisatu=chatstr[0];
			CheckComplite();
		}

		// Gestures start only with the first line. Each line is shown when ChatWait runs out and
		// then waits 4 seconds, so three lines take about 12 seconds before CheckComplite;
		// ComeNearTalk is switched off meanwhile.
		if (amode == ActionMode.TalkNoGestures||amode == ActionMode.Talk1 || amode == ActionMode.TalkArmUp||amode == ActionMode.TalkFrustrated || amode == ActionMode.Talk2HandsHip)
		{
			StopMove();
			if (amode == ActionMode.Talk1 && ChatCnt==0)
    		{
    			GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("","Hands Forward Gesture",false,false,false);
    		}
			if (amode == ActionMode.TalkArmUp && ChatCnt==0)
    		{
    			GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("","TalkArmUp",false,false,false);
    		}
			if (amode == ActionMode.TalkFrustrated && ChatCnt==0)
    		{
    			GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("TalkFrustrated","TalkFrustrated",false,false,false);
    		}
			if (amode == ActionMode.Talk2HandsHip && ChatCnt==0)
    		{
    			GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("Hands Hip Pose","Hands Hip Pose",false,false,false);
    		}
    		if(amode == ActionMode.TalkNoGestures){
    			StopMove();
			}
			
			if(ChatWait <= 0){
				if(chatstr.GetLength(0) > ChatCnt){
					if(m_chatEvent.ComeNearTalk)
					{
						ComeNearTalk_Original=1;
					}else
					{
						ComeNearTalk_Original=0;
					}
					m_chatEvent.ComeNearTalk=false;
					m_chatEvent.Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat(chatstr[ChatCnt]),chatDistance);
					ChatCnt++;
					// Throttled characters add LoopControlBai to the index, so after one line most
					// lists are exhausted and the talk completes next turn.
					if(LoopControl){ChatCnt=ChatCnt+LoopControlBai;}
					ChatWait=4f;
				}else{
					CheckComplite();
				}
			}else{
				ChatWait-=Time.deltaTime*LoopControlBai;
			}
		}

		if(amode==ActionMode.RotateToTarget)
		{
			// The goal rotation comes from the scratch object turned toward the target at this
			// height; each tick slerps a fraction of 2 × deltaTime toward it and finishes within 3
			// degrees.
			Vector3 targetPosition = new Vector3(Agent_Target.position.x, transform.position.y, Agent_Target.position.z);
			tmptrm.transform.localPosition = transform.localPosition;
			tmptrm.transform.localRotation=transform.localRotation;
			tmptrm.transform.LookAt(targetPosition);
			
			Quaternion rotation = Quaternion.Slerp(transform.localRotation, tmptrm.transform.localRotation, Time.deltaTime * 2);
			transform.localRotation=rotation; 
			
			m_RigidbodyCC.Move (0, 0, Quaternion.LookRotation(transform.forward));
			if(LoopControl)
			{
				transform.LookAt(targetPosition);
			}

			if(Quaternion.Angle(transform.localRotation, tmptrm.transform.localRotation)<3)
			{
				transform.LookAt(targetPosition);
				StopMove();
                if(Reset){isActionMode = ActionMode.None;}
				Invoke("CheckComplite",0.1f);
			}
		}

		// Turns up to 5 degrees per tick in one direction, never past the target's yaw, until
		// within 0.6 degrees of it.
		if(amode==ActionMode.RotateToTargetRotation)
		{
			// From yaw 10 toward 0 the step is min(5, 10) = 5, reaching 0 in two ticks; toward 20
			// it is min(5, 350) = 5, so the turn goes the long way through 355.
			float step=Mathf.Min(5f,Mathf.Repeat(-Mathf.DeltaAngle(transform.eulerAngles.y,Agent_Target.transform.eulerAngles.y),360f));
			transform.Rotate(new Vector3(0,-step,0));
            m_RigidbodyCC.Move (0, 0, Quaternion.LookRotation(transform.forward));
			float angle=Mathf.DeltaAngle(transform.eulerAngles.y,Agent_Target.transform.eulerAngles.y);
			if(angle > -0.6f && angle < 0.6f){
				StopMove();
                if(Reset){isActionMode = ActionMode.None;}
				Invoke("CheckComplite",0);
			}
		}
		// Turns 4 degrees per tick, decreasing yaw, until within 5 degrees of the compass heading:
		// from 90 toward RotateN this takes 22 ticks. Throttled characters snap at once.
		if(amode==ActionMode.RotateN || amode==ActionMode.RotateE || amode==ActionMode.RotateW || amode==ActionMode.RotateS )
		{
			NavMeshOFF();
			RotateAdd=-4;
			transform.Rotate(new Vector3(0,RotateAdd,0));
            m_RigidbodyCC.Move (0, 0, Quaternion.LookRotation(transform.forward));
			float angle;
			if(amode==ActionMode.RotateN){
				if(LoopControl){transform.rotation = Quaternion.Euler(0, 0, 0);}
				angle=Mathf.DeltaAngle(transform.eulerAngles.y,Quaternion.Euler(0, 0, 0).eulerAngles.y);
			}else if(amode==ActionMode.RotateE){
				if(LoopControl){transform.rotation = Quaternion.Euler(0, 90, 0);}
				angle=Mathf.DeltaAngle(transform.eulerAngles.y,Quaternion.Euler(0, 90, 0).eulerAngles.y);
			}else if(amode==ActionMode.RotateS){
				if(LoopControl){transform.rotation = Quaternion.Euler(0, 180, 0);}
				angle=Mathf.DeltaAngle(transform.eulerAngles.y,Quaternion.Euler(0, 180, 0).eulerAngles.y);
			}else{
				if(LoopControl){transform.rotation = Quaternion.Euler(0, -90, 0);}
				angle=Mathf.DeltaAngle(transform.eulerAngles.y,Quaternion.Euler(0, -90, 0).eulerAngles.y);
			}
			if(angle < 5 && angle > -5){


                if(Reset){isActionMode = ActionMode.None;}
				StopMove();
				Invoke("CheckComplite",0);
			}
		}
		// Sets the heading at once, with no turning animation.
		if(amode==ActionMode.RotateN_Instant || amode==ActionMode.RotateE_Instant || amode==ActionMode.RotateW_Instant || amode==ActionMode.RotateS_Instant )
		{
			NavMeshOFF();
			if(amode==ActionMode.RotateN_Instant){
					transform.rotation = Quaternion.Euler(0, 0, 0);
			}
			if(amode==ActionMode.RotateE_Instant){
					transform.rotation = Quaternion.Euler(0, 90, 0);
			}
			if(amode==ActionMode.RotateS_Instant){
					transform.rotation = Quaternion.Euler(0, 180, 0);
			}
			if(amode==ActionMode.RotateW_Instant){
					transform.rotation = Quaternion.Euler(0, -90, 0);
			}
			StopMove();
            if(Reset){isActionMode = ActionMode.None;}
			Invoke("CheckComplite",0);
		}
	}
	
	void CheckEatKateikaOFF_Invoke()
	{
			KateikaManager.Instance.GetComponent<BoxCollider>().enabled=false;
	}

	/// <summary>
	/// Switches back to RestoreCloth's object through ChangeCloth, stops its DanceRotate animation
	/// if that is running, and clears its changed flag; isClothChanged here becomes false only if
	/// ChangeCloth reports success.
	/// </summary>
	public void ResetCloth(){
		if(RestoreCloth!=null)
		{
			isClothChanged=!CharacterBaseManager.Instance.ChangeCloth(gameObject,CharacterBaseManager.Cloth.SeihukuB,RestoreCloth);
                if(RestoreCloth.GetComponent<GenericAnime>().GetUpperState()=="DanceRotate" && RestoreCloth.GetComponent<GenericAnime>().IsActive)
                {
                RestoreCloth.GetComponent<RigidbodyCharacterController>().TryStopGenericAnime();
                }
		RestoreCloth.GetComponent<CharacterAI>().isClothChanged=false;
		}
	}
	/// <summary>
	/// Awards the trophy to a player-tagged character inside when the PC teacher is rendered, or is
	/// within 20 units and between heights 3 and 6 (&amp;&amp; binds tighter than ||).
	/// </summary>
	public void PCTrophyCheck(){
		if(CompareTag("Player") && SystemManager.Instance.m_CharaPlace == SystemManager.PlaceID.SchoolIn)
		{
			if(StudentManager.Instance.Teacher_PC.GetComponent<CharacterStatus>().m_IsRendered._isRendered || 
			SystemManager.Instance.GetDistancePlayer(StudentManager.Instance.Teacher_PC.transform.position) <= 20f
			&& StudentManager.Instance.Teacher_PC.transform.position.y > 3 && StudentManager.Instance.Teacher_PC.transform.position.y < 6
			)
			{
				TrophyManager.Instance.MissionClear(Trophy.ID.Jugyou_PC);
			}
		}
	}

	/// <summary>
	/// Parents the bag to the own seat at a fixed local offset, a different one for the player
	/// character, and records that seat as the seat in use.
	/// </summary>
	public void KabanOku(){
		if(m_MySeat!=null && KabanTrm!=null)
		{
			KabanTrm.transform.SetParent(m_MySeat.transform);
			if(!isPlayerChara){
                KabanTrm.transform.localPosition=new Vector3(-0.6322f,0.1218f,0.6141f);
            }else{
			    KabanTrm.transform.localPosition=new Vector3(-0.66f,0,0.6141f);                
            }
            KabanTrm.transform.localRotation=Quaternion.Euler(0,0,0.633f);
			m_SittingSeat=m_MySeat;
		}
	}
	/// <summary>
	/// Moves the bag back onto the chest bone; both the own seat and the bag must be known, as in
	/// KabanOku.
	/// </summary>
	void KabanToru(){
		if(m_MySeat!=null && KabanTrm!=null)
		{
			KabanTrm.transform.SetParent(CharacterChestT);
			KabanTrm.transform.localPosition=new Vector3(0.3223f,-0.3544f,-0.259f);
			KabanTrm.transform.localRotation=Quaternion.Euler(13.73f,-95.923f,0.633f);
		}
	}

	/// <summary>
	/// Restores ChatEvent.ComeNearTalk to its value before the last talk; while the saved value is
	/// -1 nothing changes.
	/// </summary>
	void ComeNearTalkReset()
	{
		if(ComeNearTalk_Original != -1){
			if(ComeNearTalk_Original==1)
			{
				m_chatEvent.ComeNearTalk=true;
			}
			if(ComeNearTalk_Original==0)
			{
				m_chatEvent.ComeNearTalk=false;
			}
		}
	}


	/// <summary>
	/// Returns true when nothing is queued and no patrol is running: CharacterAI_Time is told the
	/// step is complete and advanced. Otherwise the queue is promoted and false is returned.
	/// Runaway always returns false, so fleeing cannot be ended here.
	/// </summary>
	public bool CheckComplite(){
		if(isMoveMode == MoveMode.Runaway){
			return false;
		}
		if (nextMoveMode == MoveMode.None && nextActionMode == ActionMode.None)
		{
			if (!Patrol || PatrolEnd)
			{
				if (m_CharacterAI_Time!=null)
				{
					m_CharacterAI_Time.SetComplete();
				}
				isMoveMode = MoveMode.None;
				if (m_CharacterAI_Time!=null)
				{
					m_CharacterAI_Time.Next(false);
				}

				ComeNearTalkReset();
				ChatCnt=0;ChatWait=0;
				return true;
			}
			
		}

		if(nextMoveMode != MoveMode.None)
		{
			// With Goto and Sit both queued, ChangeMoveMode(Goto) runs its setup and the lines
			// below then overwrite the mode with Action and Sit.
			ChangeMoveMode(nextMoveMode);
		}

		if(nextActionMode != ActionMode.None)
		{
			
	        isMoveMode = MoveMode.Action;
	        isActionMode = nextActionMode;
	    }


		nextMoveMode=MoveMode.None;
		nextActionMode=ActionMode.None;

		ComeNearTalkReset();

		ChatCnt=0;ChatWait=0;

		return false;
	}

	/// <summary>
	/// Shows a mood particle over the head based on likability toward the player: hearts above 70,
	/// fun for a non-negative score with positive mood, anger for a negative score or negative
	/// mood. Fleeing and fighting hide the friendly ones.
	/// </summary>
	public void CheckMoodParticle(){
		if(isMoveMode == MoveMode.Runaway){
			if(m_ParticleAnger!=null && m_ParticleAnger.activeSelf){m_ParticleAnger.SetActive(false);}
			if(m_ParticleFun!=null && m_ParticleFun.activeSelf){m_ParticleFun.SetActive(false);}
			if(m_ParticleHeart!=null && m_ParticleHeart.activeSelf){m_ParticleHeart.SetActive(false);}
			return ;
		}
		if(isMoveMode == MoveMode.Attack || isMoveMode == MoveMode.Chase){
			if(m_ParticleFun!=null && m_ParticleFun.activeSelf){m_ParticleFun.SetActive(false);}
			if(m_ParticleHeart!=null && m_ParticleHeart.activeSelf){m_ParticleHeart.SetActive(false);}
			return ;
		}

		var tmp = m_CharacterStatus.Likability[SystemManager.Instance.m_CharacterStatus.ID];
		if(tmp  > 70){
			// This whole reaction runs only while m_ParticleHeart is null; HideParticle only
			// deactivates it, so later calls skip the block while it exists.
			if(m_ParticleHeart == null){
				m_ParticleHeart = Instantiate(ParticleManager.Instance.Heart.gameObject);
				m_ParticleHeart.transform.SetParent(m_Animator.GetBoneTransform(HeadBone));
				m_ParticleHeart.transform.localPosition=Vector3.zero;
				Invoke("HideParticle",10);
				if(m_CharacterStatus.Headtrm.GetComponentInChildren<LoveFaceHot>()==null){
					ParticleManager.Instance.MakeParticle(gameObject,ParticleManager.Ptype.Blush,true);
				}
				// At 100 or more the greeting line depends on Sex and a random 0 to 2 roll, which
				// can replace it; at 90 to 99 and above 70 other fixed lines are used, and
				// defenders do not speak at 90 and above.
				if(tmp>=100){
					if(isMoveMode!=MoveMode.Defend){
						if(m_CharacterStatus.Sex==0){
							m_chatEvent.str_Aisatu = SingletonMonoBehaviour<Localize>.Instance.FindChat("お前のすべてが欲しい");
						}else{
							m_chatEvent.str_Aisatu = SingletonMonoBehaviour<Localize>.Instance.FindChat("あなたが好きでたまらない");
						}
						int rnd = UnityEngine.Random.Range(0,3);
						if(rnd==0){
							m_chatEvent.str_Aisatu = SingletonMonoBehaviour<Localize>.Instance.FindChat("好きすぎて狂いそう");
						}
						if(rnd==1 && m_CharacterStatus.Sex==1){
							m_chatEvent.str_Aisatu = SingletonMonoBehaviour<Localize>.Instance.FindChat("私は あなたのものです");
						}
						m_chatEvent.Chat(m_chatEvent.str_Aisatu,10);
					}
					if(m_Sit.Kitten){
						m_RigidbodyCC.TryStartGenericAnime("Caress_idle","",false,false,true);
					}else{
						m_RigidbodyCC.TryStartGenericAnime("","talk_surprise02",false,false,false);
					}
				}
				else if(tmp >= 90){
					if(isMoveMode!=MoveMode.Defend){
						m_chatEvent.str_Aisatu = SingletonMonoBehaviour<Localize>.Instance.FindChat("大好き♪");
						m_chatEvent.Chat(m_chatEvent.str_Aisatu,10);
					}
				}
				else{
					m_chatEvent.str_Aisatu = SingletonMonoBehaviour<Localize>.Instance.FindChat("好き。");
					m_chatEvent.Chat(m_chatEvent.str_Aisatu,10);
				}
				m_CharacterStatus.SetShapeMouthSmile();               
				// A character that likes the player enough starts defending the player.
				DefendStart(SystemManager.Instance.m_Character);
			}
		}else{
            if (m_CharacterStatus.Headtrm != null)
            {
                var LoveFaceHot = m_CharacterStatus.Headtrm.GetComponentInChildren<LoveFaceHot>();
                if (LoveFaceHot != null)
                {
                    Destroy(LoveFaceHot.gameObject);
                }
			}
			// A score of 0 or more with mood exactly 0 shows neither particle.
			if(tmp >= 0 && m_CharacterStatus.isMood > 0){
				if(m_ParticleFun == null){
					m_ParticleFun = Instantiate(ParticleManager.Instance.Fun.gameObject);
					m_ParticleFun.transform.SetParent(m_Animator.GetBoneTransform(HeadBone));
					m_ParticleFun.transform.localPosition=Vector3.zero;
					Invoke("HideParticle",10);
				}
			}
			else if(tmp < 0 || m_CharacterStatus.isMood < 0){
				if(m_ParticleAnger == null){
					m_ParticleAnger = Instantiate(ParticleManager.Instance.Anger.gameObject);
					m_ParticleAnger.transform.SetParent(m_Animator.GetBoneTransform(HeadBone));
					m_ParticleAnger.transform.localPosition=Vector3.zero;
					Invoke("HideParticle",10);
				}
			}
		}
		
	}
	void HideParticle(){
		if(m_ParticleAnger!=null && m_ParticleAnger.activeSelf){m_ParticleAnger.SetActive(false);}
		if(m_ParticleFun!=null && m_ParticleFun.activeSelf){m_ParticleFun.SetActive(false);}
		if(m_ParticleHeart!=null && m_ParticleHeart.activeSelf){m_ParticleHeart.SetActive(false);}
	}

	/// <summary>
	/// Entering a Sit-layer trigger enables the Sit ability; while SitDisableColFlag is set, any
	/// contact turns the capsule into a trigger so the character walks through.
	/// </summary>
	void	OnTriggerEnter(Collider col)
	{
		OnTriggerEnterSmall(col);
		if(m_Sit != null && LayerMask.LayerToName(col.gameObject.layer)=="Sit")
        {m_Sit.enabled=true;}
		if(SitDisableColFlag && m_CapsuleCollider.enabled)
		{ActiveCol(false);}
        if (col.CompareTag("WalkStop") && isMoveMode != MoveMode.Attack && isMoveMode != MoveMode.Chase && isMoveMode != MoveMode.Pannic && isMoveMode != MoveMode.Runaway)
        {
            WalkStop = true;
        }
	}
	/// <summary>
	/// A Player-tagged character forwards contact with an Enemy or Character-tagged object to that
	/// object's CharacterAI, passing its own capsule, so the other side reacts to the player too.
	/// </summary>
	public void OnTriggerEnterSmall(Collider col)
	{
		if(CompareTag("Player")){
			if(!col.CompareTag("Enemy") && !col.CompareTag("Character 1") && !col.CompareTag("Character 2")){
				return;
			}
			var tmp = col.gameObject.GetComponent<CharacterAI>();
			if(tmp!=null){
				tmp.OnTriggerEnterSmall(m_CapsuleCollider);
			}
		}
		// Trigger colliders and a disabled component are ignored; the player's own forwarding
		// above still happens.
		if(col.isTrigger || !enabled){return;}

		var tagID=GetTagID(col.tag);
		if(tagID == tagID.Player){
			CheckMoodParticle();
		}

		if (tagID != tagID.None)
        {
			if (isPurposeMode == PurposeMode.Defender || isPurposeMode ==PurposeMode.Attacker  || isMoveMode == MoveMode.Attack || isMoveMode == MoveMode.Defend)
            {
                if(isMoveMode == MoveMode.Return)
                {
                    if(tagID==tagID.Point && Agent_Target!=null)
                    {
						if(Agent_Target.position == col.transform.position)
						{NavReturned = true;}
                    }
                }
				
                //敵が来た時の処理,ここで攻撃開始
				if(GetTagID(tag) == tagID.Enemy || tagID == tagID.Enemy){
					// Combat starts only between one Enemy and one non-Enemy; two Enemy-tagged
					// characters ignore each other, and Point triggers never count as opponents.
					if(GetTagID(tag) == tagID.Enemy && tagID == tagID.Enemy)
					{
						return;
					}else{
						
						if(tagID!=tagID.Point){
							AttackerAdd(col.gameObject);
							ChangeMoveMode(MoveMode.Attack);
							AttackTime = 0;
							Agent_Target = col.gameObject.transform;
							NavMeshSwitch(true, true);
							if(m_Agent.hasPath)
							{
								m_Agent.ResetPath();
							}
							// A frozen body is unfrozen, ending with only rotation locked, so it
							// can move to fight.
							if(m_Rigidbody.constraints == RigidbodyConstraints.FreezeAll)
							{
								m_Rigidbody.constraints = RigidbodyConstraints.None;
								m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
							}
						}
					}
				}
			}
        }
	}
    public void OnTriggerEnterMiddle(Collider col)
    {
        ChaseTriggerEnter(col);
    }
	void OnTriggerExit(Collider col)
	{
		if (!enabled)
		{return;}
		OnTriggerExitSmall(col);
		if (col.CompareTag("WalkStop"))
		{
            WalkStop = false;

        }
	}
	/// <summary>
	/// A non-Enemy character forwards an Enemy leaving its trigger to that enemy's CharacterAI,
	/// mirroring the enter path.
	/// </summary>
	public void OnTriggerExitSmall(Collider col)
	{
		if(!CompareTag("Enemy") && col.CompareTag("Enemy")){
			var tmp = col.gameObject.GetComponent<CharacterAI>();
			if(tmp!=null){
				tmp.OnTriggerExitSmall(m_CapsuleCollider);
			}
		}
		if(col.isTrigger || !enabled){return;}
		switch (GetTagID(col.tag))
		{
		case tagID.None:
			break;
		case tagID.Point:
			break;
		default:
			if (isPurposeMode == PurposeMode.Defender || isPurposeMode == PurposeMode.Attacker || isPurposeMode == PurposeMode.Catcher)
			{
				if (isPurposeMode == PurposeMode.Defender || isPurposeMode == PurposeMode.Attacker)
				{
					// When the current first attacker leaves alive during an attack, Chase is
					// queued for FixedUpdate to promote.
					if (isMoveMode == MoveMode.Attack && m_Attacker[0] == col.gameObject && m_Attacker[0].GetComponent<Health>().CurrentHealth > 0)
					{
						nextMoveMode = MoveMode.Chase;
					}
				}
			}
			break;
		}
	}

    /// <summary>
    /// Leaving the middle trigger tells a defender that its charge has moved away, so Defend sends
    /// it back.
    /// </summary>
    public void OnTriggerExitMiddle(Collider col)
    {
        if (isPurposeMode == PurposeMode.Defender && DefendHuman)
        {
            if (col.gameObject == DefendCharacter)
            {
                DefendReturned = false;
            }
        }
    }
	/// <summary>
	/// Leaving the big trigger runs the exit logic and, for characters shown only when visible,
	/// asks SystemManager to hide this one.
	/// </summary>
	public void OnTriggerExitBig(Collider col)
	{
		TriggerExit(col);
		if(m_CharacterStatus.ActiveOnVisible){
			SystemManager.Instance.CharacterUnVisible(gameObject);
		}
	}
	
	/// <summary>
	/// Maps tag strings to tagID; untagged and any other tag map to None, which every trigger
	/// handler ignores.
	/// </summary>
	private	tagID	GetTagID(string tag)
	{
		if(tag=="Player"){return tagID.Player;}
		if(tag=="Character 1"){return tagID.Character1;}
		if(tag=="Character 2"){return tagID.Character2;}
		if(tag=="Enemy"){return tagID.Enemy;}
		if(tag=="Point"){return tagID.Point;}
		return tagID.None;
	}
	private enum tagID
	{
		None,
		Player,
		Character1,
		Character2,
		Enemy,
		Point
	}
    /// <summary>
    /// Called for the middle trigger. Enemies target only Player and Character 1 tags and switch to
    /// Attack; non-enemy combatants react only to Enemy tags and not while already defending or
    /// attacking. Other visible characters are shown and get LookAtIK and chat turned on.
    /// </summary>
    void ChaseTriggerEnter(Collider col)
    {
		if(!enabled){return;}
		tagID tagID=GetTagID(col.tag);
		
        if (tagID != tagID.None && tagID !=tagID.Point)
        {
			if (m_Health.CurrentHealth > 0)
            {
				// The other collider must carry Health, and for LookAtIK an Animator, or these
				// reads throw.
				if (col.gameObject.GetComponent<Health>().CurrentHealth <= 0)
				{
					return;
				}

                if (isPurposeMode == PurposeMode.Defender || isPurposeMode == PurposeMode.Attacker || isPurposeMode == PurposeMode.Catcher)
                {
					
                    if (GetTagID(tag) != tagID.Enemy)
                    {
                        if(tagID!=tagID.Enemy)
						{
							return;
						}
                        else if(isMoveMode==MoveMode.Defend || isMoveMode == MoveMode.Attack)
						{
							return;
						}
                    }
                    if (GetTagID(tag) == tagID.Enemy)
                    {
						if(tagID!=tagID.Player && tagID!=tagID.Character1){return;}
						SystemManager.Instance.BattleCntAdd(gameObject,true);
						Agent_Target = col.gameObject.transform;
                        ChangeMoveMode(MoveMode.Attack);
						Patrol=false;
                    }
					if(m_IsRendered._isRendered){
						CharaView(true);
						if(m_Agent!=null){
							m_Agent.enabled = true;
						}
						if (m_Agent.enabled && m_naveMeshAgentBridge != null)
						{
							m_naveMeshAgentBridge.enabled = true;
						}
						if(BoneScriptAnimeAttached)
						{
							m_BoneScriptAnimation.enabled = false;
						}
					}
				}else{
					if(m_IsRendered._isRendered){
						CharaView(true);
						if(BoneScriptAnimeAttached)
						{
							m_BoneScriptAnimation.enabled = false;
						}
					}
				}
				if (m_spmove != null)
				{
					m_spmove.Stop();
				}

                if (m_FinalIKControllerBridge != null)
                {
                    m_FinalIKControllerBridge.enabled = true;
                }
                if (m_LookAtIK != null) {
                   	m_LookAtIK.solver.target = col.gameObject.GetComponent<Animator>().GetBoneTransform(HeadBone);
                    m_LookAtIK.enabled = true;
				}
				if(m_chatEvent != null)
				{
					m_chatEvent.enabled=true;
				}

			}
		}
    }
    /// <summary>
    /// A defender with a spline path returns when the player leaves, an Enemy leaving lowers the
    /// battle count, and chat is switched off unless a Character 1 object is the one leaving.
    /// </summary>
    void TriggerExit(Collider col)
	{
		if (col.isTrigger || !enabled) {return;}
		switch (GetTagID(col.tag))
		{
		case tagID.None:
			break;
		case tagID.Point:
			break;
		default:
			if (m_Health.CurrentHealth > 0 && m_spmove != null)
			{
				if (GetTagID(col.tag) == tagID.Player && isPurposeMode == PurposeMode.Defender && isMoveMode != MoveMode.PathMotion)
				{
		            ChangeMoveMode(MoveMode.Return);
				}
			}
			if(GetTagID(col.tag) == tagID.Enemy){
				SystemManager.Instance.BattleCntAdd(gameObject,false);
			}
			
			
			if(GetTagID(col.tag) != tagID.Character1 && m_chatEvent != null)
			{
				m_chatEvent.enabled=false;
			}
			
			break;
		}
	}
	/// <summary>
	/// Puts a patrol back at its unstarted state so the next patrol tick picks point 0.
	/// </summary>
	public void ResetPatrol(){
		isPatroled = -1;PatrolEnd=false;MoveComplite=false;
	}
	/// <summary>
	/// Both flags are overwritten with true on entry, so every call enables the agent, the bridge,
	/// the rigidbody controller and the animator. A fully frozen body is the exception: if the
	/// agent has a path, it drives the transform directly and the controller and animator stay off.
	/// </summary>
	public void NavMeshSwitch(bool SW,bool AnimatorSW){
		SW=true;
		AnimatorSW=true;
		m_Agent.enabled = SW;
	    if (m_Rigidbody.constraints == RigidbodyConstraints.FreezeAll)
	    {
	        if (m_Agent.enabled && m_Agent.hasPath)
	        {
				m_Agent.updatePosition=true;
	        	m_naveMeshAgentBridge.enabled = false;
	        	m_RigidbodyCC.enabled = false;
	        	m_Animator.enabled = false;
			}
			return;
	    }
		if(SW==true){
			if(!m_Agent.updatePosition)
			{
            	// Syncing nextPosition to the transform keeps the agent from snapping the body to
            	// the agent's old position.
            	m_Agent.nextPosition = transform.position;
			}
			m_Agent.updatePosition=!m_RigidbodyCC.enabled;
			m_Agent.nextPosition = transform.position;
		}
		m_Agent.enabled = SW;

		m_naveMeshAgentBridge.enabled = SW & AnimatorSW;
		if(!m_Agent.enabled){
			m_naveMeshAgentBridge.enabled=false;
		}
		m_Rigidbody.isKinematic = !AnimatorSW;
		m_RigidbodyCC.enabled=AnimatorSW;
		if(!m_Rigidbody.isKinematic  && m_Rigidbody.useGravity && !m_CapsuleCollider.enabled)
		{
			m_CapsuleCollider.enabled=true;
			m_CapsuleCollider.isTrigger=false;
		}
		m_Animator.enabled = AnimatorSW;
		if(SW){
			if(m_spmove != null)
			{
				m_spmove.Stop();
			}
		}
	}
	/// <summary>
	/// Stops and disables the agent and its bridge, leaving the transform where it is.
	/// </summary>
	public void NavMeshOFF()
	{
		if(m_Agent.hasPath)
		{m_Agent.isStopped=true;}
		if(m_Agent.enabled)
		{m_Agent.updatePosition=false;}
		m_Agent.enabled = false;
		m_naveMeshAgentBridge.enabled = false;
		if(m_IsRendered != null){
			m_IsRendered.isNavMesh=false;
		}	
	}

	/// <summary>
	/// Events fire before any filtering. A living character ignores a hit from someone it likes
	/// while health is above 85; otherwise it records the attacker and after 1 second (4 when
	/// ragdolled) either fights back, if RevengeCheck passes, or flees. Nearby characters are
	/// alerted 0.2 seconds later.
	/// </summary>
	public void OnDamage(GameObject Attacker)
	{
		if(Attacker!=null){
			bool isDeath=false;
			// Health already at zero or below counts as death; a dead character still sends the
			// alert.
			if (m_Health.CurrentHealth <= 0)
			{isDeath = true;}
			if (EventOnDamage)
			{
				if(isDeath==false)
				{
					m_Event.Invoke(0);
				}
			}
			if(EventOnDeath)
			{
				if(isDeath==true)
				{
					m_EventDeath.Invoke(0);
				}
			}
			if(FriendlyFire==false && CompareTag("Enemy") && Attacker.CompareTag("Enemy")){return;}
            HasWeaponCheck();
            bool revengeCheck = RevengeCheck();
			CharacterStatus CharaStatus = Attacker.GetComponent<CharacterStatus>();
			// Keeps an attacker with positive likability from being recorded while this character
			// is barely hurt.
			if (isDeath == false)
			{
                //敵でも良い子なら返り討ちにしない
                if (CharaStatus != null && CharaStatus.ID != -1 && m_CharacterStatus.Likability[CharaStatus.ID] > 0 && m_Health.CurrentHealth > 85)
                {
                    return;
                }
				AttackerAdd(Attacker);
				if (revengeCheck)
				{Agent_Target = Attacker.transform;}
			}
            float Invoketime = 1;
			if (m_RagdollGenerater!=null && m_RagdollGenerater.isRagDoll){Invoketime=4;}
			if(isDeath==false){
	            if (revengeCheck)
	            {
	                ChangeMoveMode(MoveMode.Attack);
	                Invoke("AttackerStart", Invoketime);
	            }
	            else
	            {
	                Patrol=false;
	                Invoke("RunawayStart", Invoketime);
				}
			}
			// Names containing "Keikan" also start a police chase of the attacker.
			if(name.IndexOf("Keikan") >= 0){PoliceManager.Instance.KeikanChase(true,Attacker);}
			Invoke("AlertColInvoke",0.2f);
		}
	}

	/// <summary>
	/// Invoked after a retaliating hit: the character becomes an Attacker, the attack clock
	/// restarts, and collisions return if they were off for sitting.
	/// </summary>
	private void AttackerStart()
	{
		isPurposeMode = PurposeMode.Attacker;
		AttackTime = 0;
		if(SitDisableColFlag)
		{
			ActiveCol(true);
			SitDisableColFlag = false;
		}
	}
	/// <summary>
	/// Fleeing ends throttling and raises Speed to at least 3.
	/// </summary>
	public void RunawayStart()
	{
		ChangeMoveMode(MoveMode.Runaway);
		WalkStop = false;
		if (SitDisableColFlag)
		{
			ActiveCol(true);
			SitDisableColFlag = false;
		}
		LoopControl=false;LoopControlBai=1;
		if (Speed < 3)
		{
			Speed = 3;
		}
	}
	/// <summary>
	/// Newest first: adding E to [A, B, C, D] gives [E, A, B, C]. An object with this character's
	/// name is skipped.
	/// </summary>
	public void AttackerAdd(GameObject attacker)
	{
		if(attacker.name == name)
		{
			return;
		}
		for (int i = m_Attacker.GetLength(0) - 1; i > 0; i--)
		{
			m_Attacker[i] = m_Attacker[i - 1];
		}

		m_Attacker[0] = attacker;
	}
	/// <summary>
	/// Clears every slot and lowers the battle count for this character.
	/// </summary>
	public void AttackerReset()
	{
		for (int i = 0; i < m_Attacker.GetLength(0); i++)
		{
			m_Attacker[i] = null;
		}
		SystemManager.Instance.BattleCntAdd(gameObject,false);
	}
	/// <summary>
	/// A slot whose object is dead and not player-controlled gets the next slot's entry, and the
	/// last slot is cleared instead; Enemy-tagged dead entries also lower the battle count. Snipers
	/// with no attacker left target the player.
	/// </summary>
	private void AttackerCheck()
	{
		for (int i = 0; i < m_Attacker.GetLength(0); i++)
		{
			if (m_Attacker[i] != null)
			{
				Health target = m_Attacker[i].GetComponent<Health>();
				if (target != null)
				{
					
					if (target.CurrentHealth <= 0 && target.GetComponent<ControlFreak2Input>()==null)
					{
						if(m_Attacker[i].CompareTag("Enemy")){SystemManager.Instance.BattleCntAdd(gameObject,false);}
						if (i == m_Attacker.GetLength(0) - 1)
						{
							m_Attacker[i] = null;
						}
						else
						{
							m_Attacker[i] = m_Attacker[i + 1];
						}
					}
				}
			}
		}
		if(isSniper){
			if(m_Attacker[0]==null){
				m_Attacker[0]=SystemManager.Instance.m_Character;
			}
		}
	}
	public void SetAttacker0(GameObject gobj){
		m_Attacker[0] = gobj;
		Agent_Target = gobj.transform;
		
	}
	/// <summary>
	/// The Animator is switched on just long enough to stop generic animations and abilities, then
	/// returned to its previous state.
	/// </summary>
	private void StopAbilities()
	{
		if(m_RigidbodyCC == null)
		{
			return;
		}
		bool animeflag=true;
        if (!m_Animator.enabled)
        {
            animeflag = false;
            m_Animator.enabled = true;
        }
        m_RigidbodyCC.TryStopGenericAnime();
		m_RigidbodyCC.TryStopAllGeneric();
        if(m_Fall!=null){m_RigidbodyCC.TryStopAbility(m_Fall);}
        if (!animeflag)
        {
            m_Animator.enabled = false;
        }
		if(m_Sleep!=null){m_Sleep.StopAbility();}
	}
	/// <summary>
	/// Sets the mode and runs its setup. Every call clears RunawayStartFlag, GotoCnt and
	/// SitDisableColFlag, and any mode except Action clears SitFlag.
	/// </summary>
	public void ChangeMoveMode(MoveMode movemode)
	{
		if(movemode == MoveMode.Defend)
		{
			isDefendCharaDrive=false;
			isDefendCharaSit=false;
			isDefendCharaOrder=false;
			isDefendCharaSleep=false;
		}
		isMoveMode = movemode;
		RunawayStartFlag = false;
        GotoCnt=0;
		SitDisableColFlag = false;
		if(movemode == MoveMode.Idle)
		{
			if(m_RagdollGenerater!=null && !m_RagdollGenerater.isRagDoll)
			{
				StopAbilities();
			}
			
			isActionMode = ActionMode.None;
			if (m_Agent.enabled && m_Agent.hasPath)
			{
				m_Agent.isStopped = true;
			};
			Patrol = false;
		}
		if (movemode == MoveMode.Defend)
		{
			
			// Defend with neither target nor charge keeps the mode but skips its setup.
			if(Agent_Target==null && DefendCharacter==null)
			{
				return;
			}
			if(m_RagdollGenerater!=null && !m_RagdollGenerater.isRagDoll)
			{
				StopAbilities();
			}
			NavMeshSwitch(true,true);
			if (m_Agent.speed < 1)
			{
				m_Agent.speed = 3;
			}
			isActionMode = ActionMode.None;
			if(Agent_Target!=null)
			{
				DefendCharacter=Agent_Target.gameObject;
			}
			if(DefendCharacter!=null)
			{
				DefendCharacter.GetComponent<CharacterStatus>().AddDefenderChara(gameObject);
			}
			
			Patrol = false;
		}

		if (movemode == MoveMode.Chase)
		{
			if(m_Sit != null){m_Sit.StopAbility();}//回転の邪魔しないように
			if(m_RagdollGenerater!=null && !m_RagdollGenerater.isRagDoll)
			{
				StopAbilities();
			}
			NavMeshSwitch(true,true);
			isActionMode = ActionMode.None;
			Patrol = false;
		}
		if (movemode == MoveMode.Attack)
		{
			m_CharacterStatus.SetShapeAnger();
			if(m_Sit != null){m_Sit.StopAbility();}
			if(m_RagdollGenerater!=null && !m_RagdollGenerater.isRagDoll)
			{
				StopAbilities();
			}
			if (m_Attacker[0] != null)
			{
				Agent_Target = m_Attacker[0].transform;
			}
			BattleBGMCheck();
			if(m_RagdollGenerater!=null && !m_RagdollGenerater.isRagDoll)
			{
				CharaView(true);
			}
			CheckMoodParticle();
			isActionMode = ActionMode.None;
			Patrol = false;
			// An attacker stays in place: the agent stops driving the transform, is synced to it
			// and has its velocity zeroed.
			m_Agent.updatePosition = false;
			m_Agent.nextPosition = transform.position;
			m_Agent.velocity = new Vector3(0, 0, 0);
			if(m_RagdollGenerater==null || !m_RagdollGenerater.isRagDoll)
			{
				if (m_CharacterIK != null)
				{
					m_CharacterIK.enabled = true;
				}
			}
			

		}

		// Return clears attackers, queues PathMotion and paths the agent to the charge, or to
		// DefendPoint when one is set; one of them must exist.
		if (movemode == MoveMode.Return)
        {
            AttackerReset();
            nextMoveMode = MoveMode.PathMotion;

            m_Agent.enabled = true;

			if(DefendHuman)
			{
				Agent_Target=DefendCharacter.transform;
			}
			
			if(DefendPoint != null){
				Agent_Target = DefendPoint;
			}

            m_Agent.destination = Agent_Target.position;
			Patrol = false;
        }
		// PathMotion hands movement to the spline mover, which must exist, and drops the agent
		// path and target.
		if(movemode == MoveMode.PathMotion){
			m_spmove.moveToPath = true;
			m_spmove.StartMove();
			nextMoveMode = MoveMode.None;
			NavReturned = false;
			m_Agent.ResetPath();
			Agent_Target = null;
		}

        // Fleeing drops any charge, restores the saved purpose, and empties the queue so nothing
        // interrupts the flight.
        if (movemode == MoveMode.Runaway)
        {
        	if(DefendHuman)
            {
                if(DefendCharacter!=null)
                {
                    DefendCharacter.GetComponent<CharacterStatus>().RemoveDefenderChara(gameObject);
                }
                DefendCharacter=null;
                DefendHuman=false;
                if(PurposeModeOriginal!=PurposeMode.None)
                {
                    isPurposeMode = PurposeModeOriginal;
                }

            }
			CheckMoodParticle();
			if(m_RagdollGenerater!=null && !m_RagdollGenerater.isRagDoll)
			{
				StopAbilities();
			}
			nextMoveMode = MoveMode.None;
			nextActionMode=ActionMode.None;
			NavReturned = false;
			Patrol=false;
        }
		
		
		if (movemode == MoveMode.Goto)
		{
			StopAbilities();
		}

		if (movemode == MoveMode.Action)
		{
			if (nextActionMode != ActionMode.None)
			{
				isActionMode = nextActionMode;
				nextActionMode = ActionMode.None;
				Patrol = false;
			}	
		}else{SitFlag=false;}
	}

    /// <summary>
    /// Counts a battle when the target's name equals the player object's name and this character is
    /// alive.
    /// </summary>
    private void BattleBGMCheck()
    {
		if(Agent_Target!=null && Agent_Target.gameObject.name==SystemManager.Instance.m_Character.name && m_Health.CurrentHealth>0)
		{
			SystemManager.Instance.BattleCntAdd(gameObject,true);
		}
	}

	/// <summary>
	/// Walks PatrolPoint in Point mode with a squared arrival radius of 0.5. On each arrival the
	/// grandparent of GameObjects[index] moves to one of six ItagakiPos slots chosen by the point's
	/// local position, the object appears one second later, the character faces the point's yaw and
	/// the Itagaki generic starts.
	/// </summary>
	private void Itagaki(Transform[] PointTrms, GameObject[] Objs)
	{
		if(Patrol)
		{
			if(PatrolEnd && !m_RigidbodyCC .GetComponent<Generic>().IsActive)
			{
				if(m_RigidbodyCC.enabled)	
				{
					StopMove();
					TrophyManager.Instance.SitAreaCheckAll();
				}
				MoveComplite = true;
				Patrol = false;
				CheckComplite();
			}
			if(PatrolPoint.GetLength(0) > 0 && m_Health.CurrentHealth > 0 && !PatrolEnd)
			{
				if(isPatroled == -1)
				{
					if(m_Sit!=null && m_Sit.IsActive)
					{
						m_Sit.StopAbility();
					}
					isPatroled++;
					Agent_Target = PatrolPoint[isPatroled];
					if(m_IsRendered!=null)
					{
						m_IsRendered.isNavMesh=false;
					}
					Speedtmp=Speed;
					if(m_LookAtIK != null){m_LookAtIK.enabled=false;}
				}
				if(isPatrolMode == PatrolMode.Point)
				{
					m_Agent.enabled = false;
					m_naveMeshAgentBridge.enabled = false;
					m_Animator.enabled = m_RigidbodyCC.enabled;
					distance = (transform.position - Agent_Target.position).sqrMagnitude;
		    		// Speed was zeroed on the last arrival and climbs back by 0.1 per tick toward
		    		// Speedtmp.
		    		if(distance > 0.5f)
		    		{
		    			if(Speed<Speedtmp)
		    			{
		    				Speed=Speed+0.1f;
		    			}
						Vector3 move = Vector3.zero;
						Vector3 targetPosition = new Vector3(Agent_Target.position.x, transform.position.y, Agent_Target.position.z);
						if (m_RigidbodyCC.enabled)
						{
							var rotation = Quaternion.LookRotation(m_Transform.forward);
							move = m_Transform.InverseTransformPoint(Agent_Target.position);
							move.y = 0f;
							if (move.sqrMagnitude > 1f) {
								move.Normalize ();
								// Slow down near the destination.
								if (distance < 1) {
									move *= m_ArriveRampDownCurve.Evaluate(1 - distance) ;
								}
							}
							m_Rigidbody.isKinematic = false;
							m_CapsuleCollider.enabled=true;
							m_RigidbodyCC.Move (move.x * Speed, move.z * Speed, rotation);
						}
						else
						{
							transform.LookAt(targetPosition);
							m_Rigidbody.isKinematic = true;
							m_CapsuleCollider.enabled=false;
							var newPosition = Vector3.MoveTowards(transform.position, Agent_Target.position, Time.deltaTime * Speed * 4 * LoopControlBai);
							transform.position = newPosition;
						}
					}
				}
				
				if(Agent_Target!=null && isPatrolMode == PatrolMode.Point)
				{
		            if (distance < 0.5f)
		            {
						if(Speed > 0)
						{
							Speedtmp=Speed;
							Speed=0;
						}
						if(GameObjects.GetLength(0)>isPatroled){
							// A point at local (-12, 4) falls in the x below -10, y 3 to 6 band
							// and uses ItagakiPos[2]; points with x between -10 and -5, or y in
							// the gaps between the bands, move nothing.
							var tmptrm = GameObjects[isPatroled].transform.parent.parent;
							if(PatrolPoint[isPatroled].transform.localPosition.x < -10 && PatrolPoint[isPatroled].transform.localPosition.y < 2)
							{
								tmptrm.localPosition=SchoolItagakiManager.Instance.ItagakiPos[0].localPosition;
							}
							if(PatrolPoint[isPatroled].transform.localPosition.x > -5 && PatrolPoint[isPatroled].transform.localPosition.y < 2)
							{
								tmptrm.localPosition=SchoolItagakiManager.Instance.ItagakiPos[1].localPosition;
							}
							if(PatrolPoint[isPatroled].transform.localPosition.x < -10 && PatrolPoint[isPatroled].transform.localPosition.y > 3 && PatrolPoint[isPatroled].transform.localPosition.y < 6)
							{
								tmptrm.localPosition=SchoolItagakiManager.Instance.ItagakiPos[2].localPosition;
							}
							if(PatrolPoint[isPatroled].transform.localPosition.x > -5 && PatrolPoint[isPatroled].transform.localPosition.y > 3 && PatrolPoint[isPatroled].transform.localPosition.y < 6)
							{
								tmptrm.localPosition=SchoolItagakiManager.Instance.ItagakiPos[3].localPosition;
							}
							if(PatrolPoint[isPatroled].transform.localPosition.x < -10 && PatrolPoint[isPatroled].transform.localPosition.y > 7)
							{
								tmptrm.localPosition=SchoolItagakiManager.Instance.ItagakiPos[4].localPosition;
							}
							if(PatrolPoint[isPatroled].transform.localPosition.x > -5 && PatrolPoint[isPatroled].transform.localPosition.y > 7)
							{
								tmptrm.localPosition=SchoolItagakiManager.Instance.ItagakiPos[5].localPosition;
							}
							ItagakiNum = isPatroled;
							Invoke("ItagakiInvoke",1);
						}
						transform.localRotation=Quaternion.Euler(new Vector3(0,PatrolPoint[isPatroled].transform.localEulerAngles.y,0));
                        isPatroled++;
						
						if(PatrolEnd==false)
                    	{
							m_RigidbodyCC.TryStopAllAbilities();
							m_RigidbodyCC.TryStartGeneric("Itagaki");
						}

						if(m_LookAtIK != null){m_LookAtIK.enabled=false;}
		                bool isEnd = false;
		                if (PatrolPoint.GetLength(0) <= isPatroled) { isEnd = true;}
		                else if (PatrolPoint[isPatroled] == null) { isEnd = true; }

		                if (isEnd)
		                {
		                    if (PatrolLoop)
		                    {
		                        isPatroled = 0;
		                    }
		                    else {PatrolEnd = true;}
						}
						if (PatrolEnd==false && !isEnd)
		                {
		                    Agent_Target = PatrolPoint[isPatroled];
						}

						
		            }
		        }
			}
		}
	}
	/// <summary>
	/// Shows the object saved in ItagakiNum if the index is in range and the slot is filled.
	/// </summary>
	public void ItagakiInvoke()
	{
		if(GameObjects.GetLength(0)>ItagakiNum)
		{
			if(GameObjects[ItagakiNum] != null){
				GameObjects[ItagakiNum].SetActive(true);
			}
		}
	}
	private int DanceTriggerID=0;
	public void SetDanceTriggerID(int gid)
	{
		DanceTriggerID=gid;
	}
	/// <summary>
	/// Stops a generic animation whose base state contains "NOT01". If this component is disabled,
	/// it ends the dance on the DanceTrigger that started it, restores the backed-up sit and action
	/// state, and runs OnEnable's restore path before enabling; Unity then calls OnEnable again.
	/// </summary>
	public void DanceEnd_AIActive(){
        if(GetComponent<GenericAnime>().GetBaseState().IndexOf("NOT01") >= 0)
        {
            m_RigidbodyCC.TryStopGenericAnime();
        }
        if(!enabled)
		{
            if(DanceTrigger.Instance!=null && DanceTrigger.Instance.gameObject.GetInstanceID()==DanceTriggerID)
            {
                DanceTrigger.Instance.DanceEnd();
            }
			if(m_IsRendered==null)
			{
				m_IsRendered = GetComponentInChildren<IsRendered>();
			}
			
			m_IsRendered.enabled=true;
			RestoreAI();
			Disabled=true;
			OnEnable();
			enabled = true;
        }
    }
	bool SitFlagBU=false;
	ActionMode isActionModeBU;
	/// <summary>
	/// Saves SitFlag and isActionMode for RestoreAI to put back later.
	/// </summary>
	public void BackUpAI()
	{
		SitFlagBU=SitFlag;
		isActionModeBU = isActionMode;
	}
	public void RestoreAI()
	{
		SitFlag=SitFlagBU;
		isActionMode = isActionModeBU;
	}
	/// <summary>
	/// Sits again on the remembered seat when SitFlag is set but the ability stopped; a character 3
	/// or more squared units away (about 1.73) is moved onto the seat first.
	/// </summary>
	void SitRestore()
	{
		if(SitFlag)
		{
			if(!m_Sit.IsActive)
			{
				
				if(m_SittingSeat!=null)
				{
					m_Sit.m_SitObject = m_SittingSeat;
					if((m_Sit.m_SitObject.transform.position-transform.position).sqrMagnitude >= 3f){
						transform.position=m_Sit.m_SitObject.transform.position;
					}
					m_Sit.StartAbility();
				}
			}
		}
	}
	/// <summary>
	/// Fights back only with a weapon and either an aggressive personality, negative mood or the
	/// Revenge flag; HasWeapon must have been filled by HasWeaponCheck.
	/// </summary>
	bool RevengeCheck()
	{
		if(m_CharacterStatus.isPersonality == CharacterStatus.Personality.Kougeki || m_CharacterStatus.isMood<0 || m_CharacterStatus.Revenge)
		{ 
			if(HasWeapon){
				return true;
			}else{
				return false;
			}
		}else
		{
			return false;
		}
	}
    /// <summary>
    /// First tick: pick a destination and speak. Later ticks: run there on the agent and, within 2
    /// squared units, finish, reporting the attacker to police at a destination whose name contains
    /// "Kouban".
    /// </summary>
    private void Runaway()
    {
		if(m_Agent==null){
			return;
		}
		m_Agent.speed=3;
        if (RunawayStartFlag==false)
        {
            RunawayStartFlag = true;
            m_RigidbodyCC.TryStopAllAbilities();
            isActionMode = ActionMode.None;
            Patrol = false;

			// Three times in four the character runs home and queues SleepDiss, unless the home
			// point's name contains either of two fixed substrings.
			if(m_CharacterStatus.HomePoint!=null && UnityEngine.Random.Range(0,4)<3 
			&& m_CharacterStatus.HomePoint.name.IndexOf("N_BiruBigGenkan")==-1
			&& m_CharacterStatus.HomePoint.name.IndexOf("Apart")==-1)
			{
				NavMeshStart(m_CharacterStatus.HomePoint);
				nextMoveMode = MoveMode.Action;
				nextActionMode = ActionMode.SleepDiss;
			}else
			{

				nextActionMode = ActionMode.Ducking;
				// Index 0 with chance 1 in 3, 1 otherwise; a point within about 4.47 units is
				// swapped for the other one: 1 becomes 0, 0 becomes -1 and then 1. RunawayPoint
				// needs two entries.
				int RUnM = UnityEngine.Random.Range(0, 3);
				if (RUnM > 0){RUnM=1;}

				Transform tRTrm = AI_MovePointManager.Instance.RunawayPoint[RUnM];
				if((tRTrm.transform.position-transform.position).sqrMagnitude < 20f)
				{
					RUnM--;
					if(RUnM<0){RUnM+=2;}
					tRTrm=AI_MovePointManager.Instance.RunawayPoint[RUnM];
				}
				NavMeshStart(tRTrm);
			}
			if(m_chatEvent != null)
			{
				m_chatEvent.Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("Heeelp!!"),5);
				if(m_CharacterStatus.Sex==0){
					m_chatEvent.str_Aisatu = SingletonMonoBehaviour<Localize>.Instance.FindChat("Nooooo!!");
				}
				if(m_CharacterStatus.Sex==1){
					m_chatEvent.str_Aisatu = SingletonMonoBehaviour<Localize>.Instance.FindChat("What's!?");
				}
				Speed=3;
			}
			m_RigidbodyCC.TryStartGenericAnime("Ducking","Ducking",false,true,false);
			isDucking=true;
		}
		else
		{
			// Ducking ends one second after the agent has a computed path.
			if(m_Agent.hasPath && !m_Agent.pathPending){
				if(isDucking){
					Invoke("DuckingOFF",1);
				}
			}
			if(m_Agent.enabled==false){NavMeshSwitch(true,true);}
			if((transform.position-Agent_Target.position).sqrMagnitude < 2f)
			{
				if(Agent_Target.name.IndexOf("Kouban") >= 0 && m_Attacker!= null)
				{
					if(m_Attacker[0]!=null && m_Attacker[0].CompareTag("Player"))
					{
						if(PoliceManager.Instance.KeikanChase(false,m_Attacker[0])){
							SystemManager.Instance.MessageAdd(SingletonMonoBehaviour<Localize>.Instance.FindKey("警察に通報された！注意！"));
						}else{
							PoliceManager.Instance.PoliceDie(GetAttacker());
						}
					}
				}
				// Changing the mode to None first lets CheckComplite run, which would return false
				// while still in Runaway.
				ChangeMoveMode(MoveMode.None);
				CheckComplite();
			}
		}
	}
	private void DuckingOFF()
	{
		m_RigidbodyCC.TryStopGenericAnime();
		isDucking=false;
	}



	void AlertColInvoke()
	{
		AlertCol(25);
	}
    /// <summary>
    /// Warns every non-Player-tagged CharacterAI on the given layer within radius of a point 1.8
    /// above this character, passing the newest attacker. Layer 2 is set on this object during the
    /// query and restored afterwards, which keeps it out of the results as long as layer 2 is not
    /// in the mask.
    /// </summary>
    public void AlertCol(float radius = 15f,string LayerName="Player")
    {
        int layerMask = LayerMask.GetMask(LayerName);

        if (Colbuffer == null)
        {
            Colbuffer = new Collider[MaxBuffer];
        }
        int defaultLayer = gameObject.layer;
        gameObject.layer = 2;
        int ColNum = Physics.OverlapSphereNonAlloc(transform.position + new Vector3(0f, 1.8f, 0f), radius, Colbuffer, layerMask);

        for (int i = 0; i < ColNum; i++)
        {
            if(!Colbuffer[i].CompareTag("Player"))
            {
                CharacterAI CAI = Colbuffer[i].gameObject.GetComponent<CharacterAI>();
                if (CAI != null)
                {
                    CAI.AlertReceive(m_Attacker[0], this.gameObject);
                }
            }
        }
        gameObject.layer = defaultLayer;
    }
    /// <summary>
    /// Ignores alerts with no attacker, enemy-on-enemy alerts, alerts about non-enemies from enemy
    /// senders, "Keikan" alerting "Keikan", and alerts whose sender is this character's own first
    /// attacker.
    /// </summary>
    public void AlertReceive(GameObject Attacker, GameObject Sender)
    {
        if (Attacker == null) { return; }
        if (CompareTag("Enemy") && Attacker.CompareTag("Enemy")) { return; }
        if (Sender.CompareTag("Enemy") && !Attacker.CompareTag("Enemy")) { return; }
        if (name.IndexOf("Keikan") >= 0 && Attacker.name.IndexOf("Keikan") >= 0) { return; }
        if (m_Attacker.GetLength(0) > 0 && m_Attacker[0] != null)
        {
            if(Sender.name == m_Attacker[0].name)
            {
                return;
            }
        }
		HasWeaponCheck();
		if (RevengeCheck())
		{
			if(Attacker.name != name){
				AttackerAdd(Attacker);
			}
			
			if(m_Sit != null && m_Sit.IsActive)
			{
				m_Sit.StopAbility();
				m_RigidbodyCC.TryStopAllAbilities();
			}
			CharacterStatus CharaStatus = Attacker.GetComponent<CharacterStatus>();
			// A character with likability above 10 toward the attacker joins the attacker list but
			// does not switch to Attack.
			if (CharaStatus == null || CharaStatus.ID==-1 || m_CharacterStatus.Likability[CharaStatus.ID]<=10)
			{
				isPurposeMode = PurposeMode.Attacker;
				ChangeMoveMode(MoveMode.Attack);
			}
			if(m_chatEvent != null)
			{
				m_chatEvent.Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("Cut it out!"),5);
				if(m_CharacterStatus.Sex==0){
					m_chatEvent.str_Aisatu = SingletonMonoBehaviour<Localize>.Instance.FindChat("Oh, you wanna go!?");
				}else{
					m_chatEvent.str_Aisatu = SingletonMonoBehaviour<Localize>.Instance.FindChat("How dare you!");
				}
				Speed=1;
                m_Agent.speed=3;
            }
		}
		else
		{
            // A character that will not fight flees unless it is already fleeing or has no agent.
            if (m_Agent != null && isMoveMode != MoveMode.Runaway)
            {
                m_chatEvent.Chat("！？", 10);
                m_chatEvent.str_Aisatu = SingletonMonoBehaviour<Localize>.Instance.FindChat("！？");

                if (Attacker == null) { return; }
                if (Attacker.name != name)
                {
                    AttackerAdd(Attacker);
                }
                ChangeMoveMode(MoveMode.Runaway);
				WalkStop=false;
				Speed=1;
            }
		}
    }


	/// <summary>
	/// True while attacking or chasing.
	/// </summary>
	public bool isAttacker()
	{
		return isMoveMode == MoveMode.Attack || isMoveMode == MoveMode.Chase;
	}

	/// <summary>
	/// Acts once waitcnt passes AttackWait. It faces the first attacker, aims IK and AIAgent at
	/// head and chest, equips the first available item if none is held, switches weapons by range
	/// and ammo, then chases or uses the item. With no attacker it promotes the queued move or
	/// falls back to Goto.
	/// </summary>
	private void Attack()
	{
		if (waitcnt > AttackWait && m_Health.CurrentHealth > 0)
		{
			if(m_RagdollGenerater!=null && m_RagdollGenerater.isRagDoll){return;}
			AttackerCheck();
			if (m_Attacker[0] != null)
			{
				Vector3 attacktarget = m_Attacker[0].transform.position;
				attacktarget.y = transform.position.y;
				transform.LookAt(attacktarget);

                var targetAnimater = m_Attacker[0].GetComponent<Animator>();
				if(targetAnimater!=null)
				{
					var tempHeadb = targetAnimater.GetBoneTransform(HeadBone);
					var tempChestb = targetAnimater.GetBoneTransform(ChestBone);
					if(m_LookAtIK!=null)
					{
						m_LookAtIK.solver.target=tempHeadb;
						m_LookAtIK.enabled = true;
					}
					if(m_AIAgent!=null)
					{
						if(tempChestb!=null)
						{
							m_AIAgent.Target = tempChestb.gameObject;
						}
						else
						{
							m_AIAgent.Target = m_Attacker[0];
						}
						m_RigidbodyCC.Aim=true;
						if (m_CharacterIK != null)
						{
							m_CharacterIK.enabled = true;
						}
					}
				}
				var itemTypes = new List<ItemType>();
				m_Inventory.GetAvailableItems (ref itemTypes);
				if (m_Inventory.GetCurrentItem (typeof (PrimaryItemType)) == null && itemTypes.Count > 0) {
					var item2 = m_Inventory.GetItem (itemTypes [0]);
					if(item2!=null)
					{
						var ia2 = item2.ItemType as PrimaryItemType;
						if(m_Inventory.GetItemCount(item2.ItemType)+m_Inventory.GetItemCount(item2.ItemType,true)>0)
						{
                        	m_Inventory.EquipItem(ia2);
						}
					}
				}
				var item = m_Inventory.GetCurrentItem (typeof (PrimaryItemType));
				ShootableWeaponFlag=false;
				if(item!=null)
				{
					// Shooting weapons are told apart by substrings of the item name or its
					// ToString text.
					ShootableWeaponFlag = item.ItemName.IndexOf("Pistol") >= 0 ||
					item.ItemName.IndexOf("Rifle") >= 0 ||
					item.ToString().IndexOf("Shot") >= 0 ||
					item.ToString().IndexOf("Rocket") >= 0
					;
				}
				int MagazineCount = 0;
				if(ShootableWeaponFlag)
				{
					MagazineCount = m_Inventory.GetItemCount(item.ItemType)+m_Inventory.GetItemCount(item.ItemType,true);
				}

				ItemHandler itemHandler = GetComponent<ItemHandler> ();
				if(!itemHandler.enabled){itemHandler.enabled=true;}
				// Holding a melee weapon with more than one item, the character switches item once
				// the target is beyond about 4.47 units (20 squared).
				if(itemTypes.Count>1 && !ShootableWeaponFlag)//近接
				{
					if((m_Attacker[0].transform.position-transform.position).sqrMagnitude > 20f)
					{
		                m_Inventory.SwitchItem(true);	
					}
				}
				// A shooter that also has a melee weapon switches when the target is within about
				// 1.41 units or the ammo count is zero.
				if(itemTypes.Count>1 && ShootableWeaponFlag && MeleeWeaponFlag)
				{
					if((m_Attacker[0].transform.position-transform.position).sqrMagnitude < 2f || MagazineCount==0){
		                m_Inventory.SwitchItem(true);
					}
				}

				// A sniper with something on the Default layer within 3 units ahead at body height
				// neither chases nor fires this turn.
				if(!isSniper || !Physics.Raycast(m_Transform.position + m_Transform.up, m_Transform.forward, out m_RaycastHit, 3f, m_DefaultLayer.value, QueryTriggerInteraction.Ignore))
				{
                    // Chase thresholds are squared: melee beyond about 1.34 units, shooters beyond
                    // about 22.4, snipers beyond about 54.8; otherwise the item is used.
                    if(!ShootableWeaponFlag && (m_Attacker[0].transform.position-transform.position).sqrMagnitude > 1.8f)
					{
						Agent_Target = m_Attacker[0].transform;
						ChangeMoveMode(MoveMode.Chase);
					}
					else if(ShootableWeaponFlag && !isSniper && (m_Attacker[0].transform.position-transform.position).sqrMagnitude > 500f)
					{
						Agent_Target = m_Attacker[0].transform;
						ChangeMoveMode(MoveMode.Chase);
					}
					else if(ShootableWeaponFlag && isSniper && (m_Attacker[0].transform.position-transform.position).sqrMagnitude > 3000f)
					{
						Agent_Target = m_Attacker[0].transform;
						ChangeMoveMode(MoveMode.Chase);
					}
					else if(itemHandler.TryUseItem(typeof(PrimaryItemType)))
                    {
                        AttackWait=0.5f;
                    }
				}
			}
	        else if (nextMoveMode != MoveMode.None)
	        {
	            ChangeMoveMode(nextMoveMode);
	            nextMoveMode = MoveMode.None;
	        }
	        else
	        {
				ChangeMoveMode(MoveMode.Goto);
			}


			waitcnt = 0;
		}
		else
		{
			AttackTime += Time.deltaTime;
			waitcnt += Time.deltaTime;
		}
	}

	/// <summary>
	/// Copies behaviour state from another CharacterAI. Arrays such as PatrolPoint, m_Attacker,
	/// GameObjects and chatstr are assigned by reference, so both instances then share them.
	/// </summary>
	public void DeepCopy(CharacterAI cai)
	{
		isRoom = cai.isRoom;
		AItitle = cai.AItitle;
		isPurposeMode = cai.isPurposeMode;
		PurposeModeOriginal = cai.PurposeModeOriginal;
		isMoveMode = cai.isMoveMode;
		nextMoveMode = cai.nextMoveMode;
		nextTarget = cai.nextTarget;
		nextPurposeMode = cai.nextPurposeMode;
		AttackWait = cai.AttackWait;
		isActionMode = cai.isActionMode;
		nextActionMode = cai.nextActionMode;
		SitEventObj = cai.SitEventObj;
		SleepEventObj = cai.SleepEventObj;
		DefendHuman = cai.DefendHuman;
		DefendCharacter = cai.DefendCharacter;
        DefendPoint = cai.DefendPoint;
        DefendReturned = cai.DefendReturned;
		Patrol = cai.Patrol;
		PatrolLoop = cai.PatrolLoop;
		isPatrolMode = cai.isPatrolMode;
		PatrolPoint = cai.PatrolPoint;
        isPatroled = cai.isPatroled;
		PatrolWait = cai.PatrolWait;
		PatrolCnt = cai.PatrolCnt;
		PatrolEnd = cai.PatrolEnd;
        m_spmove = cai.m_spmove;
		if(cai.m_Health != null)
		{
			m_Health = cai.m_Health;
		}
		isClothChanged = cai.isClothChanged;
		NowPlace = cai.NowPlace;
		waitcnt = cai.waitcnt;
		Agent_Target = cai.Agent_Target;
		Agent_TargetPosOld = cai.Agent_TargetPosOld;
		m_Attacker = cai.m_Attacker;
		StopAnimatorCnt = cai.StopAnimatorCnt;
		Initialized = cai.Initialized;
		AttackTime = cai.AttackTime;
		PositionSame = cai.PositionSame;
		TimePositionSame = cai.TimePositionSame;
		Speed = cai.Speed;
		Speedtmp = cai.Speedtmp;
		CompliteNext = cai.CompliteNext;
		chatstr = cai.chatstr;
		chatDistance = cai.chatDistance;
		NavReturned = cai.NavReturned;
		GameObjects = cai.GameObjects;
		MoveComplite = cai.MoveComplite;
		ChatCnt = cai.ChatCnt;
		ChatWait = cai.ChatWait;
		frameCnt = cai.frameCnt;
		loopWait = cai.loopWait;
		m_MySeat= cai.m_MySeat;
		m_MaxCharacter=cai.m_MaxCharacter;
		RestoreCloth = cai.RestoreCloth;
		VisibleAlways = cai.VisibleAlways;
		idSpeed = cai.idSpeed;
		isPlayerChara = cai.isPlayerChara;
	}

	/// <summary>
	/// true gives a solid, physics-driven capsule; false makes it a kinematic trigger. Either way
	/// rotation ends up frozen.
	/// </summary>
	void ActiveCol(bool bl)
	{
		m_Rigidbody.isKinematic = !bl;
		m_CapsuleCollider.isTrigger=!bl;
		if(bl)
		{
			m_Rigidbody.constraints = RigidbodyConstraints.FreezePositionY;
			m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		}
		if(!bl){
			m_Rigidbody.constraints = RigidbodyConstraints.None;
			m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		}
	}
	/// <summary>
	/// Sets Agent_Target and, in NavMesh mode, enables the agent, warps it onto the mesh within 2
	/// units if its path is invalid, and sets the destination only if the path status is no longer
	/// invalid.
	/// </summary>
	public void NavMeshStart(Transform trm)
	{
		Agent_Target=trm;
		m_Agent.updatePosition =!m_RigidbodyCC.enabled;
		if (!m_Agent.enabled || !m_naveMeshAgentBridge.enabled)
		{
			if (isPatrolMode == PatrolMode.NavMesh)
			{
				NavMeshSwitch(true, true);
			}
		}

		if(isPatrolMode == PatrolMode.NavMesh)
		{
			m_Agent.enabled=true;
			if(m_Agent.pathStatus==NavMeshPathStatus.PathInvalid){
				NavMeshHit hit;
				if(NavMesh.SamplePosition(transform.position, out hit, 2f, NavMesh.AllAreas)){
					m_Agent.Warp(hit.position);
				}
			}

			if(m_Agent.pathStatus!=NavMeshPathStatus.PathInvalid){
				m_Agent.SetDestination(Agent_Target.position);
			}
		}
	}
    /// <summary>
    /// Direct steering for when the agent has no usable path: a finished path ends the call,
    /// otherwise the agent is switched off and the body is steered, with forward input doubled,
    /// until within 1.5 squared units. The agent is then synced to the body.
    /// </summary>
    private void Goto()
    {
		if (m_Agent.hasPath && !m_Agent.pathPending)
        {
			GotoCnt=0;
			return;
		}
		m_Agent.enabled = false;
		m_naveMeshAgentBridge.enabled = false;
        distance = (transform.position - Agent_Target.position).sqrMagnitude;
        if (distance > 1.5f)
        {
			if(GotoLogON){
				m_chatEvent.Chat("Gotoで移動してるよ！ ",20);
			}
			Vector3 move = Vector3.zero;
			Vector3 targetPosition = new Vector3(Agent_Target.position.x, transform.position.y, Agent_Target.position.z);
			if (m_RigidbodyCC.enabled && !m_Rigidbody.isKinematic)
			{
				var rotation = Quaternion.LookRotation(m_Transform.forward);
				move = m_Transform.InverseTransformPoint(Agent_Target.position);
				move.y = 0f;
				if (move.sqrMagnitude > 1f) {
					move.Normalize ();
					// Slow down near the destination.
					if (distance < 1) {
						move *= m_ArriveRampDownCurve.Evaluate(1 - distance) ;
					}
				}
				if(!m_CapsuleCollider.isTrigger){
						m_Rigidbody.isKinematic = false;
						m_CapsuleCollider.enabled=true;
				}
				// A zero or negative Speed is raised to 1 so the steering call moves the body.
				if(Speed <=0){Speed=1;}
            	m_RigidbodyCC.Move (move.x * Speed, move.z * Speed * 2, rotation);
				if(GotoLogON){
					        m_chatEvent.Chat("Gotoで移動してるよ！ 移動中(残り距離 "+distance+") speed="+Speed,20);
				}
			}
			else
			{
					transform.LookAt(targetPosition);
					// Kinematic fallback step is deltaTime × Speed × 2, for example 0.02 units per
					// tick at Speed 0.5 and 0.02 s.
					var newPosition = Vector3.MoveTowards(transform.position, Agent_Target.position, Time.deltaTime * Speed * 2);
					transform.position = newPosition;
			}
			m_Agent.updatePosition = !m_RigidbodyCC.enabled;
			m_Agent.nextPosition = transform.position;
			m_Agent.velocity = new Vector3(0, 0, 0);
		}
		else
		{
			if(GotoLogON){
				m_chatEvent.Chat("Gotoで移動してるよ！ 到着",20);
			}
			if(m_RigidbodyCC.enabled)
			{
			m_Agent.updatePosition = !m_RigidbodyCC.enabled;
			StopMove();
			m_Agent.nextPosition = transform.position;
			}
			m_Agent.velocity = new Vector3(0, 0, 0);
		}
    }
	/// <summary>
	/// Later matches override earlier ones, and keywords must appear after position 0:
	/// "Go_Kateika_Tosyo" ends as Tosyo.
	/// </summary>
	void GetRoomFromAITitle(string str)
	{
		if(str.IndexOf("Kateika") > 0) {isRoom=Room.Kateika;}
		if(str.IndexOf("Rika") > 0) {isRoom=Room.Rika;}
		if(str.IndexOf("Bijut") > 0) {isRoom=Room.Bijutsu;}
		if(str.IndexOf("PC") > 0) {isRoom=Room.PC;}
		if(str.IndexOf("Ongaku") > 0) {isRoom=Room.Ongaku;}
		if(str.IndexOf("Tosyo") > 0) {isRoom=Room.Tosyo;}
		if(str.IndexOf("Classroom") > 0 || str.IndexOf("Kyoshitsu") > 0){
			isRoom=Room.Classroom;
		}
	}

	/// <summary>
	/// Finds the room from AItitle, else from earlier CharacterAI_Time titles going back to index
	/// 1, and asks ChairManager for this ID's chair there. Non-instant calls walk there as a
	/// one-point Goto patrol; instant calls, targets beyond about 12.2 units, or a missing
	/// IsRendered teleport the character above the seat.
	/// </summary>
	void SitSeatAuto(bool Instant = false){
		GetRoomFromAITitle(AItitle);
		if(isRoom == Room.None){
			for(int i = m_CharacterAI_Time.NowState ; i > 0; i--)
			{
				var tmp = m_CharacterAI_Time.GetAITitle(i);
				GetRoomFromAITitle(tmp);
				if(isRoom != Room.None){break;}
			}
		}
		if(isRoom != Room.None){
			if(m_CharacterStatus.ID < 0){m_CharacterStatus.ID = 1;}
			m_Sit.SetSitObject(ChairManager.Instance.IDCheck(m_CharacterStatus.ID, isRoom));
			Agent_Target = m_Sit.m_SitObject.gameObject.transform;

			ResetPatrol();
			if(!Instant)
			{
				if(PatrolPoint==null || PatrolPoint.GetLength(0)==0)
				{
					PatrolPoint = new Transform[1];
				}
				PatrolPoint[0]=Agent_Target;
				Patrol=true;
				isPatrolMode = PatrolMode.Point;
				ChangeMoveMode(MoveMode.Goto);
			}
			if(Instant || ((Agent_Target.position-transform.position).sqrMagnitude > 150f || !m_CharacterStatus.m_IsRendered))
			{
				transform.position=Agent_Target.position+Vector3.up;
			}

			if(Instant)
			{
				m_Sit.StartAbility();
			}

			if(isRoom==Room.Classroom)
			{
				// A Classroom seat also becomes the own seat used for the bag.
				m_MySeat=m_Sit.m_SitObject;
			}
			m_SittingSeat=m_Sit.m_SitObject;
			SitDisableColFlag=true;
		}
	}
	/// <summary>
	/// Returns every prop in WillDestoryObj to ObjectPool and empties the list.
	/// </summary>
	public void WillDestroyObjReset()
	{
		if(WillDestoryObj.Count> 0)
		{
			for(int i=0 ; i < WillDestoryObj.Count ; i++)
			{
				ObjectPool.Destroy(WillDestoryObj[i]);
			}
			WillDestoryObj.Clear();
		}
	}
    /// <summary>
    /// Returns the most recently fetched prop, or null when none is held.
    /// </summary>
    public GameObject GetWillDestroyObj(){
        if(WillDestoryObj.Count > 0)
		{
            return WillDestoryObj[WillDestoryObj.Count-1];
        }else
		{
            return null;
        }
    }
	/// <summary>
	/// Zeroes rigidbody motion and animator input, stops the controller's movement and ends any
	/// fall.
	/// </summary>
	public void StopMove(bool Play = true)
	{
		m_RigidbodyCC.SetPhysicMaterialMaxFriction();
		m_Rigidbody.velocity = Vector3.zero;
		m_Rigidbody.angularVelocity = Vector3.zero;
		m_Rigidbody.ResetInertiaTensor();
		m_AnimatorMonitor.SetHorizontalInputValue(0);
		m_AnimatorMonitor.SetForwardInputValue(0);
		m_AnimatorMonitor.SetYawValue(0);
		m_RigidbodyCC.StopMovement();
        if(m_Fall!=null){m_RigidbodyCC.TryStopAbility(m_Fall);}
	}

	public bool EatFlag=false;
    /// <summary>
    /// Consumes carried item 0: it is parented to the right hand and scheduled for removal, heals
    /// by its Recovery, lowers hunger by its value divided by 20, then leaves the list. Movement
    /// pauses for 3 seconds and DanceRotate restarts after 3.1.
    /// </summary>
    public void Eat()
    {
        EatFlag=false;
		int choice = 0;
		GetComponent<Opsive.ThirdPersonController.RigidbodyCharacterController>().TryStartGenericAnime("","eat_stand",false,false,false);
		m_CharacterStatus.items[choice].transform.SetParent(m_CharacterStatus.HandRtrm);
        ItemListManager.Instance.GetItemHandPosition(m_CharacterStatus.items[choice],m_CharacterStatus);
	    m_CharacterStatus.items[choice].gameObject.SetActive(true);
        m_CharacterStatus.SetDeleteItem(m_CharacterStatus.items[choice].gameObject);
	    GetComponent<Health>().Heal(m_CharacterStatus.items[choice].Recovery);
	    GetComponent<CharacterStatus>().AddHungry(-m_CharacterStatus.items[choice].value/20);
        GetComponent<ChatEvent>().Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("Munch munch... Delicious!"),4);
        m_CharacterStatus.SetShapeSmile();
		m_CharacterStatus.items.Remove(m_CharacterStatus.items[choice]);
		StopTalkWait=3f;
		if(isActionMode==ActionMode.DanceRotate)
		{
			Invoke("DanceRotateRestart",3.1f);
		}
    }
	public void DanceRotateRestartInvoke(){
		if(isActionMode==ActionMode.DanceRotate)
		{
			Invoke("DanceRotateRestart",3.1f);
		}
	}
	void DanceRotateRestart(){
		if(isActionMode==ActionMode.DanceRotate)
		{
			m_RigidbodyCC.TryStartGenericAnime("DanceRotate","DanceRotate",false,false,false);
		}
	}
    /// <summary>
    /// Like Eat, but without a hunger change and with a fixed hand pose applied before
    /// ItemListManager positions the item.
    /// </summary>
    public void Drink()
    {
		EatFlag=false;
        int choice = 0;
		GetComponent<Opsive.ThirdPersonController.RigidbodyCharacterController>().TryStartGenericAnime("","drink_stand",false,false,false);
		m_CharacterStatus.items[choice].transform.SetParent(m_CharacterStatus.HandRtrm);
	    itemsubResetAndVisible(choice);
	    ItemListManager.Instance.GetItemHandPosition(m_CharacterStatus.items[choice],m_CharacterStatus);
        m_CharacterStatus.SetDeleteItem(m_CharacterStatus.items[choice].gameObject);
	    GetComponent<Health>().Heal(m_CharacterStatus.items[choice].Recovery);
        GetComponent<ChatEvent>().Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("Gulp gulp...Delicious!"),4);
		m_CharacterStatus.SetShapeSmile();
		StopTalkWait=3f;
		if(isActionMode==ActionMode.DanceRotate)
		{
			Invoke("DanceRotateRestart",3.1f);
		}
			m_CharacterStatus.items.Remove(m_CharacterStatus.items[choice]);
	}

	/// <summary>
	/// Adds 70 likability toward the player and reruns the mood reaction, which can start defending
	/// the player.
	/// </summary>
	public void LoveUpInstantInvoke()
	{
		m_CharacterStatus.AddLike(SystemManager.Instance.m_CharacterStatus.ID, 70);
		CheckMoodParticle();
	}
	public void ConfusionStartInvoke()
	{
		ConfusionStartInvoke(true);
	}
	/// <summary>
	/// Plays one of two confused loops and one of four fixed lines; with isAION a fighting
	/// character goes Idle and forgets its attackers.
	/// </summary>
	public void ConfusionStartInvoke(bool isAION)
	{
		isConfuse=true;
		int HAN;
		HAN = UnityEngine.Random.Range(0, 2);
		if(HAN == 0)
		{
			m_RigidbodyCC.TryStartGenericAnime("", "HakutyouAttack_loop", false, true, false);
		}
		if(HAN == 1)
		{
			m_RigidbodyCC.TryStartGenericAnime("walk_poison", "walk_poison", false, true, false);
		}
		int UR = UnityEngine.Random.Range(0, 4);
		if(UR == 0)
		{
			m_chatEvent.Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("くぇぽあぴぷしゅじこ▽！？"),30);
		}
		if(UR == 1)
		{
			m_chatEvent.Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("×◎ぷげひこ！？"),30);
		}
		if(UR == 2)
		{
			m_chatEvent.Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("ぷぇひっ？！ぷあうぇぴっぴ！！"),30);
		}
		if(UR == 3)
		{
			m_chatEvent.Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("ふじこっ！？"),30);
		}
		if(isAION)
		{
			if(isMoveMode == MoveMode.Attack || isMoveMode == MoveMode.Chase)
			{
				ChangeMoveMode(MoveMode.Idle);
				AttackerReset();
			}
		}
	}
	/// <summary>
	/// Delays the confusion by fl seconds and leaves combat untouched.
	/// </summary>
	public void ConfusionStartInvoke(float fl)
	{
		Invoke("ConfusionStartInvokeFalse",fl);
	}
	public void	ConfusionStartInvokeFalse()
	{
		ConfusionStartInvoke(false);
	}
	void itemsubResetAndVisible(int choice)
	{
		m_CharacterStatus.items[choice].transform.localPosition = new Vector3(0.047f,-0.073f,-0.0317f);
		m_CharacterStatus.items[choice].transform.localRotation = Quaternion.Euler(0,0,-12.1f);
		m_CharacterStatus.items[choice].gameObject.SetActive(true);
	}
	public void VisibleMesh(bool bl)
	{
        if (Mesh != null)
        {
            Mesh.SetActive(bl);
        }
        if (Root!=null)
        {
            Root.SetActive(bl);
        }
	}
	/// <summary>
	/// Clears attackers, ducking, sitting, the died flag and the patrol, and returns to the move
	/// mode recorded at start.
	/// </summary>
	public void ResetAI()
	{
		isSleepDiss=false;
		AttackerReset();
		ChangeMoveMode(MoveModeOriginal);
		DuckingOFF();
		RunawayStartFlag = false;
		RunawayEndFlag = false;
		if(m_Sit != null){m_Sit.StopAbility();}//回転の邪魔しないように
		SitFlag = false;

		isDied=false;
		ResetPatrol();
	}
    /// <summary>
    /// Shows or hides the character's simulation: animator, chat, ragdoll, gravity, collider and
    /// controller. A dead character cannot be shown. Hiding freezes the body and may throttle it;
    /// showing unfreezes it, unless it sits on a Freeze seat or ColliderOFF_Freeze is set, and ends
    /// throttling.
    /// </summary>
    public void CharaView(bool cVisible)
	{
		if (m_Health.CurrentHealth <= 0 & cVisible) {
			return;
		}
		m_Animator.enabled = cVisible;
		m_chatEvent.enabled = cVisible;
        if (m_RagdollGenerater && !isDied)
        {
			m_RagdollGenerater.enabled=cVisible;
		}
        if (UseGravity)
        {
			m_Rigidbody.isKinematic = !cVisible;
		}

        if(!cVisible)
		{
            m_Rigidbody.constraints = RigidbodyConstraints.FreezeAll;

            // With SkipAI on, hidden characters outside combat and flight go into throttled mode.
            if (SaveGameManager.Instance.SkipAI && isMoveMode != MoveMode.Chase && isMoveMode != MoveMode.Attack && isMoveMode != MoveMode.Runaway && isMoveMode!=MoveMode.Defend)
			{
				LoopControl=true;LoopControlBai=LoopControlMax;
			}
			
        }else{
			if(m_Sit == null || !m_Sit.IsActive || !m_Sit.m_SitObject.Freeze)
			{
				if(!ColliderOFF_Freeze)
				{
					m_Rigidbody.constraints = RigidbodyConstraints.None;
					m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
					LoopControl=false;LoopControlBai=1;
				}
			}
		}

		if(m_Sit == null || !m_Sit.IsActive){
			if(m_RigidbodyCC)
			{
				m_RigidbodyCC.enabled = cVisible;
			}
		}
		if(!ColliderOFF_Freeze){m_CapsuleCollider.enabled = cVisible;}
		if(m_CapsuleCollider.enabled){m_CapsuleCollider.isTrigger=false;}
        if (UseGravity)
		{
			m_Rigidbody.useGravity = cVisible;
		}
		if(m_naveMeshAgentBridge.enabled && !m_RigidbodyCC.enabled){
			m_naveMeshAgentBridge.enabled=false;
			if(m_Agent.hasPath){
				m_Agent.updatePosition=true;
			}
		}
	    // A frozen body with an agent path is moved by the agent alone, with controller and
	    // animator off.
	    if (m_Rigidbody.constraints == RigidbodyConstraints.FreezeAll)
	    {
	        if (m_Agent.enabled && m_Agent.hasPath)
	        {
				m_Agent.updatePosition=true;
	        	m_naveMeshAgentBridge.enabled = false;
	        	m_RigidbodyCC.enabled = false;
	        	m_Animator.enabled = false;
			}
	    }
    }

	/// <summary>
	/// Keeps a charge: goes back to it when DefendReturned is false, otherwise follows it into a
	/// car, seat or bed, or orders food when asked. Once DefendReturned is set, it fights the first
	/// attacker, attacking within about 1.73 units and chasing beyond.
	/// </summary>
	private void Defend()
	{
		if(DefendHuman)
		{
			if(GotoLogON){
				m_chatEvent.Chat("Defend 0 ",20);
			}
            if (isMoveMode != MoveMode.Attack || waitcnt <= 0 || AttackTime >= 5)
            {
                if(!DefendReturned && isMoveMode != MoveMode.Defend && nextMoveMode!=MoveMode.Defend && DefendCharacter != null)
                {
                    nextMoveMode = MoveMode.Defend;
                    Agent_Target = DefendCharacter.transform;
                    NavMeshSwitch(true,true);
					if(GotoLogON){
						m_chatEvent.Chat("Defend 守りに行くよ ",20);
					}
                }
				else if(isDefendCharaDrive && DefendCharacter != null)
				{
					if(GotoLogON){
						m_chatEvent.Chat("Defend 1 ",20);
					}
					var drivelobj = DefendCharacter.GetComponent<DriveEdyVehicle>();
					if(drivelobj.IsActive){
						if(GotoLogON){
							m_chatEvent.Chat("Defend 車に乗るよ ",20);
						}
						if(drivelobj.m_VehicleController.GetComponent<SitObject>().CanSit())
						{
							if(GotoLogON){
								m_chatEvent.Chat("Defend 車に乗りに行くよ ",20);
							}
							// Boards the charge's car when within about 4.47 units and its seat is
							// free, and routes the car's passenger chat through this character.
							if((DefendCharacter.transform.position-transform.position).sqrMagnitude < 20f)
							{
								if(GotoLogON){
									m_chatEvent.Chat("Defend 車に乗れたよ ",2);
								}
								m_Sit.SetSitObject(drivelobj.m_VehicleController.GetComponent<SitObject>());
								m_Sit.StartAbility();
								drivelobj.m_VehicleController.GetComponent<CarAttack>().Passenger_ChatEvent=m_chatEvent;
								isDefendCharaDrive=false;
								NavMeshOFF();
							}
						}
					}
				}
				else if(isDefendCharaSit && DefendCharacter != null)
				{
					var defsit = DefendCharacter.GetComponent<Sit>();
					if(defsit.IsActive && m_Sit !=null)
					{
						if(defsit.m_SitObject.CanSit() && !m_Sit.IsActive)
						{
							if(GotoLogON){
								m_chatEvent.Chat("Defend 座りに行くよ ",20);
							}
							if((DefendCharacter.transform.position-transform.position).sqrMagnitude < 4f)
							{
								if(GotoLogON){
									m_chatEvent.Chat("Defend 座れたよ ",20);
								}
								m_Sit.SetSitObject(defsit.m_SitObject);
								m_Sit.StartAbility();
								NavMeshOFF();
							}
						}else{
							if(GotoLogON){
								m_chatEvent.Chat("Defend 近くに座りに行くよ ",20);
							}
							if(!m_Sit.IsActive)
							{
								if((DefendCharacter.transform.position-transform.position).sqrMagnitude < 4f)
								{
									if(GotoLogON){
										m_chatEvent.Chat("Defend 近づいたから座れる椅子探すよ ",20);
									}
									// The nearby-seat search runs only on ticks where frameCnt is
									// 0.
									if(frameCnt==0)
									{
										m_Sit.SetSitObject(SitSearchCol(DefendCharacter.transform,3.0f));
										if(m_Sit.m_SitObject != null && m_Sit.m_SitObject.CanSit())
										{
											if(GotoLogON){
												m_chatEvent.Chat("Defend 座れたよ ",20);
											}
											m_Sit.StartAbility();
											NavMeshOFF();
										}
									}
								}
							}
							if(isDefendCharaOrder && m_Sit.IsActive && m_Sit.isSat)
							{
								if((DefendCharacter.transform.position-transform.position).sqrMagnitude < 4f)
								{
									isDefendCharaSit=false;
									isDefendCharaOrder=false;
									// Random 15 to 29; 18 and 19 become 20 and 21, then 15, 16 and
									// 17 become 18, 19 and 20, so the result lies in 18 to 29.
									int OrderNo = UnityEngine.Random.Range(15,30);
									if(OrderNo==18 || OrderNo==19){OrderNo=OrderNo+2;}
									if(OrderNo==15 || OrderNo==16 || OrderNo==17){OrderNo=OrderNo+3;}
									GameObject wdt = DeskObjManager.Instance.GetObj(m_Sit.m_SitObject.transform, (DeskObjManager.Type)OrderNo ,true ,0 ,null);
									wdt.GetComponent<Collider>().enabled=false;
									m_Sit.DisableObject = wdt;
									// The prop's EatTrigger type picks the drink, fork,
									// knife-and-fork or spoon routine.
									if( wdt.GetComponent<EatTrigger>().type == GenericAction.Type.Drink || wdt.GetComponent<EatTrigger>().type == GenericAction.Type.DrinkCup )
									{
										Drink1Start(DeskObjManager.Instance.GetObjType(wdt));
										ItemSub itemSub = wdt.GetComponent<ItemSub>();
										if(itemSub != null){itemSub.RemoveNoneCover();}else{Destroy(wdt);}
									}
									if( wdt.GetComponent<EatTrigger>().type == GenericAction.Type.EatFork )
									{
										EatForkStart();
									}
									if( wdt.GetComponent<EatTrigger>().type == GenericAction.Type.EatKnifeFork )
									{
										EatKnifeForkStart();
									}
									if( wdt.GetComponent<EatTrigger>().type == GenericAction.Type.EatSpoon )
									{
										EatSpoonStart();
									}
								}

							}
						}
					}
				}
				else if(isDefendCharaSleep && DefendCharacter != null)
				{
					var defslp = DefendCharacter.GetComponent<Sleep>();
					if(GotoLogON){
						m_chatEvent.Chat("Defend0 寝たんだね。 ",20);
					}
					if(defslp.IsActive && m_Sleep!=null)
					{
						if(defslp.m_SleepObject.CanSleep() && !m_Sleep.IsActive)
						{
							if(GotoLogON){
								m_chatEvent.Chat("Defend 寝に行くよ ",20);
							}
							if((DefendCharacter.transform.position-transform.position).sqrMagnitude < 4f)
							{
								if(GotoLogON){
									m_chatEvent.Chat("Defend 寝れたよ ",20);
								}
								m_Sleep.SetSleepObject(defslp.m_SleepObject);
								m_Sleep.StartAbility();
								NavMeshOFF();
							}
						}else{
							if(GotoLogON){
								m_chatEvent.Chat("Defend 近くに寝に行くよ ",20);
							}
							if(!m_Sleep.IsActive)
							{
								if((DefendCharacter.transform.position-transform.position).sqrMagnitude < 4f)
								{
									if(GotoLogON){
										m_chatEvent.Chat("Defend 近づいたから座れる椅子探すよ ",20);
									}
									if(frameCnt==0)
									{
										m_Sleep.SetSleepObject(SleepSearchCol(DefendCharacter.transform,3.0f));
										if(m_Sleep.m_SleepObject != null && m_Sleep.m_SleepObject.CanSleep())
										{
											if(GotoLogON){
												m_chatEvent.Chat("Defend 座れたよ ",20);
											}
											m_Sleep.StartAbility();
											NavMeshOFF();
										}
									}
								}
							}
						}
					}
				}
			}

			if(DefendReturned && m_Health.CurrentHealth > 0)
			{
				AttackerCheck();
				if (m_Attacker[0] != null)
				{
					if(m_Attacker[0].GetComponent<Health>().CurrentHealth > 0)
					{
						if (Vector3.SqrMagnitude(transform.position - m_Attacker[0].transform.position) > 3)
						{
							ChangeMoveMode(MoveMode.Chase);
							Agent_Target = m_Attacker[0].transform;
						}
						else
						{
							ChangeMoveMode(MoveMode.Attack);
							Agent_Target = m_Attacker[0].transform;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Makes this character a Defender of gobj: clears the patrol and props, saves the current
	/// purpose, enables the component, switches to Defend, and forces NavMesh mode for the next
	/// patrol start.
	/// </summary>
	public void DefendStart(GameObject gobj)
	{
		ResetPatrol();
        WillDestroyObjReset();
		PurposeModeOriginal = isPurposeMode;
        isPurposeMode = PurposeMode.Defender;
        enabled = true;
        Agent_Target = gobj.transform;
        ChangeMoveMode(MoveMode.Defend);
        DefendHuman = true;
        DefendCharacter = gobj;
		NavMeshFlag=true;
		if(m_Sit != null && m_Sit.IsActive){m_Sit.StopAbility();}//回転の邪魔しないように
	}

	/// <summary>
	/// Shared travel for Chase, Defend, Goto, Return and Runaway. It uses direct Goto steering
	/// while the target is in clear sight without an agent path, otherwise re-paths the agent when
	/// the target moves. Every 2 seconds a stuck character advances its patrol or re-engages.
	/// </summary>
	private void AllMove()
	{
		if (isMoveMode == MoveMode.Defend || isPurposeMode == PurposeMode.Defender)
		{
				if(DefendHuman)
				{
					if(m_Sit != null && m_Sit.IsActive || m_Sleep != null && m_Sleep.IsActive)
					{
						// A seated or sleeping defender stays put while its charge sits, sleeps or
						// drives, or is within about 7.07 units; otherwise it stands up.
						if(isDefendCharaSleep || isDefendCharaSit || isDefendCharaDrive
						|| (transform.position-DefendCharacter.transform.position).sqrMagnitude<50
						){return;}
						m_Sit.StopAbility();
						if(m_Sleep!=null){m_Sleep.StopAbility();}
					}
				}
		}
			bool gotoMoved=false;
			if(Agent_Target != null && (m_Agent.enabled || !m_Agent.hasPath))
			{
	            if (!m_Agent.pathPending)
	            {
					if(isMoveMode==MoveMode.Chase)
					{
						AttackOnMovingCnt+=Time.deltaTime;
						if(AttackOnMovingCnt>2)
						{
							if(!HasWeaponChecked){HasWeaponCheck();}
							if (HasWeapon)
                        	{    
								AttackOnMovingCnt=0;
								waitcnt=AttackWait+1;
								Attack();
							}
						}
					}

					if(!m_Agent.enabled || !m_Agent.hasPath || m_Agent.pathPending)
					{
						if(!Patrol)
						{
							// The line check ignores the Player, Enemy and DestroyObject layers;
							// once it passes, Goto runs for 10 ticks without rechecking.
							if(GotoCnt>0 || (!Physics.Linecast(transform.position + Vector3.up, Agent_Target.transform.position + Vector3.up,~LayerMask.GetMask("Player","Enemy","DestroyObject")) && (m_RigidbodyCC.enabled || SystemManager.Instance.My - pos.y <= 1)))
							{
								if(GotoCnt<=0)
								{GotoCnt=10;}
								GotoCnt--;
								Goto();
								gotoMoved=true;
							}
						}
					}
					if(!gotoMoved && (Agent_TargetPosOld != Agent_Target.position || m_Agent.path.corners.Length == 0))
	                {
						m_Agent.enabled = true;
						if (m_Agent.pathStatus != NavMeshPathStatus.PathInvalid)
						{
							if(GotoLogON){
								m_chatEvent.Chat("NavMeshで移動してるよ！"+Agent_Target.name,20);
							}

							m_naveMeshAgentBridge.enabled = m_RigidbodyCC.enabled;
							m_Agent.updatePosition =!m_RigidbodyCC.enabled;
							m_Agent.enabled = true;
							
							if(m_RigidbodyCC.enabled){
								m_Agent.nextPosition = transform.position;
								m_Agent.velocity = new Vector3(0, 0, 0);
							}

			                // The destination is raised 0.1 above the target.
			                m_Agent.SetDestination(new Vector3(Agent_Target.position.x, Agent_Target.position.y + 0.1f, Agent_Target.position.z));
		                	Agent_TargetPosOld = Agent_Target.position;
						}
					}
				}
			}
		        TimePositionSame += Time.deltaTime;
                if (TimePositionSame > 2)
                {
                    if (Mathf.Abs(PositionSame.x - transform.position.x) + Mathf.Abs(PositionSame.z - transform.position.z) > 1)
                    {
                        PositionSame = transform.position;
                        TimePositionSame = 0;
                    }
                    else
                    {
                         TimePositionSame = 0;
						
						if(!m_Agent.hasPath && Patrol)
						{
							if(isPatroled + 1 < PatrolPoint.GetLength(0))
							{
                            	StopMove();
								isPatrolMode = PatrolMode.NavMesh;
								Agent_Target = PatrolPoint[isPatroled + 1];
								if(Agent_Target!=null)
								{
                                NavMeshStart(Agent_Target);
								}
							}
						}else if(isMoveMode == MoveMode.Attack || isMoveMode == MoveMode.Defend)
						{
							if(!m_RigidbodyCC.enabled && m_Agent.hasPath && !m_Agent.updatePosition){
								m_Agent.updatePosition=true;
							}
							AttackerCheck ();
							if (m_Attacker[0] != null && HasWeapon)
							{
								ChangeMoveMode(MoveMode.Attack);
							}else if(!m_Agent.hasPath && isMoveMode == MoveMode.Defend && DefendHuman && DefendCharacter!=null && HasWeapon){
								NavMeshStart(DefendCharacter.transform);
							}
						}
					}
                }
	}
	/// <summary>
	/// Returns a free SitObject near trm, or null. Index 0 is taken when it qualifies; a later
	/// qualifying collider i is taken when it is closer to the player than collider i-1. Distances
	/// are measured to the player, not to trm.
	/// </summary>
	public SitObject SitSearchCol(Transform trm, float radius = 3f, string LayerName = "Sit")
	{
        int layerMask = LayerMask.GetMask(LayerName);

        if (Colbuffer == null)
        {
            Colbuffer = new Collider[MaxBuffer];
        }
        int defaultLayer = gameObject.layer;
        gameObject.layer = 2;
        int ColNum = Physics.OverlapSphereNonAlloc(trm.position + new Vector3(0f, 1f, 0f), radius, Colbuffer, layerMask);

        gameObject.layer = defaultLayer;
		
		int cnt = -1;
        for (int i = 0; i < ColNum; i++)
		{
			SitObject s_Sit = Colbuffer[i].GetComponent<Opsive.ThirdPersonController.SitObject>();
			if(s_Sit != null && s_Sit.CanSit())
			{
				if(i==0){cnt = 0;}
				else if(SystemManager.Instance.GetDistancePlayer(Colbuffer[i-1].transform.position) > SystemManager.Instance.GetDistancePlayer(Colbuffer[i].transform.position))
				{
					cnt=i;
				}
			}
		}
		if(cnt>=0)
		{
			return Colbuffer[cnt].GetComponent<Opsive.ThirdPersonController.SitObject>();
		}else
		{
			return null;
		}
	}

	
	/// <summary>
	/// Same search as SitSearchCol for free SleepObjects on the Sleep layer.
	/// </summary>
	public SleepObject SleepSearchCol(Transform trm, float radius = 3f, string LayerName = "Sleep")
	{
        int layerMask = LayerMask.GetMask(LayerName);

        if (Colbuffer == null)
        {
            Colbuffer = new Collider[MaxBuffer];
        }
        int defaultLayer = gameObject.layer;
        gameObject.layer = 2;
        int ColNum = Physics.OverlapSphereNonAlloc(trm.position + new Vector3(0f, 1f, 0f), radius, Colbuffer, layerMask);

        gameObject.layer = defaultLayer;
		
		int cnt = -1;
        for (int i = 0; i < ColNum; i++)
		{
			SleepObject s_Sleep = Colbuffer[i].GetComponent<Opsive.ThirdPersonController.SleepObject>();
			if(s_Sleep != null && s_Sleep.CanSleep())
			{
				if(i==0){cnt = 0;}
				else if(SystemManager.Instance.GetDistancePlayer(Colbuffer[i-1].transform.position) > SystemManager.Instance.GetDistancePlayer(Colbuffer[i].transform.position))
				{
					cnt=i;
				}
			}
		}
		if(cnt>=0)
		{
			return Colbuffer[cnt].GetComponent<Opsive.ThirdPersonController.SleepObject>();
		}else
		{
			return null;
		}
	}

	/// <summary>
	/// Newest attacker, or null when the array is missing or empty.
	/// </summary>
	public GameObject GetAttacker()
	{
		if(m_Attacker == null || m_Attacker.GetLength(0)==0)
		{
			return null;
		}
		return m_Attacker[0];
	}

	/// <summary>
	/// Puts a dumbbell in each hand and records both props for later return.
	/// </summary>
	public void DanberuStart(bool AnimeON = true)
	{
		if(AnimeON){
	        m_RigidbodyCC.TryStartGenericAnime("","danberu",false,false,false);
		}
		WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandLtrm, DeskObjManager.Type.Danberu ,true ,m_CharacterStatus.Sex ,null));
		WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, DeskObjManager.Type.Danberu ,true ,m_CharacterStatus.Sex ,null));
	}
	/// <summary>
	/// Places a book on the current seat only when the Sit ability holds a seat.
	/// </summary>
	public void ReadBookStart(bool AnimeON = true)
	{
		if(AnimeON){
	        m_RigidbodyCC.TryStartGenericAnime("","ReadBook",false,false,false);
		}
        if(m_Sit.m_SitObject!=null)
        {
            m_SittingSeat=m_Sit.m_SitObject;
            WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_SittingSeat.transform, DeskObjManager.Type.Book ,true ,m_CharacterStatus.Sex ,null));
		}
	}
	/// <summary>
	/// Knife and fork props lower hunger by 20 and raise mood by 10.
	/// </summary>
	public void EatKnifeForkStart(bool AnimeON = true)
	{
		if(AnimeON){
		    m_RigidbodyCC.TryStartGenericAnime("","eat02",false,false,false);
		}
		WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandLtrm, DeskObjManager.Type.ForkLeft ,true ,m_CharacterStatus.Sex ,null));
		WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, DeskObjManager.Type.Knife ,true ,m_CharacterStatus.Sex ,null));
		m_CharacterStatus.AddHungry(-20);
		m_CharacterStatus.AddMood(10);
	}
	public void EatSpoonStart(bool AnimeON = true)
	{
		if(AnimeON){
		    m_RigidbodyCC.TryStartGenericAnime("","eat01",false,false,false);
		}
        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, DeskObjManager.Type.Spoon ,true ,m_CharacterStatus.Sex ,null));
		m_CharacterStatus.AddHungry(-20);
		m_CharacterStatus.AddMood(10);
	}
	public void EatForkStart(bool AnimeON = true)
	{
		if(AnimeON){
		    m_RigidbodyCC.TryStartGenericAnime("","eat01",false,false,false);
		}
        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, DeskObjManager.Type.Fork ,true ,m_CharacterStatus.Sex ,null));
		m_CharacterStatus.AddHungry(-20);
		m_CharacterStatus.AddMood(10);
	}
	/// <summary>
	/// The four cup types play one drinking animation and all other drinks another; hunger drops by
	/// 10 and mood rises by 5.
	/// </summary>
	public void Drink1Start(DeskObjManager.Type ObjType, bool AnimeON = true)
	{
		if(AnimeON){
			if( ObjType == DeskObjManager.Type.CafelatteCup || ObjType == DeskObjManager.Type.CoffeeCup ||
			ObjType == DeskObjManager.Type.CaptinoCup || ObjType == DeskObjManager.Type.TeaCup)
			{
		    	m_RigidbodyCC.TryStartGenericAnime("","drink 04",false,false,false);
			}else
			{
		    	m_RigidbodyCC.TryStartGenericAnime("","drink 03",false,false,false);
			}
		}
        WillDestoryObj.Add(DeskObjManager.Instance.GetObj(m_CharacterStatus.HandRtrm, ObjType ,true ,m_CharacterStatus.Sex ,null));
		m_CharacterStatus.AddHungry(-10);
		m_CharacterStatus.AddMood(5);
	}

	/// <summary>
	/// The agent runs at three times the steering speed: SetSpeed(0.5) gives the agent 1.5.
	/// </summary>
	public void SetSpeed(float spd)
	{
		if (m_Agent != null)
		{
			m_Agent.speed = spd*3;
		}

		Speed = spd;
	}
	/// <summary>
	/// For the player with active input, also re-arms the bag's pickup trigger and clears the
	/// shoulder slot and the put button.
	/// </summary>
	public void KabanOku(SitObject myseat, Transform kabantrm)
	{
		m_MySeat=myseat;
		KabanTrm=kabantrm;
		KabanOku();
        if(isPlayerChara  && GetComponent<ControlFreak2Input>().enabled)
        {
            kabantrm.GetComponent<SphereCollider>().enabled=true;
            kabantrm.GetComponent<ItemGetTrigger>().Got=false;
            m_CharacterStatus.EquipSubItemShoulderR=DeskObjManager.Type.None;
            SystemManager.Instance.CF2_ButtonPut.SetActive(false);
        }
	}
	/// <summary>
	/// Static, so one cooldown is shared by every character: a chat adds 5, a monologue attempt
	/// adds 2, and each call from a patroller while it is non-zero subtracts 1.
	/// </summary>
	static int ZatudanCnt=0;
    public void ZatudanStart()
    {
		if(Patrol)
		{
			if(ZatudanCnt==0)
			{
				// Only characters with a classroom index of 0 or more within 60 units of the
				// player talk.
				if(StudentManager.Instance.GetClassroomFromID(m_CharacterStatus.ID) >= 0 && SystemManager.Instance.GetDistancePlayer(transform.position) <= 60){
					var colt = SearchFriendMob(transform);
					if(colt!=null){
						ZatudanCnt=ZatudanCnt+5;
						m_LookAtIK.enabled=true;
						m_LookAtIK.solver.target=colt.GetComponent<CharacterStatus>().Headtrm;
						var tColtlOKATIK = colt.GetComponent<LookAtIK>();
						tColtlOKATIK.enabled=true;
						tColtlOKATIK.solver.target=m_CharacterStatus.Headtrm;
						int Ram = UnityEngine.Random.Range(0,ChatEvent.GetChatZatudanMax());
						if(m_CharacterStatus.Sex==0)
						{
							// For Sex 0 a few indices are shifted down: 30 becomes 29 and then 28,
							// 29 becomes 28, 4 becomes 3.
							if(Ram==4 || Ram==29 || Ram==30 || Ram==33 || Ram==46)
							{
								Ram--;
								if(Ram==29){Ram--;}
							}
						}
						m_chatEvent.Chat(ChatEvent.GetChatZatudan(Ram,0),10,7,0.3f);
						colt.GetComponent<ChatEvent>().Chat(ChatEvent.GetChatZatudan(Ram,1),10,8);
					}else
					{
						ZatudanCnt=ZatudanCnt+2;
						// Five extra slots mean silence with chance 5 in (max + 5); some lines are
						// also held back by hunger, intelligence or GameTime.
						int UR = UnityEngine.Random.Range(0,ChatEvent.GetChatHitorigotoMax()+5);
						if(UR >= ChatEvent.GetChatHitorigotoMax())
						{
							return;
						}
						if(UR==3 && m_CharacterStatus.Hungry<10){
							return;
						}
						if(UR==2 && m_CharacterStatus.Intelligence < 20.0f){
							return;
						}
						if(UR <= 2 && SystemManager.Instance.GameTime < 31200){
							return;
						}
						if(UR ==7 && SystemManager.Instance.GameTime > 45000){
							return;
						}
						if(UR==1 && SystemManager.Instance.GameTime > 54000){
							return;
						}
						m_chatEvent.Chat(ChatEvent.GetChatHitorigoto(UR),10);
					}
				}
			}
			else
			{
				ZatudanCnt--;
			}
		}
    }

    /// <summary>
    /// Returns the first non-Player-tagged character within 1.2 units that shares this character's
    /// classroom (index above 0), is not disliked, and is patrolling; that object must carry
    /// CharacterAI.
    /// </summary>
    public GameObject SearchFriendMob(Transform trm, float radius = 1.2f, string LayerName = "Player")
    {
        int layerMask = LayerMask.GetMask(LayerName);

        if (Colbuffer == null)
        {
            Colbuffer = new Collider[MaxBuffer];
        }
        int defaultLayer = gameObject.layer;
        gameObject.layer = 2;
        int ColNum = Physics.OverlapSphereNonAlloc(trm.position + new Vector3(0f, 1f, 0f), radius, Colbuffer, layerMask);

        gameObject.layer = defaultLayer;
        for (int i = 0; i < ColNum; i++)
        {
            if(!Colbuffer[i].CompareTag("Player"))
            {
                CharacterStatus CSC = Colbuffer[i].GetComponent<CharacterStatus>();
				if(CSC!=null)
				{
					int tmpCarss1 = StudentManager.Instance.GetClassroomFromID(CSC.ID);
					if(tmpCarss1 > 0  && m_CharacterStatus.Likability[CSC.ID] >=0 && StudentManager.Instance.GetClassroomFromID(m_CharacterStatus.ID) == tmpCarss1)
					{
						CharacterAI tmpCAIC=Colbuffer[i].GetComponent<CharacterAI>();
						if(tmpCAIC.Patrol){
                    	    return Colbuffer[i].gameObject;
						}
                	}
				}
            }
        }
		return null;
    }



#region Debugging

	/// <summary>
	/// The Conditional attributes remove calls to these methods unless UNITY_EDITOR or
	/// DEVELOPMENT_BUILD is defined.
	/// </summary>
	[Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
	private void DebugLog(object message)
	{
		UnityEngine.Debug.Log(message);
	}
	[Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
	private void DebugLogError(object message)
	{
		UnityEngine.Debug.LogError(message);
	}

#endregion
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
