/*
 * Runs the scene-wide game loop on one MonoBehaviour, reached through the static Instance that
 * Awake sets. A clock in GameTime (seconds past midnight) drives the HUD text, chimes, background
 * music, light and skybox fades, night lights and fog, while FrameCnt cycles 0 to 30 so periodic
 * checks land on different frames. The public static Visible_* flags, several set through
 * VisibleArea, are compared each frame with private *_isActive copies, and SetActive runs only
 * when the two differ. CharaChange turns the current m_Character into an AI character and binds
 * camera, input, health monitor and status to another entry of ChangeCharacter. Menus, talks and
 * choices pause by setting Time.timeScale to 0 and hiding the ControlFreak2 touch controls through
 * SousaCanvasActive, and their closing methods restore both.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Integrations.EVP;
using Opsive.ThirdPersonController.UI;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using Yuremono;
using UnityChan;
using EVP;

/// <summary>
/// Most GameObject, Transform and Text fields are scene references set in the Inspector. Start and
/// Update use m_Character, m_Camera, the canvases and the CF2_* buttons without null checks, so
/// each must be assigned before play.
/// </summary>
public class SystemManager : MonoBehaviour 
{
    /// <summary>
    /// False until the first Update. That frame unloads unused assets once and, when the low-spec
    /// or memory-save setting is on, asks CarManager to destroy its Miniban objects.
    /// </summary>
    bool Initialize = false;
    /// <summary>
    /// Copied into Application.targetFrameRate only when ChangeFPS runs; 30 by default.
    /// </summary>
    static public int FPS_Limit = 30;
    /// <summary>
    /// Read every frame to move FpsMinusDistance. Below 10 it steps down and at 11 or more it steps
    /// back up, so between 10 and 11 it holds still.
    /// </summary>
    static public double NowFPS = 10.0d;
    static public int FpsDownCnt = 0;
    /// <summary>
    /// Kept within -20 to 0 and moved one step per frame. Dropping from 0 to -20 therefore takes 20
    /// frames of low FPS, and recovering takes another 20.
    /// </summary>
    static public int FpsMinusDistance = 0;
    /// <summary>
    /// Far clip distance that the main camera grows back toward, 2 units per frame, whenever the
    /// player is not inside SchoolIn.
    /// </summary>
    static public float DisplayDistance = 140f;
    static public bool CameraForDriveSet = true;
    static public int HeightNow = 0;
    static public int SchlAreaNow = 0;
    static public int SchlGymAreaNow = 0;


    /// <summary>
    /// Wraps one list so that BattleObj and LoverObj can hold one list per playable character.
    /// Unity's serializer does not store a list of lists directly, so each inner list lives inside
    /// a serializable class.
    /// </summary>
    [System.Serializable]
    public class ValueList
    {
        public List<GameObject> List = new List<GameObject>();
        public ValueList(List<GameObject> list)
        {
            List = list;
        }
    }


    public GameObject Particle_AttackSpark1;
    public bool AutoDistance = true;
    /// <summary>
    /// Seconds since in-game midnight, kept within 0 to 86400 by Update. The start value 26500
    /// shows as 07:21 on the HUD: 26500 / 3600 gives 7 hours, and (26500 % 3600) / 60 = 1300 / 60
    /// gives 21 minutes.
    /// </summary>
    public float GameTime = 26500f;
	string TimeStr; 
    /// <summary>
    /// Game seconds per real second. At 15, a full day of 86400 seconds passes in 5760 real seconds
    /// (96 minutes), and one game minute in 4 real seconds.
    /// </summary>
    float GameTimeSpeed = 15f;
	/// <summary>
	/// Reused for every HUD rebuild. Its Length is set to 0 first, so the builder itself is kept
	/// rather than created again.
	/// </summary>
	StringBuilder strb = new StringBuilder (100);
	/// <summary>
	/// Index into weekStr, from 0 to 6, where 0 is the first entry. Update and NextTime increment
	/// it and wrap it from 6 back to 0.
	/// </summary>
	public int week = 1;
    /// <summary>
    /// The week value at the last weekly reset. EventShowCheck runs the reset again when week no
    /// longer matches it.
    /// </summary>
    int weekb;
    public int day;
    /// <summary>
    /// Index of the last chime time that rang, or -1 for none. A chime rings only when the time it
    /// matches maps to a different index, so several HUD refreshes within one game minute ring
    /// once.
    /// </summary>
    int chimeFlag = -1;
    /// <summary>
    /// Current lighting phase, from 0 (day) to 5 (night). Update starts new light and skybox fades
    /// only when the phase chosen from GameTime differs from this value.
    /// </summary>
    public int skyboxID;
    public Material skyboxMaterial_Morning;
    public Material skyboxMaterial_1;
    public Material skyboxMaterial_2;
    public Material skyboxMaterial_3;
    public Material skyboxMaterial_4;
    public Material skyboxMaterial_5Night;
    /// <summary>
    /// Targets for the _Tint of skyboxMaterial_Morning, picked by GetSkyboxTimeColor. The number in
    /// each name is the evening hour that uses the color, and the same colors come back in reverse
    /// order before 07:00. Only this one material's tint is faded here.
    /// </summary>
    Color SkyboxColor1900 = new Color(0.10980392f, 0.10980392f, 0.19215687f, 1f);
    Color SkyboxColor1800 = new Color(0.25882354f, 0.15686275f, 0.23529412f, 1f);
    Color SkyboxColor1700 = new Color(0.49803922f, 0.23529412f, 0.27450982f, 1f);
    Color SkyboxColor1630 = new Color(0.49803922f, 0.3137255f, 0.3529412f, 1f);
    Color SkyboxColor1600 = new Color(0.49803922f, 0.39215687f, 0.43137255f, 1f);
    Color SkyboxColor0700 = new Color(0.49803922f, 0.5137255f, 0.5294118f, 1f);
    /// <summary>
    /// Targets for m_light.color. They come from GetLightTimeColor and are also passed directly to
    /// LightUpDown by Update and RoomLight.
    /// </summary>
    Color ColorLight1900 = new Color(0.33333334f, 0.37254903f, 0.40784314f, 1f);
    Color ColorLight1800 = new Color(0.47058824f, 0.47058824f, 0.47058824f, 1f);
    Color ColorLight1700 = new Color(0.78431374f, 0.48235294f, 0.4862745f, 1f);
    Color ColorLight1630 = new Color(0.9019608f, 0.6f, 0.4862745f, 1f);
    Color ColorLight1600 = new Color(0.9411765f, 0.79607844f, 0.72156864f, 1f);
    Color ColorLight0700 = new Color(0.9411765f, 0.9137255f, 0.8392157f, 1f);
    /// <summary>
    /// Holds RenderSettings.fog as it was when the radar opened, since fog is switched off for the
    /// map view.
    /// </summary>
    [HideInInspector]
    public bool FogBU = false;
    /// <summary>
    /// True while the skybox tint is still fading toward SkyBoxChangeColor; it is cleared once the
    /// two colors compare equal.
    /// </summary>
    bool SkyBoxChange;
    float SkyBoxChangeSpeed = 2f;
    public bool SkyBoxChanged;
    Color SkyBoxChangeColor;

    string[] weekStr = new string[] { "(日) ", "(月) ", "(火) ", "(水) ", "(木) ", "(金) ", "(土) " };


    /// <summary>
    /// Upper bound for PopCalcCnt. A popularity pass ends once the counter goes past this value.
    /// </summary>
    public int MaxCharacter = 150;
    /// <summary>
    /// One flag per AI slot. AItime_UpdateFlagON sets all 150 of them to true after a time jump.
    /// </summary>
    [HideInInspector]
    public bool[] AItimeUpdate = new bool[150];

    public GameObject BlobShadow;

    /// <summary>
    /// Records which looping track a Play_BGM_* method last started. Play_BGM_Main compares against
    /// it so it does not restart a track that is already playing.
    /// </summary>
    public enum BGM_MainID
    {
        None,
        main_Morning,
        main_Afternoon,
        main_AfterShool,
        main4,
        main5,
        Yuenchi,
        Battle1,
        BattleUFO
    }
    public BGM_MainID Sound_BGM_MainID;

    /// <summary>
    /// Enemy count for each playable index m_CharaNum. BattleCntAdd keeps it equal to the size of
    /// the matching BattleObj list.
    /// </summary>
    public int[] BattleCnt = new int[6];
    /// <summary>
    /// For each playable character, the objects currently counted as fighting that character,
    /// indexed by m_CharaNum.
    /// </summary>
    [SerializeField]
    public List<ValueList> BattleObj = new List<ValueList>(6);
    /// <summary>
    /// For each playable character, the objects whose Likability toward that character reached
    /// LikeLover. PopCalc adds them and PopCalcDelete removes those that fall below the threshold.
    /// </summary>
    [SerializeField]
    public List<ValueList> LoverObj = new List<ValueList>(6);

    public string[] m_CharacterFileName = new string[6];
    public int[] m_CharacterFaceNum = new int[6];
    public Vector3[] m_CharacterFacePos = new Vector3[6];

    public bool BattleMode;//Battle中か
    /// <summary>
    /// Chooses the look control that CF2_LookActive shows: the joystick when true, the trackpad
    /// when false.
    /// </summary>
    public bool CF2_LookJoyStickON = false;
    public GameObject CF2_MoveJoyStick;
    public GameObject CF2_LookTrackpad;
    public GameObject CF2_LookJoyStick;
    public GameObject CF2_ButtonSprint;
    public GameObject CF2_ButtonFire;
    public GameObject CF2_ButtonZoom;
    public GameObject CF2_ButtonJump;
    public GameObject CF2_ButtonAction;
    public GameObject CF2_ButtonCrouch;
    public GameObject CF2_ButtonThrow;
    public GameObject CF2_ButtonReload;
    public GameObject CF2_ButtonJetPack;
    public GameObject CF2_ButtonDive;
    public GameObject CF2_ButtonTalk;
    public GameObject CF2_ButtonWeaponR;//武器切り替えボタン
    public GameObject CF2_ButtonBuy;
    public GameObject CF2_ButtonCamera;

    public GameObject CF2_WheelControll;
    public GameObject CF2_ButtonGasPedal;
    public GameObject CF2_ButtonBrakePedal;
    public GameObject CF2_ButtonSiren;

    public GameObject CF2_ButtonHelp;
    public GameObject CF2_ButtonWeapon;
    public GameObject CF2_ButtonRadar;
    public GameObject CF2_ButtonTrophy;
    public GameObject CF2_ButtonPut;
    public GameObject CF2_Setting;
    public GameObject CF2_CarCameraChange;
    public GameObject CF2_CarLight;
    public GameObject CF2_WaterJet;

    public GameObject TPCCanvas_RightHandWeapon;

    public GameObject m_Character;                                 // A reference to the currently attached character.
    [HideInInspector]
    public CharacterStatus m_CharacterStatus;                                 // A reference to the currently attached character.
    public Camera m_Camera;                                   // A reference to the main camera.
    /// <summary>
    /// Second camera that CameraChangeBehind parents to the character and tags MainCamera. While it
    /// is active, Warp and CharaChange first hand the view back to m_Camera.
    /// </summary>
    public GameObject m_CameraBehind;
    /// <summary>
    /// Light whose color Update moves each frame toward LightChangeColor while LightChange is set.
    /// </summary>
    public Light m_light;
    private bool LightChange;
    /// <summary>
    /// Read by Warp and ChangeSelectCharacter to decide whether the light needs a reset. LightReset
    /// clears it.
    /// </summary>
    public bool LightChanged;
    Color LightChangeColor;
    private float LightChangeSpeed;
    /// <summary>
    /// True while RoomLight finds the player inside one of its indoor boxes. Leaving all the boxes
    /// fades the light back to the time-of-day color once.
    /// </summary>
    public bool LightRoomON;
    public GameObject[] Lights_Night;
    public GameObject[] Lights_Midnight;
    /// <summary>
    /// Set when Lights_MidnightStart begins with the midnight fog setting on. It stops Update from
    /// starting that coroutine again and stops FogOFF from clearing the fog. It is cleared at the
    /// 04:00 phase change.
    /// </summary>
    public bool isMidnightOn;
    public GameObject SpotLightShow;
    public Canvas TPC_Canvas;                              // A reference to the TPC canvas.
    public HealthMonitor m_HealthMonitor;                          // A reference of the health monitor that measure the currently attached character's health.
    public HealthMonitor m_HealthMonitorShield;                          // A reference of the health monitor that measure the currently attached character's health.

    public GameObject m_CanvasSystemSetting;
    public GameObject m_CanvasGameSetting;
    public GameObject m_CanvasUserController;
    public GameObject m_CanvasCommand;
    public GameObject m_CanvasTalk;

    public Text m_CanvasTimeText;

    public GameObject m_CanvasCarSpeed;
    public Text m_CanvasCarSpeedText;

    public GameObject m_CanvasScore;
    public Text m_CanvasScoreText;

    public GameObject m_Message;
    public Text m_MessageText;
    /// <summary>
    /// The last four message lines, in order, shown in m_MessageText.
    /// </summary>
    List<string> messtr = new List<string>();
    /// <summary>
    /// Seconds the message panel stays up. Update counts it down and hides the panel when it
    /// reaches 0.
    /// </summary>
    float mesTime;
    /// <summary>
    /// Countdown for the processing indicator, which is hidden 3 s after the last
    /// AItime_UpdateFlagON or MessageProcessTimePlus call.
    /// </summary>
    float mesProcessTime;
    float capTime;
    /// <summary>
    /// Set to true by OnLowMemory when Application.lowMemory fires; nothing here clears it.
    /// </summary>
    public bool isLowMemory;

    string capstr = string.Empty;
    /// <summary>
    /// One message held back while a settings canvas is open. Only the latest is kept, and
    /// SettingBack posts it.
    /// </summary>
    string messtrAfter = string.Empty;
    public GameObject m_Caption;
    public Text m_CaptionText;

    public GameObject m_CanvasEventNotice;
    public Text m_EventNoticeText;
    /// <summary>
    /// Notices waiting for m_CanvasEventNotice, shown oldest first.
    /// </summary>
    [SerializeField]
    List<string> EventNoticeTxt = new List<string>();

    // Warp Point
    public Transform WarpPointSchlGate;
    public Transform WarpPointSchlEntrance;
    public Transform WarpPointSchl2F;
    public Transform WarpPointSchl3F;
    public Transform WarpPointSchlOkujou;
    public Transform WarpPointSchlGym;
    public Transform WarpPointSchlGround;
    public Transform WarpPointSchlPool;

    public Transform WarpPointHome;
    public Transform WarpPointHomeBoy;
    public Transform WarpPointConvenienceStore;
    public Transform WarpPointPark1;
    public Transform WarpPointCafe1;
    public Transform WarpPointCakeShop;
    public Transform WarpPointSakumaCorporation;
    public Transform WarpPointHospital;
    public Transform WarpPointKoban;
    public Transform WarpPointSushi;
    public Transform WarpPointYuenchi;
    public Transform WarpPointTekkoujo;
    public Transform WarpPointCarRepairShop;
    public Transform WarpPointHarbor;
    public Transform WarpPointChapel;
    public Transform WarpPointMomogumi;
    public Transform WarpPointYuhodo;
    public Transform WarpPointJinja;

    public GameObject ChatFukidasiBase;
    /// <summary>
    /// Pool of ten speech bubbles built in Start. ChatNewText reuses them rather than creating new
    /// ones.
    /// </summary>
    GameObject[] chatUI = new GameObject[10];

    /// <summary>
    /// CharaChange activates this object at the old character's position, moves it to the new one
    /// 0.5 s later, and disables it after another 0.5 s.
    /// </summary>
    public GameObject PlayerTriggerDummy;

    // Visibles
    public GameObject Mesh_Seitokai3F;
    public GameObject Mesh_Bijutsu3F;
    public GameObject Mesh_Ongaku3F;
    public GameObject Mesh_Kateika2F;
    public GameObject Mesh_Rika2F;
    public GameObject Mesh_PC2F;
    public GameObject Mesh_Tosyo2F;
    public GameObject Mesh_Housou1F;
    public GameObject Mesh_Koutyou1F;
    public GameObject Mesh_Syokuin1F;
    public GameObject Mesh_Hoken1F;
    public GameObject Mesh_GymNaka;
    public GameObject Mesh_GymNaka1FKaguSyomei;
    public GameObject Mesh_GymDoor;
    public GameObject Mesh_GymToireDoor;
    public GameObject Mesh_SchlToire1F;
    public GameObject Mesh_SchlToire2F;
    public GameObject Mesh_SchlToire3F;
    public GameObject Mesh_SchlToireDoorAll;
    public GameObject Mesh_SchlTyurin;
    public GameObject Mesh_SchlSyukutyokuKagu;
    public GameObject Mesh_SchlTukueIsuSet3_1;
    public GameObject Mesh_SchlTukueIsuSet3_2;
    public GameObject Mesh_SchlTukueIsuSet2_1;
    public GameObject Mesh_SchlTukueIsuSet2_2;
    public GameObject Mesh_SchlTukueIsuSet1_1;
    public GameObject Mesh_SchlTukueIsuSet1_2;
    public GameObject Mesh_SchlTukueIsuSetLOD1;
    public GameObject Obj_SchlTukueIsuSetLOD0Moto;
    public GameObject Obj_ConvenienceSyohin;
    public GameObject[] Obj_ConSyohinsA;
    public GameObject Obj_ConvenienceSyohinUra;
    public GameObject[] Obj_ConSyohinsB;
    /// <summary>
    /// Active state last applied to GaParentObj. It is compared each frame with the two
    /// convenience-store hit flags.
    /// </summary>
    bool GaVisible = true;
    public GameObject Mesh_ConvenienceTennai;
    public GameObject Mesh_CafeNaka;
    public GameObject Mesh_SusiyaNaka;
    public GameObject Mesh_SusiSet;
    public GameObject Mesh_HomeKagu;
    public GameObject Mesh_HomeDoor;
    public GameObject Mesh_HomeAoiKagu;
    public GameObject Mesh_HomeBokuKagu;
    public GameObject Mesh_HomeChildrenKagu;
    public GameObject Mesh_YakuzaBiruKagu;
    public GameObject Mesh_YuenchiShowNaka;
    public GameObject Mesh_MachiSeaSideCenter;
    public GameObject Mesh_JetCoaster;
    public GameObject Mesh_FreeFallCage;
    public GameObject Mesh_FreeFallNoriba;
    public GameObject Mesh_CoffeeCupDodai;
    public GameObject Mesh_Tekkoujo;

    //Human
    public GameObject Human_Susiya1;
    public GameObject Human_Conveni1;
    public GameObject Human_Cafe1;
    public GameObject[] Human_YuenchiStaff;

    public GameObject ConvenienceOdenYuge;

    //Beach
    public GameObject Beach;
    public GameObject BeachWave1;
    public GameObject BeachCaustic;
    /// <summary>
    /// Cached active state of each mesh, compared each frame with its static Visible_* flag so that
    /// SetActive runs only on a change. These start true while most flags start false, so the first
    /// Update switches off meshes such as Mesh_GymDoor.
    /// </summary>
    bool Mesh_Seitokai3F_isActive = true;
    bool Mesh_Bijutsu3F_isActive = true;
    bool Mesh_Ongaku3F_isActive = true;
    bool Mesh_Kateika2F_isActive = true;
    bool Mesh_Rika2F_isActive = true;
    bool Mesh_PC2F_isActive = true;
    bool Mesh_Tosyo2F_isActive = true;
    bool Mesh_Housou1F_isActive = true;
    bool Mesh_Koutyou1F_isActive = true;
    bool Mesh_Syokuin1F_isActive = true;
    bool Mesh_Hoken1F_isActive = true;
    bool Mesh_GymNaka_isActive = true;
    bool Mesh_GymDoor_isActive = true;
    bool Mesh_SchlToire1F_isActive = true;
    bool Mesh_SchlToire2F_isActive = true;
    bool Mesh_SchlToire3F_isActive = true;
    bool Mesh_SchlToireDoorAll_isActive = true;
    bool Mesh_SchlTyurin_isActive = true;
    bool Mesh_SchlSyukutyokuKagu_isActive = true;
    bool Mesh_SchlTukueIsuSet3_1_isActive = true;
    bool Mesh_SchlTukueIsuSet3_2_isActive = true;
    bool Mesh_SchlTukueIsuSet2_1_isActive = true;
    bool Mesh_SchlTukueIsuSet2_2_isActive = true;
    bool Mesh_SchlTukueIsuSet1_1_isActive = true;
    bool Mesh_SchlTukueIsuSet1_2_isActive = true;
    bool Mesh_SchlTukueIsuSetLOD1_isActive = true;
    bool Obj_SchlTukueIsuSetLOD0Moto_isActive = true;
    bool Obj_SchlKyukei_isActive = true;
    bool Mesh_ConvenienceSyohin_isActive = true;
    bool Mesh_ConvenienceSyohinUra_isActive = true;
    bool Mesh_ConvenienceTennai_isActive = true;
    bool Mesh_CafeNaka_isActive = true;
    bool Mesh_SusiyaNaka_isActive = true;
    bool Mesh_SusiSet_isActive = true;
    bool Mesh_HomeKagu_isActive = true;
    bool Mesh_HomeDoor_isActive = true;
    bool Mesh_HomeAoiKagu_isActive = true;
    bool Mesh_HomeBokuKagu_isActive = true;
    bool Mesh_HomeChildrenKagu_isActive = true;
    bool Mesh_YakuzaBiruKagu_isActive = true;
    bool Mesh_YuenchiShowNaka_isActive = true;
    bool Mesh_MachiSeaSideCenter_isActive = true;
    bool Mesh_JetCoaster_isActive = true;
    bool Mesh_FreeFallCage_isActive = true;
    bool Mesh_CoffeeCupDodai_isActive = true;
    bool Mesh_Tekkoujo_isActive = true;
    public GameObject[] Obj_SchlKyukeijoMoto = new GameObject[3];
    bool Mesh_SchlPoolCaustic_isActive = true;
    public GameObject SchlPoolCaustic;
    public GameObject YuenchiKanranLight;
    /// <summary>
    /// While true, Update shows the AbilityIndicatorShare prompt once the character has 100 or more
    /// money. An Action press then pays 100, starts the jinja_omairi_otoko animation and clears
    /// this flag.
    /// </summary>
    public bool Action_SaisenON;
    [SerializeField]
    GameObject AbilityIndicatorShare;
    public bool SaisenNG;
    public bool AdsEnd;

    /// <summary>
    /// Requested visibility for interior meshes and props. They are public and static, so any
    /// script can write them, and Update applies each change on its next run.
    /// </summary>
    public static bool Visible_Seitokai3F = false;
    public static bool Visible_Bijutu3F = false;
    public static bool Visible_Ongaku3F = false;
    public static bool Visible_Kateika2F = false;
    public static bool Visible_Rika2F = false;
    public static bool Visible_PC2F = false;
    public static bool Visible_Tosyo2F = false;
    public static bool Visible_Housou1F = false;
    public static bool Visible_Koutyou1F = false;
    public static bool Visible_Syokuin1F = false;
    public static bool Visible_Hoken1F = false;
    public static bool Visible_GymNaka = false;
    public static bool Visible_GymDoor = false;
    public static bool Visible_SchlToire1F = false;
    public static bool Visible_SchlToire2F = false;
    public static bool Visible_SchlToire3F = false;
    public static bool Visible_SchlToireDoorAll = false;
    public static bool[] Visible_SchlTyurinCollHits = new bool[3];
    public static bool Visible_SchlTyurin = false;
    public static bool Visible_SchlTukueIsuSet3_1 = false;
    public static bool Visible_SchlTukueIsuSet3_2 = false;
    public static bool Visible_SchlTukueIsuSet2_1 = false;
    public static bool Visible_SchlTukueIsuSet2_2 = false;
    public static bool Visible_SchlTukueIsuSet1_1 = false;
    public static bool Visible_SchlTukueIsuSet1_2 = false;
    public static bool Visible_SchlTukueIsuSetLOD1 = false;
    public static bool Visible_SchlTukueIsuSetLOD0Moto = false;
    public static bool Visible_SchlKyukei = false;
    /// <summary>
    /// Hit1 or Hit2 keeps GaParentObj active. Hit2 alone drives the store interior, its clerk,
    /// ConvenienceOdenYuge and the staged Rigidbody walks over Obj_ConSyohinsA and Obj_ConSyohinsB.
    /// </summary>
    public static bool Visible_ConvenienceSyohinCollHit1 = false;
    public static bool Visible_ConvenienceSyohinCollHit2 = false;
    public static bool Visible_SchlSyukutyokuKagu = false;
    public static bool Visible_CafeNaka = false;
    public static bool Visible_SusiyaNaka = false;
    public static bool Visible_SusiSet = false;
    public static bool Visible_HomeKagu = false;
    public static bool Visible_YuenchiShowNaka = false;
    public static bool Visible_MachiSeaSideCenter = false;
    public static bool Visible_HomeDoor = false;
    public static bool Visible_HomeAoiKagu = false;
    public static bool Visible_HomeBokuKagu = false;
    public static bool Visible_HomeChildrenKagu = false;
    public static bool Visible_YakuzaBiruKagu = false;
    public static bool Visible_JetCoaster = false;
    public static bool Visible_FreeFallCage = false;
    public static bool Visible_CoffeeCupDodai = false;
    public static bool Visible_YuenchiAtt = false;
    public static bool Visible_Tekkoujo = false;
    public static bool Visible_BeachWave = true;
    public static bool Visible_BeachCaustic = true;
    /// <summary>
    /// Set by VisibleArea through the area name BeachWaveUnvisible.
    /// </summary>
    public static bool Flag_BeachFar = false;
    public static bool Visible_SchlPoolCaustic = false;

    /// <summary>
    /// Cycles 0 to 30, one step per Update, so each value returns every 31 frames (about once a
    /// second at 30 fps). Value 0 rebuilds the HUD and sky phase, multiples of 5 up to 25 probe for
    /// a talk target, 2 to 12 run EventShowCheck jobs, and 3 runs MobPeopleManager.Check. Setting
    /// it to 0 forces a HUD refresh on the next frame.
    /// </summary>
    public static int FrameCnt = 0;
    static int FrameUnvisibleCnt = 0;
    /// <summary>
    /// Cursors into Obj_ConSyohinsA and Obj_ConSyohinsB for the walk that adds or removes one
    /// Rigidbody per frame.
    /// </summary>
    static int FrameUnvisibleCntKonbiniA = 0;
    static int FrameUnvisibleCntKonbiniB = 0;

    /// <summary>
    /// SwimModeCancel is a one-shot request. Update restores the adventure buttons if neither
    /// swimming nor diving is active, then clears the flag.
    /// </summary>
    public static bool SwimModeNow = false;
    public static bool DiveModeNow = false;
    public static bool SwimModeCancel = false;

    /// <summary>
    /// Likability thresholds. PopCalc counts a character as a lover at LikeLover (70) or more, and
    /// as a friend from LikeFriend (30) up to 69.
    /// </summary>
    public static int LikeAcquaintance = 1;
    public static int LikeFriend = 30;
    public static int LikeCloseFriend = 50;
    public static int LikeLover = 70;

    /// <summary>
    /// Packed list of up to 20 doors. Entries fill from index 0 without gaps, and Update animates
    /// them until it reaches the first null.
    /// </summary>
    [SerializeField]
    DoorOpen[] DoorAnimeObj = new DoorOpen[20];

    public static bool ButtonJumpVisible = true;
    public static bool ButtonCrouchVisible = false;
    public static bool ButtonZoomVisible = true;
    public static bool Shadow = false;
    public static bool Shade = true;
    public static bool ShadowCircle = false;
    public GameObject GaParentObj;
    public GameObject CarObjs;
    public GameObject CarObj;
    public GameObject CharacterBoys;
    public GameObject CharacterGirls;
    public GameObject CharacterClerks;
    public GameObject CharacterTeachers;
    public GameObject CharacterPolices;
    public GameObject CharacterEnemy;
    public GameObject KoumonGate;
    public GameObject[] Trees;

    /// <summary>
    /// -1 while a choice is pending. Once the choice UI writes the picked index, Update hides the
    /// choice canvas.
    /// </summary>
    public int ChoiceSentakusi = -1;
    public float TalkTimeLimit = 20f;

    public GameObject Mesh_Machi;
    public GameObject Mesh_School;

    /// <summary>
    /// The character's Moving state on the previous frame, so the ragdoll probe runs only on the
    /// frame the character stops.
    /// </summary>
    bool isMovingB = true;
    SkinnedMeshRenderer[] m_SkinnedMeshRenderers = new SkinnedMeshRenderer[20];
    [SerializeField]
    GameObject[] CanvasMark_MySeat;

    [SerializeField]
    private UnityEngine.EventSystems.EventSystem mEventSystem;

    /// <summary>
    /// Lists walked by HairPhysicsONOFF; this class only reads them.
    /// </summary>
    public static List<YureManager> YureManagers = new List<YureManager>();
    public static List<UnityChan.SpringManager> SpringManagers = new List<UnityChan.SpringManager>();

    [SerializeField] GameObject[] NavMeshObstacleAfterSchool;   //放課後NavMeshObstacle

    bool MeshCombinedAll;

    public bool isCharacterSitting;
    public bool isCharacterSat;
    public bool isWaitingSentaku;

    private IsRendered Beach_IsRendered;

    public RigidbodyCharacterController m_CharacterController;        // A reference to the currently attached charcter's controller component.
    public Inventory m_CharacterInventory;                            // A reference to the currently attached charcter's inventory component.
    public AnimatorMonitor m_CharacterAnimatorMonitor;                // A reference to the currently attached charcter's AnimatorMonitor component.
    public CameraController m_CameraController;
    public CameraHandler m_CameraHandler;

    private GameObject m_WeaponWheel;
    [SerializeField] public GameObject m_AbilityIndicatorTexts;

    /// <summary>
    /// True while a popularity pass is running. PopCalcBegin sets it, and PopCalc clears it once
    /// PopCalcCnt passes MaxCharacter.
    /// </summary>
    public bool PopularityCalcFlag;
    /// <summary>
    /// Sum of Likability toward the current character over the pass. At the end it is floored and
    /// divided by 10.
    /// </summary>
    float PopLike;
    int PopCalcCnt = 0;
    int PopRank = 0;
    int FriendsCnt = 0;
    int LoversCnt = 0;

    public float TalkTimeCnt = 0f;
    /// <summary>
    /// Switches between 0.3 and 0.05 on each talk probe. At 0.05 the probe is a thin raycast and at
    /// 0.3 a sphere cast of radius 0.3, so the two kinds alternate.
    /// </summary>
    float TalkSphereSize = 0.3f;

    RaycastHit m_RaycastHit;
    RaycastHit m_RagdollRaycastHit;
    /// <summary>
    /// Bit masks built in Awake from layer names; a layer at index 9 gives 1 &lt;&lt; 9 = 512. A
    /// missing name makes NameToLayer return -1, and in C# 1 &lt;&lt; -1 shifts by 31, which sets
    /// only the top bit.
    /// </summary>
    LayerMask m_PlayerLayer;
    LayerMask m_RagdollLayer;

    public GameObject MixamoRagdollBoy;
    public GameObject MixamoRagdollGirl;

    private float mx, my, mz;
    public PlaceID m_CharaPlace;

    /// <summary>
    /// Reset to 0.1 on each probe that finds a live target. Each miss subtracts one frame's
    /// deltaTime. With deltaTime 0.04, misses take it to 0.06, 0.02 and -0.02, and the fourth miss
    /// clears GiveChara and hides the button. Probes are about five frames apart.
    /// </summary>
    private float TalkCnt = 0f;     // virtual button用

    public Opsive.ThirdPersonController.Integration.FinalIK.FinalIKControllerBridge m_FinalIKControllerBridge;
    public RootMotion.Demos.FBIKBoxing m_FBIKBoxingIK;
    public AimIK m_AimIK;
    public Fly m_Fly;

    /// <summary>
    /// Set in Awake; if a scene has more than one SystemManager, the last one to wake is kept.
    /// </summary>
    public static SystemManager Instance;
    /// <summary>
    /// Set by ShowCarSpeed. While it is true and m_Vehicle is set, Update shows the speed and
    /// handles the car camera and light buttons.
    /// </summary>
    public bool DriveModeNow = false;
    [HideInInspector]
    public VehicleController m_Vehicle;

    /// <summary>
    /// Stays true once set, so Car230kmh is reported only once while this object lives.
    /// </summary>
    public bool TrophyCar230Clear = false;
    public bool isSportsCar = false;
    float CarSpeed = 0f;
    int CarSpeedInt = 0;

    public ShoppingTrigger m_ShoppingTrigger;
    public GameObject m_ShopCharacter; // first reference 
    public GameObject[] ChangeCharacter;
    /// <summary>
    /// Index into ChangeCharacter of the character under player control. It also selects the
    /// BattleObj, BattleCnt and LoverObj entries.
    /// </summary>
    public int m_CharaNum = 1;

    /// <summary>
    /// When true, the character left behind by CharaChange gets its NavMesh agent and CharacterAI
    /// enabled. When false, its AI is stopped, reset and disabled.
    /// </summary>
    public bool ChangeCharaAION = true;

    public GameObject Chara_MobAll;

    public GameObject tmpTrm;

    VehicleController[] Cars;
    [SerializeField]
    VehicleCameraController m_VehicleCameracontroller;

    public enum PlaceID
    {
        None,
        SchoolOut,
        SchoolIn,
        SchoolGym,
        SchoolClub,
        SchoolGround,
        SchoolBaseBall,
        Yuhodo,
        Jutaku,
        Yuenchi
    }

    /// <summary>
    /// EventSystem.pixelDragThreshold is how far a pointer must move before a press turns into a
    /// drag. Gameplay uses 5 pixels and scroll views use 25, so in lists a press can wander further
    /// and still count as a click.
    /// </summary>
    void SetDragThreshold(int num) 
	{ 
		mEventSystem.pixelDragThreshold = num; 
	} 


	public void SetDragThreshold_Game() 
	{ 
		SetDragThreshold(5);
	} 

    public void SetDragThreshold_ScrollView() 
    { 
        SetDragThreshold(25);
    } 


    void ChangeFPS()
    {
        Application.targetFrameRate = FPS_Limit;
    }
		       
	public string GetWeekStr(int i)
	{
        return string.Empty;
	}

    /// <summary>
    /// Runs before any Start in the scene, so Instance and the layer masks are ready early.
    /// Time.timeScale is global and survives scene loads, so it is set back to 1 here.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        Beach_IsRendered = Beach.GetComponent<IsRendered>();

        m_PlayerLayer = 1 << LayerMask.NameToLayer("Player");
        m_RagdollLayer = 1 << LayerMask.NameToLayer("Ragdoll");
        Time.timeScale = 1f;
        
    }

    /// <summary>
    /// Binds the camera controller to m_Character, hides the menus, builds the bubble pool, sets
    /// per-layer cull distances, loads the name table, and starts the morning track and the first
    /// popularity pass.
    /// </summary>
    private void Start()
    {
        // Application.lowMemory is raised when the device runs short of memory; OnLowMemory only
        // sets isLowMemory.
        Application.lowMemory += OnLowMemory;
        // Matching weekb to week at start means EventShowCheck does not run the weekly reset on
        // the first day.
        weekb = week;

        m_CameraController = Camera.main.GetComponent<CameraController>();
        if (m_CameraController == null) {
            this.enabled = false;
        }

        m_CameraHandler = m_CameraController.GetComponent<CameraHandler>();

        m_CharacterController = m_Character.GetComponent<RigidbodyCharacterController>();
        m_CharacterInventory = m_Character.GetComponent<Inventory>();
        m_CharacterAnimatorMonitor = m_Character.GetComponent<AnimatorMonitor>();

        // DeathAnchor and FadeTransform use the head and chest bones. GetBoneTransform gives them
        // only for a humanoid Animator.
        m_CameraController.Character = m_Character;
        m_CameraController.Anchor = m_Character.transform;
        m_CameraController.DeathAnchor = m_Character.GetComponent<Animator>().GetBoneTransform (HumanBodyBones.Head);
        m_CameraController.FadeTransform = m_Character.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Chest);

        m_CanvasGameSetting.SetActive(false);
        m_CanvasSystemSetting.SetActive(false);
        m_CanvasCommand.SetActive(false);
        m_CanvasTalk.SetActive(false);

        m_CanvasCarSpeed.SetActive(false);

        m_CharacterStatus=m_Character.GetComponent<CharacterStatus>();
        m_Fly = m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Fly>();

        // The skybox tint starts at the daytime color, and later fades start from it.
        skyboxMaterial_Morning.SetColor("_Tint", SkyboxColor0700);

        // Ten bubbles are made from ChatFukidasiBase. A missing NameText or ChatText link is found
        // by the child paths Name and Fukidashi/ChatText. Setting transform.parent keeps each
        // bubble's world position under the object named CanvasEnemyUI, which must exist.
        for (int i = 0; i < chatUI.GetLength(0); i++)// 吹き出しUI生成
        {
            chatUI[i] = (GameObject)Instantiate(ChatFukidasiBase);
            if (chatUI[i].GetComponent<ChatHP_UI>().NameText == null)
            {
                chatUI[i].GetComponent<ChatHP_UI>().NameText = chatUI[i].transform.Find("Name").gameObject.GetComponent<Text>();
            }
            if (chatUI[i].GetComponent<ChatHP_UI>().ChatText == null)
            {
                chatUI[i].GetComponent<ChatHP_UI>().ChatText = chatUI[i].transform.Find("Fukidashi/ChatText").gameObject.GetComponent<Text>();
            }
            chatUI[i].transform.parent = GameObject.Find("CanvasEnemyUI").transform;
        }

        // Per-layer cull distances for the main camera: layers 22, 25 and 18 stop rendering beyond
        // 25, 15 and 70 units. The other 29 entries stay 0, which Unity treats as using the far
        // clip plane.
        float[] dist = new float[32];
        dist[22] = 25f;
        dist[25] = 15f;
        dist[18] = 70f;
        Camera.main.layerCullDistances = dist;

        Cars = CarObjs.GetComponentsInChildren<VehicleController>();

        GetSkinnedMeshRenderer();
        // Loads the table that ChatNewText reads names from as tsvDatas[ID - 1][language column].
        TSVReader.TsvRead("Text/CharacterNameList");
        
		Play_BGM_Morning();
        PopCalcBegin();
    }

    void Play_chime()
    {
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySe("chime_longs");
    }

	/// <summary>
	/// Chooses the looping track by place and time. The Yuenchi rectangle on Mx and Mz is tested
	/// first. Otherwise the track follows GameTime: after 54000 the after-school track, after 43200
	/// the afternoon track, after 25200 the morning track, and earlier nothing changes. Each branch
	/// calls Play_ only when Sound_BGM_MainID names another track. Example: GameTime 50000 (13:53)
	/// outside the rectangle selects main_Afternoon.
	/// </summary>
	public void Play_BGM_Main()
	{
		if (Mx > -266.43f && Mz > -226.6f && Mx < -61.2f && Mz < -6.1f) 
		{
			if (Sound_BGM_MainID != BGM_MainID.Yuenchi) Play_BGM_Yuenchi();
		}
		else 
		{
			if (GameTime > 54000f) //15:00-
			{
				if (Sound_BGM_MainID != BGM_MainID.main_AfterShool) Play_BGM_AfterSchool();
			}
			else if (GameTime > 43200f) //12:00-15:00
			{
				if (Sound_BGM_MainID != BGM_MainID.main_Afternoon) Play_BGM_Afternoon();
			}
			else if (GameTime > 25200f) //07:00-12:00
			{
				if (Sound_BGM_MainID != BGM_MainID.main_Morning) Play_BGM_Morning();
			}
		}
	}
    /// <summary>
    /// Each Play_BGM_* method records its id in Sound_BGM_MainID before asking SoundManager to
    /// play. Play_BGM_Main and Update compare against that id.
    /// </summary>
    public void Play_BGM_BattleUFO()
    {
        Sound_BGM_MainID = BGM_MainID.BattleUFO;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("audiostock_83421");
    }
    void Play_BGM_Morning()
	{
        Sound_BGM_MainID = BGM_MainID.main_Morning;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("audiostock_67673s");
	}

	void Play_BGM_Afternoon()
	{
        Sound_BGM_MainID = BGM_MainID.main_Afternoon;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("audiostock_55898s");
	}

	void Play_BGM_AfterSchool()
	{
		Sound_BGM_MainID = BGM_MainID.main_AfterShool;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("audiostock_138474s");
	}

    public void Play_BGM_Yuenchi()
    {
        Sound_BGM_MainID = BGM_MainID.Yuenchi;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("audiostock_113067s");
    }

    public void Play_BGM_Battle1()
    {
        Sound_BGM_MainID = BGM_MainID.Battle1;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("audiostock_95988s");
    }

    /// <summary>
    /// Unlike the methods above, this one leaves Sound_BGM_MainID unchanged, so the id still names
    /// whatever track was set before.
    /// </summary>
    public void Play_BGM_TeddyShow()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("audiostock_137981s");
    }

    /// <summary>
    /// Handles only Battle1 and BattleUFO; any other id does nothing.
    /// </summary>
    public void PlayBGM_FromID(BGM_MainID bgmID)
    {
        if (bgmID == BGM_MainID.Battle1) Play_BGM_Battle1();
        if (bgmID == BGM_MainID.BattleUFO) Play_BGM_BattleUFO();
    }

    /// <summary>
    /// Tests rectangles on x and z in a fixed order and returns the first match; height is not
    /// compared. Order matters because the SchoolOut rectangle encloses the gym, ground and
    /// baseball rectangles. For example, (50, 0, 150) lies in both SchoolGym and SchoolOut and
    /// returns SchoolGym because that test comes first. A point in no rectangle returns None, and
    /// each call overwrites mx, my and mz.
    /// </summary>
    public PlaceID NowPlace(Vector3 pos)
    {
        mx = pos.x;
        my = pos.y;
        mz = pos.z;
        if (mx > 20.03f      && mx < 143.36f && mz > 87.97f  && mz < 103.3f)
        {
            return PlaceID.SchoolIn;
        }
        if (mx > 28.9f && mx < 58.7f && mz > 139.24f && mz < 194.1f)
        {
            return PlaceID.SchoolGym;
        }
        if (mx > 17f        && mx < 228f    && mz > 206f    && mz < 332f)
        {
            return PlaceID.SchoolGround;
        }
        if (mx > 139f       && mx < 228f    && mz > 116f    && mz < 210f)
        {
            return PlaceID.SchoolBaseBall;
        }
        if (mx > 16.53f     && mx < 231.3f  && mz > 12.3f   && mz < 335.18f)
        {
            return PlaceID.SchoolOut;
        }
        if (mx > 254.4f     && mx < 457.7f  && mz > 18.1f   && mz < 326.4f)
        {
            return PlaceID.Yuhodo;
        }
        if (mx > -46.2f     && mx < 259.5f  && mz > -268.2f    && mz < 15.6f)
        {
            return PlaceID.Jutaku;
        }
        if (mx > -276f     && mx < -60.9f    && mz > -235f    && mz < -6.4f)
        {
            return PlaceID.Yuenchi;
        }
        return PlaceID.None;
    }

    /// <summary>
    /// The player position captured at the start of each Update. The place, BGM, room-light, event
    /// and distance checks read these fields instead of the transform, so calls from other scripts
    /// see the position from this object's latest Update.
    /// </summary>
    public Vector3 cPos;
    public float Mx, My, Mz;

    /// <summary>
    /// Update is called every frame.
    /// </summary>
    private void Update()
    {
		// Order of each frame: first-frame setup, FPS band, place and far clip, car HUD, talk and
		// ragdoll probes, then the clock. On FrameCnt 0, or while time is scaled, it then runs the
		// HUD, chimes, BGM and sky phase. After that come input buttons, visibility syncing,
		// doors, message timers and one popularity step.
		if (!Initialize) 
		{
			Initialize = true;
			Resources.UnloadUnusedAssets ();

            if (SaveGameManager.Instance.isLowSpec() || SettingManager.Instance.MemorySave)
            {
                CarManager.Instance.DestroyMinibanObj(false);
            }
        }

        if(NowFPS<10d&&FpsMinusDistance>-20)
        {
            FpsMinusDistance--;
        }
        if(NowFPS>=11d&&FpsMinusDistance<0)
        {
            FpsMinusDistance++;
        }
        cPos = m_Character.transform.position;
        m_CharaPlace = NowPlace(m_Character.transform.position);

        Mx = cPos.x;
        My = cPos.y;
        Mz = cPos.z;

        // The far clip shrinks by 2 units a frame toward 70 only below y 10.68 inside SchoolIn;
        // from 140 that takes 35 frames. Elsewhere it grows by 2 a frame back to DisplayDistance.
        if (m_CharaPlace == PlaceID.SchoolIn)//校舎内は視認距離制限
        {
            if (DisplayDistance > 70f && Camera.main.farClipPlane > 70f && My < 10.68f)
            {
                Camera.main.farClipPlane -= 2f;
            }
        }
        else if (Camera.main != null && DisplayDistance > Camera.main.farClipPlane)//校舎内以外は視認距離回復
        {
            Camera.main.farClipPlane += 2f;
        }
        // MobPeopleManager.Check runs once per 31-frame cycle.
        if(FrameCnt == 3)
        {
            MobPeopleManager.Instance.Check();
        }

        if (DriveModeNow && m_Vehicle!=null)
        {
            // The vehicle speed is multiplied by 3.6 to show km/h, and the cast truncates. For
            // example, 64 m/s shows 230, which reports Car230kmh once in a sports car.
            CarSpeedInt = (int)(m_Vehicle.speed * 3.6f);
            m_CanvasCarSpeedText.text = string.Empty + CarSpeedInt;

            if (!TrophyCar230Clear && isSportsCar && CarSpeedInt >= 230)
            {
                TrophyCar230Clear = true;
                TrophyManager.Instance.MissionClear(Trophy.ID.Car230kmh);
            }

            // These two driving buttons are read only while DriveModeNow is set and a vehicle is
            // assigned.
            if (ControlFreak2.CF2Input.GetButtonDown("CarCameraChange"))
            {
                m_VehicleCameracontroller.NextCameraMode();
            }

            if (ControlFreak2.CF2Input.GetButtonDown("CarLight"))
            {
                CarManager.Instance.SpotLight.SetActive(!CarManager.Instance.SpotLight.activeSelf);
            }
        }

		// Talk probe, skipped while a choice is waiting. It runs on FrameCnt 0, 5, 10, 15, 20 and
		// 25, so probes are five frames apart except for the six-frame gap from 25 back round to
		// 0.
		if(!isWaitingSentaku)
		{
			if(FrameCnt == 0 || FrameCnt == 5 || FrameCnt ==10 || FrameCnt ==15 || FrameCnt ==20 || FrameCnt ==25)
			{
				// Despite its name, head is the character's root transform. The probe starts 0.3
				// units above it and reaches 1.5 units forward on the Player layer, ignoring
				// triggers.
				Transform head = m_Character.transform;
                if (TalkSphereSize == 0.3f)
                {
                    TalkSphereSize = 0.05f;
                }
                else
                {
                    TalkSphereSize = 0.3f;
                }
                // && binds tighter than ||, so this reads as (thin raycast when the size is 0.05)
                // or (sphere cast when it is 0.3). Only one of the two casts runs per probe.
                if (TalkSphereSize != 0.3f && Physics.Raycast(head.position + head.up * 0.3f, head.forward, out m_RaycastHit, 1.5f, m_PlayerLayer.value, QueryTriggerInteraction.Ignore) ||
                    TalkSphereSize == 0.3f &&Physics.SphereCast(head.position + head.up * 0.3f, TalkSphereSize, head.forward, out m_RaycastHit, 1.5f, m_PlayerLayer.value, QueryTriggerInteraction.Ignore))
                {
                    // GiveChara is set before the Health test, so it names the hit object even
                    // when the branch below gives no button.
                    m_CharacterStatus.GiveChara = m_RaycastHit.transform.gameObject;
                    Health t = m_CharacterStatus.GiveChara.GetComponent<Health>();
                    if (t == null || t.CurrentHealth <= 0f)
                    {
                        // A target without Health, or one that is down, gets no talk button and
                        // no fresh grace period. The rest of Update runs on as usual.
                    }
                    else
                    {
                        // The button appears only for hits whose tag is not Untagged. TalkCnt 0.1
                        // is the grace period that later misses count down.
                        if (CF2_ButtonTalk.activeSelf == false && m_RaycastHit.transform.tag != "Untagged")
                        {
                            CF2_ButtonTalk.SetActive(true);
                        }
                        TalkCnt = 0.1f;
                    }
                }
                else
                {
                    // On a miss, the target is kept until TalkCnt runs out, so a brief loss of
                    // contact does not make the button flicker.
                    if (TalkCnt > 0f)
                    {
                        TalkCnt -= Time.deltaTime;
                    }
                    else if (TalkCnt <= 0f)
                    {
                        m_CharacterStatus.GiveChara = null;
                        if (CF2_ButtonTalk.activeSelf)
                        {
                            CF2_ButtonTalk.SetActive(false);
                        }
                    }
                }

            }
        }
		//ラグドール起こし用レイキャスト
		if (!m_CharacterController.Moving && isMovingB == true)
		{
			// Runs once, on the frame movement stops. A sphere cast of radius 0.3, reaching 1.5
			// units forward on the Ragdoll layer, stores the ragdoll in front in RagdollChara; the
			// else branch clears it while moving.
			isMovingB = false;
			
			Transform head = m_Character.transform;
			
			if(Physics.SphereCast(head.position + head.up * 0.05f, 0.3f, head.forward, out m_RaycastHit, 1.5f, m_RagdollLayer.value, QueryTriggerInteraction.Ignore))
			{
				m_CharacterStatus.RagdollChara = m_RaycastHit.transform.gameObject;
			}
		}else{
			isMovingB = m_CharacterController.Moving;
			if (isMovingB == true)
			{
				m_CharacterStatus.RagdollChara = null;
			}
		}

		// Adds deltaTime × 15, which is 0.5 game seconds per frame at 30 fps. Going past 86400
		// subtracts a day instead of zeroing, so the overshoot is kept, and day and week advance
		// (week wraps from 6 to 0).
		GameTime += Time.deltaTime * GameTimeSpeed;
		if (GameTime > 86400f)
		{
			GameTime -= 86400f;
			week++;
			day++;
			if (week > 6) {
				week = 0;
			}
		}

		// The HUD and scheduled changes run every 31st frame, and every frame while timeScale is
		// not 1. Example: on day 0 at GameTime 26500 with 1500 money the text reads "Day 1 - 07:21
		// ￥ 1500".
		if (FrameCnt == 0 || Time.timeScale != 1f)
		{
			strb.Length = 0;
			strb.Append("Day ");
			strb.Append((day+1).ToString());
			strb.Append(" - ");
			strb.Append(((int)(GameTime / 3600f)).ToString("00"));
			strb.Append(":");
			strb.Append(((int)((GameTime % 3600f) / 60f)).ToString("00"));
			strb.Append(" ￥ ");
			strb.Append( m_CharacterStatus.Money.ToString());

            TimeStr = strb.ToString();
            m_CanvasTimeText.text = TimeStr;

			// Chimes are found by searching TimeStr for the minute text. At 15x and 30 fps a game
			// minute spans 120 frames, so about four refreshes fall inside it, and chimeFlag stops
			// the repeats. The chain stops at the first match, and each flag value belongs to one
			// time.
			if (chimeFlag != 0 && TimeStr.IndexOf("08:30") >= 0)
			{
				Play_chime();
				chimeFlag = 0;
			}
			else if (chimeFlag != 1 && TimeStr.IndexOf("08:40") >= 0)
			{
				Play_chime();
				chimeFlag = 1;
			}
            else if (chimeFlag != 2 && TimeStr.IndexOf("09:40") >= 0)
			{
				Play_chime();
				chimeFlag = 2;
			}
			else if (chimeFlag != 3 && TimeStr.IndexOf("10:30") >= 0)
			{
				Play_chime();
				chimeFlag = 3;
			}
			else if (chimeFlag != 4 && TimeStr.IndexOf("10:40") >= 0)
			{
				Play_chime();
				chimeFlag = 4;
			}
			else if (chimeFlag != 5 && TimeStr.IndexOf("11:30") >= 0)
			{
				Play_chime();
				chimeFlag = 5;
			}
			else if (chimeFlag != 6 && TimeStr.IndexOf("11:40") >= 0)
			{
				Play_chime();
				chimeFlag = 6;
			}
			else if (chimeFlag != 7 && TimeStr.IndexOf("12:30") >= 0)
			{
				Play_chime();
				chimeFlag = 7;
			}
			else if (chimeFlag != 8 && TimeStr.IndexOf("13:10") >= 0)
			{
				Play_chime();
				chimeFlag = 8;
			}
			else if (chimeFlag != 9 && TimeStr.IndexOf("14:00") >= 0)
			{
				Play_chime();
				chimeFlag = 9;
			}
			else if (chimeFlag != 10 && TimeStr.IndexOf("14:10") >= 0)
			{
				Play_chime();
				chimeFlag = 10;
			}
			else if (chimeFlag != 11 && TimeStr.IndexOf("15:00") >= 0)
			{
                // The 15:00 chime switches on both after-school NavMeshObstacle objects, and the
                // 18:00 and 19:00 phase changes below switch them off. The array needs at least
                // two entries.
                NavMeshObstacleAfterSchool[0].SetActive(true);
                NavMeshObstacleAfterSchool[1].SetActive(true);

                Play_chime();
				chimeFlag = 11;
			}
			// Skipped while the Yuenchi or a battle track is set. Those tracks are replaced
			// through BattleCntAdd, which calls Play_BGM_Main once no enemies remain.
			if (Sound_BGM_MainID != BGM_MainID.Yuenchi && Sound_BGM_MainID != BGM_MainID.Battle1 && Sound_BGM_MainID != BGM_MainID.BattleUFO)
			{
				Play_BGM_Main();
			}

			// From 20:00 the midnight coroutine is started on each refresh until it sets
			// isMidnightOn. When the midnight fog setting is off, each of those starts returns at
			// once.
			if (GameTime > 72000f && !isMidnightOn)
			{
				StartCoroutine("Lights_MidnightStart");
			}

			// Evening phases step to 1, 2, 3, 4 and 5 at 16:00, 16:30, 17:00, 18:00 and 19:00.
			// Morning phases step back through 4, 3, 2, 1 and 0 at 04:00, 05:00, 05:30, 06:00 and
			// 07:00. Before 04:00 no branch matches, so phase 5 carries over midnight. Each change
			// starts a light fade at 0.1 and a skybox fade at 0.5.
			if (GameTime > 68400f)
			{
				if (skyboxID != 5)
				{
                    if (NavMeshObstacleAfterSchool[0].activeSelf)
                    {
                        NavMeshObstacleAfterSchool[0].SetActive(false);
                        NavMeshObstacleAfterSchool[1].SetActive(false);
                    }
                    skyboxID = 5;
					LightUpDown(ColorLight1900, 0.1f);
					SkyboxUpDown(GetSkyboxTimeColor(), 0.5f);

				}
			}
			else if (GameTime > 64800f)
			{
				// Entering phase 4 in the evening turns on YuenchiKanranLight and starts
				// Lights_NightStart, which keeps going only while that light stays on.
				if (skyboxID != 4)
				{
                    if (NavMeshObstacleAfterSchool[0].activeSelf)
                    {
                        NavMeshObstacleAfterSchool[0].SetActive(false);
                        NavMeshObstacleAfterSchool[1].SetActive(false);
                    }
                    skyboxID = 4;
					LightUpDown(ColorLight1800, 0.1f);
					SkyboxUpDown(GetSkyboxTimeColor(), 0.5f);

					YuenchiKanranLight.SetActive(true);
					StartCoroutine("Lights_NightStart");
				}
			}
			else if (GameTime > 61200f)
			{
				if (skyboxID != 3)
				{
					skyboxID = 3;
					LightUpDown(ColorLight1700, 0.1f);
					SkyboxUpDown(GetSkyboxTimeColor(), 0.5f);
				}
			}
			else if (GameTime > 59400f)
			{
				if (skyboxID != 2)
				{
					skyboxID = 2;
					LightUpDown(ColorLight1630, 0.1f);
					SkyboxUpDown(GetSkyboxTimeColor(), 0.5f);
				}
			}
			else if (GameTime > 57600f)
			{
				if (skyboxID != 1)
				{
					skyboxID = 1;
					LightUpDown(ColorLight1600, 0.1f);
					SkyboxUpDown(GetSkyboxTimeColor(), 0.5f);
				}
			}
			else if (GameTime > 25200f)
			{
				if (skyboxID != 0)
				{
					skyboxID = 0;
					LightUpDown(ColorLight0700, 0.1f);
					SkyboxUpDown(GetSkyboxTimeColor(), 0.5f);
				}
			}
			else if (GameTime > 21600f)
			{
				if (skyboxID != 1)
				{
					skyboxID = 1;
					LightUpDown(ColorLight1600, 0.1f);
					SkyboxUpDown(GetSkyboxTimeColor(), 0.5f);
				}
			}
			else if (GameTime > 19800f)
			{
				if (skyboxID != 2)
				{
					skyboxID = 2;
					LightUpDown(ColorLight1630, 0.1f);
					SkyboxUpDown(GetSkyboxTimeColor(), 0.5f);
				}
			}
			else if (GameTime > 18000f)
			{
				if (skyboxID != 3)
				{
					skyboxID = 3;
					LightUpDown(ColorLight1700, 0.1f);
					SkyboxUpDown(GetSkyboxTimeColor(), 0.5f);
				}
			}
			else if (GameTime > 14400f)
			{
				// Reached at 04:00. It switches off all night and midnight lights, the car
				// spotlight and its button, and fog, and clears isMidnightOn so the next evening
				// can start the midnight run again. Entries of Lights_Night may be null, but
				// entries of Lights_Midnight may not.
				if (skyboxID != 4)
				{
					skyboxID = 4;
					LightUpDown(ColorLight1800, 0.1f);
					SkyboxUpDown(GetSkyboxTimeColor(), 0.5f);

					YuenchiKanranLight.SetActive(false);
					for (int i = 0; i < Lights_Night.GetLength(0); i++)
					{
						if (Lights_Night[i] != null)
						{
							Lights_Night[i].SetActive(false);
						}
					}
					for (int i = 0; i < Lights_Midnight.GetLength(0); i++)
					{
						Lights_Midnight[i].SetActive(false);
					}
					CarManager.Instance.SpotLight.SetActive(false);
					CF2_CarLight.SetActive(false);
					NightFog(false);
					isMidnightOn = false;
				}
			}
        }
        // Room lighting is checked only before 07:00 and after 16:00, when the outdoor light
        // differs from the daytime color.
        if (this.GameTime < 25200f || this.GameTime > 57600f)
        {
            this.RoomLight();
        }
		FrameCnt++;
		if (FrameCnt > 30)
		{
			FrameCnt = 0;
		}

        // Called every frame, but it acts only on certain FrameCnt values and only at full time
        // scale.
        EventShowCheck();
        // Each frame closes a fraction deltaTime × speed of the remaining gap, which gives an
        // easing curve. At speed 0.1 and deltaTime 0.033, about 0.33% of the gap closes per frame.
        // The skybox fade is nested inside this block, so the tint moves only while LightChange is
        // still set.
        if (LightChange) //ライト色変更時
        {
            if (m_light.color != LightChangeColor)
            {
                m_light.color = m_light.color + (LightChangeColor - m_light.color) * Time.deltaTime * LightChangeSpeed;
                if (m_light.color == LightChangeColor)
                {
                    LightChange = false;
                }
            }

            if (SkyBoxChange) //スカイボックス色変更時
            {
                if (skyboxMaterial_Morning.GetColor("_Tint") != SkyBoxChangeColor)
                {
                    skyboxMaterial_Morning.SetColor("_Tint", skyboxMaterial_Morning.GetColor("_Tint") + (SkyBoxChangeColor - skyboxMaterial_Morning.GetColor("_Tint")) * Time.deltaTime * SkyBoxChangeSpeed);
                    if (skyboxMaterial_Morning.GetColor("_Tint") == SkyBoxChangeColor)
                    {
                        SkyBoxChange = false;
                    }
                }
            }
        }

		if (SwimModeCancel)
		{
			if (SwimModeNow == false && DiveModeNow == false)//Swim解除時
			{
				CF2_ChangeButtonVisible_Adventure();
			}
			SwimModeCancel = false;
		}

		// Settings, Talk, Radar, Help and Trophy each pause the game by setting timeScale to 0;
		// the screens they open later restore it.
		if (ControlFreak2.CF2Input.GetButtonDown("Setting"))
		{
			ShowGameSetting ();
		}
		// Time is paused first. ShowTalk resumes it at once if no talk target is recorded.
		if (ControlFreak2.CF2Input.GetButtonDown("Talk"))
		{
			if(m_Character.GetComponent<Health>().CurrentHealth > 0f && !isWaitingSentaku)
			{
                Time.timeScale = 0f;
                ShowTalk();
			}
		}

		// Before the map opens, the battle list and lover list are pruned, and fog is saved in
		// FogBU and switched off.
		if(ControlFreak2.CF2Input.GetButtonDown("Radar"))
		{
			if(m_Character.GetComponent<Health>().CurrentHealth > 0f && !isWaitingSentaku)//戦闘数リセット
			{
                BattleCheckBGM();
                PopCalcDelete();
                Time.timeScale = 0f;
				MapCamera.Instance.Show (true);
				FogBU = RenderSettings.fog;
				RenderSettings.fog = false;
			}
		}


		if (ControlFreak2.CF2Input.GetButtonDown("Help"))
		{
			Time.timeScale = 0f;
			CanvasHelpManager.Instance.Show ();
			SousaCanvasActive (false);
            CanvasSystemMassageManager.Instance.gameObject.SetActive(false);
		}

        // Trophy reacts on button release (GetButtonUp), unlike the press-based buttons around it.
        if (ControlFreak2.CF2Input.GetButtonUp("Trophy"))
        {
            Time.timeScale = 0f;
            Instance.SetDragThreshold_ScrollView();
            CanvasTrophyManager.Instance.Show();
            SousaCanvasActive(false);
            CanvasSystemMassageManager.Instance.gameObject.SetActive(false);
        }

        // Adds 59 game seconds. Zeroing FrameCnt makes the next frame rebuild the HUD and phase,
        // and every AI slot is flagged to update.
        if (ControlFreak2.CF2Input.GetButtonUp("TimePlus"))
        {
            GameTime += 59f;
            FrameCnt = 0;
            AItime_UpdateFlagON();
        }

        // Expects m_Vehicle to be assigned when Siren is pressed; the tire-effects component is
        // optional.
        if(ControlFreak2.CF2Input.GetButtonDown("Siren"))
		{
			//SIREN
			VehicleTireEffects vte = m_Vehicle.GetComponent<VehicleTireEffects>();
			if (vte != null) 
			{
				vte.SireONOFF ();
			}
		}

        // Toggles the vehicle's ImpulseTrigger child, which GetComponentInChildren finds even when
        // inactive because of its true argument. A sound plays only when it turns on.
        if (ControlFreak2.CF2Input.GetButtonDown("WaterJet"))
        {
            //Jet
            ImpulseTrigger it = m_Vehicle.GetComponentInChildren<ImpulseTrigger>(true);
            if (it != null)
            {
                it.gameObject.SetActive(!it.gameObject.activeSelf);

                if(it.gameObject.activeSelf)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySe("Water (2)");
                }
            }
        }
        // While flying, Jump is read as held on every frame, not as a single press.
        if (m_Fly.IsActive == true)
        {
            if (ControlFreak2.CF2Input.GetButton("Jump"))
            {
                m_Fly.Jump();
            }
            else
            {
                m_Fly.JumpOFF();
            }
        }
		// The shop opens only for a living character standing in a ShoppingTrigger.
		if (ControlFreak2.CF2Input.GetButtonDown("Buy"))
		{
			if(m_Character.GetComponent<Health>().CurrentHealth > 0f && m_ShoppingTrigger!=null)
			{
				m_ShoppingTrigger.ShoppingCanvasShow ();
			}
		}

        // The controls are hidden at once and the capture starts 0.5 s later by scaled time, after
        // the hide has taken effect.
        if (ControlFreak2.CF2Input.GetButtonDown("Camera"))
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySe("camerashutterm");
            Instance.SousaCanvasActive(false);

            Invoke("StartScreenShot", 0.5f);
        }

        // Items can be used only on foot and only while alive.
        if (ControlFreak2.CF2Input.GetButtonDown("Item"))
        {
            if (DriveModeNow == false)
            {
                if (m_Character.GetComponent<Health>().CurrentHealth > 0f)
                {
                    ItemListManager.Instance.ShowCharacterItem(ItemListManager.ItemAction.Use);
                }
            }
        }
        // Time is paused before saving, and whatever screen follows the save has to resume it.
        if (ControlFreak2.CF2Input.GetButtonDown("Save"))
        {
            Time.timeScale = 0f;
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySe("se_button_enter");
            SaveGameManager.Instance.Save(true);
        }

        if (ControlFreak2.CF2Input.GetButtonDown("Put"))
        {
            m_CharacterStatus.Put();
            CF2_ButtonPut.SetActive(false);
        }

        // The prompt appears only with 100 or more money. An Action press while not ragdolled pays
        // 100 silently, turns the character to yaw -90 and plays the generic animation.
        if (Action_SaisenON)
        {
            if (m_CharacterStatus.Money >= 100 && AbilityIndicatorShare.activeSelf == false)
            {
                AbilityIndicatorShare.GetComponent<Text> ().text = "Action:\n" + Localize.Instance.FindKey("賽銭を入れる");
                AbilityIndicatorShare.SetActive (true);
            }
			if (ControlFreak2.CF2Input.GetButtonDown ("Action") && m_Character.GetComponent<RagdollGenerater> ().isRagDoll == false) {
				MoneyAddPay (-100, false);
                m_Character.GetComponent<RigidbodyCharacterController>().SetRotation(Quaternion.Euler(0f, -90f, 0f));
                m_Character.GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("jinja_omairi_otoko", "jinja_omairi_otoko", false, false, false);
                AbilityIndicatorShare.SetActive(false);
                Action_SaisenON = false;
            }
        }
        // Polls for the choice written by the choice UI; any index of 0 or more closes the choice
        // and resumes time.
        if (isWaitingSentaku)
        {
            if (ChoiceSentakusi >= 0)
            {
                isWaitingSentaku = false;
                HideSentakusi();
            }
        }

		// Desk-set sync. Showing any of the six sets also raises Visible_SchlTukueIsuSetLOD0Moto,
		// while hiding one leaves that flag unchanged; LOD1 has no such link.
		if (Mesh_SchlTukueIsuSet3_2_isActive != Visible_SchlTukueIsuSet3_2)
		{
			Mesh_SchlTukueIsuSet3_2.SetActive(Visible_SchlTukueIsuSet3_2); 
			Mesh_SchlTukueIsuSet3_2_isActive=Visible_SchlTukueIsuSet3_2;
			if (Visible_SchlTukueIsuSet3_2)
			{
				Visible_SchlTukueIsuSetLOD0Moto = true;
			}
		}
		if (Mesh_SchlTukueIsuSet3_1_isActive != Visible_SchlTukueIsuSet3_1)
		{
			Mesh_SchlTukueIsuSet3_1.SetActive(Visible_SchlTukueIsuSet3_1); 
			Mesh_SchlTukueIsuSet3_1_isActive=Visible_SchlTukueIsuSet3_1;
			if (Visible_SchlTukueIsuSet3_1)
			{
				Visible_SchlTukueIsuSetLOD0Moto = true;
			}
		}
		if (Mesh_SchlTukueIsuSet2_2_isActive != Visible_SchlTukueIsuSet2_2)
		{
			Mesh_SchlTukueIsuSet2_2.SetActive(Visible_SchlTukueIsuSet2_2); 
			Mesh_SchlTukueIsuSet2_2_isActive=Visible_SchlTukueIsuSet2_2;
			if (Visible_SchlTukueIsuSet2_2)
			{
				Visible_SchlTukueIsuSetLOD0Moto = true;
			}
		}
		if (Mesh_SchlTukueIsuSet2_1_isActive != Visible_SchlTukueIsuSet2_1)
		{
			Mesh_SchlTukueIsuSet2_1.SetActive(Visible_SchlTukueIsuSet2_1); 
			Mesh_SchlTukueIsuSet2_1_isActive=Visible_SchlTukueIsuSet2_1;
			if (Visible_SchlTukueIsuSet2_1)
			{
				Visible_SchlTukueIsuSetLOD0Moto = true;
			}
		}
		if (Mesh_SchlTukueIsuSet1_2_isActive != Visible_SchlTukueIsuSet1_2)
		{
			Mesh_SchlTukueIsuSet1_2.SetActive(Visible_SchlTukueIsuSet1_2); 
			Mesh_SchlTukueIsuSet1_2_isActive=Visible_SchlTukueIsuSet1_2;
			if (Visible_SchlTukueIsuSet1_2)
			{
				Visible_SchlTukueIsuSetLOD0Moto = true;
			}
		}
		if (Mesh_SchlTukueIsuSet1_1_isActive != Visible_SchlTukueIsuSet1_1)
		{
			Mesh_SchlTukueIsuSet1_1.SetActive(Visible_SchlTukueIsuSet1_1); 
			Mesh_SchlTukueIsuSet1_1_isActive=Visible_SchlTukueIsuSet1_1;
			if (Visible_SchlTukueIsuSet1_1)
			{
				Visible_SchlTukueIsuSetLOD0Moto = true;
			}
		}
		if (Mesh_SchlTukueIsuSetLOD1_isActive != Visible_SchlTukueIsuSetLOD1)
		{
			Mesh_SchlTukueIsuSetLOD1.SetActive(Visible_SchlTukueIsuSetLOD1); 
			Mesh_SchlTukueIsuSetLOD1_isActive=Visible_SchlTukueIsuSetLOD1;
		}

		// The gym door flag also drives Mesh_GymNaka1FKaguSyomei when that object is assigned.
		if (Mesh_GymDoor_isActive != Visible_GymDoor)
		{
			Mesh_GymDoor.SetActive(Visible_GymDoor); 
			Mesh_GymDoor_isActive=Visible_GymDoor;

			if (Mesh_GymNaka1FKaguSyomei != null) 
			{
				Mesh_GymNaka1FKaguSyomei.SetActive(Visible_GymDoor);
			}
		}
		if (Mesh_SchlPoolCaustic_isActive != Visible_SchlPoolCaustic)
		{
			SchlPoolCaustic.SetActive(Visible_SchlPoolCaustic); 
			Mesh_SchlPoolCaustic_isActive=Visible_SchlPoolCaustic;
		}

		// Changes one object per frame. While Hit2 is false the cursor climbs, destroying each
		// Rigidbody; while Hit2 is true it descends, adding one to each object. The component
		// changes are thus spread over frames. The cursor stops at 0 going down and at length - 1
		// going up, and an empty array never enters. Reaching 0 records the flag in
		// Mesh_ConvenienceSyohin_isActive.
		if((Visible_ConvenienceSyohinCollHit2 && FrameUnvisibleCntKonbiniA>0) || (!Visible_ConvenienceSyohinCollHit2 && FrameUnvisibleCntKonbiniA<Obj_ConSyohinsA.GetLength(0)-1))
		{
			if (Visible_ConvenienceSyohinCollHit2) 
			{
				Obj_ConSyohinsA[FrameUnvisibleCntKonbiniA].AddComponent<Rigidbody>();
				FrameUnvisibleCntKonbiniA--;
			}else{
				Destroy(Obj_ConSyohinsA[FrameUnvisibleCntKonbiniA].GetComponent<Rigidbody>());
				FrameUnvisibleCntKonbiniA++;
			}
			if (FrameUnvisibleCntKonbiniA >= Obj_ConSyohinsA.GetLength (0) || FrameUnvisibleCntKonbiniA == 0) 
			{
				if (FrameUnvisibleCntKonbiniA >= Obj_ConSyohinsA.GetLength (0)) {
					FrameUnvisibleCntKonbiniA = Obj_ConSyohinsA.GetLength (0) - 1;
				}
				if (FrameUnvisibleCntKonbiniA < 0) {
					FrameUnvisibleCntKonbiniA = 0;
				}

				Mesh_ConvenienceSyohin_isActive = Visible_ConvenienceSyohinCollHit2;
			}
		}

		// GaParentObj follows Hit1 || Hit2, and SetActive is called only if its real state
		// differs.
		if (GaVisible != (Visible_ConvenienceSyohinCollHit1 || Visible_ConvenienceSyohinCollHit2)) 
		{
			if (GaParentObj.activeSelf != (Visible_ConvenienceSyohinCollHit1 || Visible_ConvenienceSyohinCollHit2)) 
			{
				GaParentObj.SetActive (Visible_ConvenienceSyohinCollHit1 || Visible_ConvenienceSyohinCollHit2);

			}

			GaVisible = GaParentObj.activeSelf;
		}

		// The same walk over Obj_ConSyohinsB, with its own cursor.
		if((Visible_ConvenienceSyohinCollHit2 && FrameUnvisibleCntKonbiniB>0) || (!Visible_ConvenienceSyohinCollHit2 && FrameUnvisibleCntKonbiniB<Obj_ConSyohinsB.GetLength(0)-1))
		{
			if (Visible_ConvenienceSyohinCollHit2) 
			{
				Obj_ConSyohinsB[FrameUnvisibleCntKonbiniB].AddComponent<Rigidbody>();
				FrameUnvisibleCntKonbiniB--;
			}else{
				Destroy(Obj_ConSyohinsB[FrameUnvisibleCntKonbiniB].GetComponent<Rigidbody>());
				FrameUnvisibleCntKonbiniB++;
			}
			if (FrameUnvisibleCntKonbiniB >= Obj_ConSyohinsB.GetLength (0) || FrameUnvisibleCntKonbiniB == 0) 
			{
				if (FrameUnvisibleCntKonbiniB >= Obj_ConSyohinsB.GetLength (0)) {
					FrameUnvisibleCntKonbiniB = Obj_ConSyohinsB.GetLength (0) - 1;
				}
				if (FrameUnvisibleCntKonbiniB < 0) {
					FrameUnvisibleCntKonbiniB = 0;
				}
				Mesh_ConvenienceSyohinUra_isActive = Visible_ConvenienceSyohinCollHit2;
			}
		}

		// When the interior hides, the clerk hides too only if it is more than 800 away in squared
		// distance (about 28.3 units) and HumanConveniRunaway is false. Showing the interior
		// always shows the clerk.
		if (Mesh_ConvenienceTennai_isActive != Visible_ConvenienceSyohinCollHit2)
		{
			Mesh_ConvenienceTennai.SetActive(Visible_ConvenienceSyohinCollHit2);
			Mesh_ConvenienceTennai_isActive=Visible_ConvenienceSyohinCollHit2;
			if (Visible_ConvenienceSyohinCollHit2 == false) 
			{
				if(GetDistancePlayer (Human_Conveni1.transform.position)>800f && !HumanConveniRunaway)
				{
					Human_Conveni1.SetActive (Visible_ConvenienceSyohinCollHit2); 
				}

			} else {
				Human_Conveni1.SetActive (Visible_ConvenienceSyohinCollHit2); 
			}

			ConvenienceOdenYuge.SetActive (Visible_ConvenienceSyohinCollHit2); 

		}

		if (Mesh_HomeAoiKagu_isActive != Visible_HomeAoiKagu)
		{
			Mesh_HomeAoiKagu.SetActive(Visible_HomeAoiKagu);
			Mesh_HomeAoiKagu_isActive = Visible_HomeAoiKagu;
		}
		// Each change of the Boku furniture also calls DeskObjManager.WarpDanbelBoku.
		if (Mesh_HomeBokuKagu_isActive != Visible_HomeBokuKagu)
		{
			Mesh_HomeBokuKagu.SetActive(Visible_HomeBokuKagu);
			Mesh_HomeBokuKagu_isActive = Visible_HomeBokuKagu;
			DeskObjManager.Instance.WarpDanbelBoku();
		}
		if (Mesh_HomeChildrenKagu_isActive != Visible_HomeChildrenKagu)
		{
			Mesh_HomeChildrenKagu.SetActive(Visible_HomeChildrenKagu);
			Mesh_HomeChildrenKagu_isActive = Visible_HomeChildrenKagu;
		}

		// The clerk is shown with the interior only while SusiyaManager reports the shop open. It
		// is hidden with the interior only when at least 800 away in squared distance. The
		// interior and Mesh_SusiSet always follow the flag.
		if (Mesh_SusiyaNaka_isActive != Visible_SusiyaNaka)
		{
			if((Mesh_SusiyaNaka_isActive || !Visible_SusiyaNaka || SusiyaManager.Instance.Open) )
			{
				if ((GetDistancePlayer (Human_Susiya1.transform.position)>=800f || Visible_SusiyaNaka)) 
				{
					Human_Susiya1.SetActive (Visible_SusiyaNaka); 
				}
			}

            Mesh_SusiyaNaka.SetActive(Visible_SusiyaNaka);
			Mesh_SusiyaNaka_isActive=Visible_SusiyaNaka;
			Mesh_SusiSet.SetActive (Visible_SusiyaNaka);

		}

		// The three attraction flags are copied from Visible_YuenchiAtt every frame, so writes to
		// them elsewhere last at most until the next Update.
		if (Visible_YuenchiAtt)
		{
			Visible_JetCoaster = true;
			Visible_FreeFallCage = true;
			Visible_CoffeeCupDodai = true;
		}else{
			Visible_JetCoaster = false;
			Visible_FreeFallCage = false;
			Visible_CoffeeCupDodai = false;
		}

		// Mesh_MachiSeaSideCenter is shown when its flag is false, so its cache holds the inverse.
		// On the frame the mesh is shown, the attraction flags are forced off before the syncs
		// below; on the next frame they are copied again.
		if (Mesh_MachiSeaSideCenter_isActive != !Visible_MachiSeaSideCenter) 
		{
			if (Mesh_MachiSeaSideCenter != null) 
			{
				Mesh_MachiSeaSideCenter.SetActive (!Visible_MachiSeaSideCenter); 
			}
			Mesh_MachiSeaSideCenter_isActive = !Visible_MachiSeaSideCenter;

			if (!Visible_MachiSeaSideCenter) 
			{
				Visible_JetCoaster = false;
				Visible_FreeFallCage = false;
				Visible_CoffeeCupDodai = false;
			}
		}

		// The coaster flag also drives every Human_YuenchiStaff object.
		if (Mesh_JetCoaster_isActive != Visible_JetCoaster)
		{
			Mesh_JetCoaster.SetActive(Visible_JetCoaster); 
			Mesh_JetCoaster_isActive=Visible_JetCoaster;
			for (int i = 0; i < Human_YuenchiStaff.GetLength(0); i++) 
			{
				Human_YuenchiStaff [i].SetActive (Visible_JetCoaster);
			}

		}
		if (Mesh_FreeFallCage_isActive != Visible_FreeFallCage)
		{
			Mesh_FreeFallNoriba.SetActive(Visible_FreeFallCage);
			Mesh_FreeFallCage.SetActive(Visible_FreeFallCage); 
			Mesh_FreeFallCage_isActive=Visible_FreeFallCage;
		}

		if (Mesh_CoffeeCupDodai_isActive != Visible_CoffeeCupDodai)
		{
			Mesh_CoffeeCupDodai.SetActive(Visible_CoffeeCupDodai); 
			Mesh_CoffeeCupDodai_isActive=Visible_CoffeeCupDodai;
		}

		// Stops at the first null, so any door stored after a gap is not animated.
		for (int i = 0; i < DoorAnimeObj.GetLength(0); i++)
		{
			if (DoorAnimeObj [i] == null) {
				break;
			}
            DoorAnimeObj [i].DoorAnime ();
		}

		// The panel is reactivated each frame while time remains and hidden on the frame the
		// countdown crosses 0.
		if (mesTime > 0f) 
		{
			if (m_Message.activeSelf == false) 
			{
				m_Message.SetActive (true);
			}
			mesTime -= Time.deltaTime;
			if (mesTime <= 0f) 
			{
                m_Message.SetActive (false);
			}
		}
		if (mesProcessTime > 0f) 
		{
			mesProcessTime -= Time.deltaTime;
			if (mesProcessTime <= 0f) 
			{
				CanvasInfoManager.Instance.MessageProcessingShow (false);
			}
		}

        // One popularity step per frame, skipped while paused.
        if (m_Character != null)
        {
            if (Time.timeScale != 0f)
            {
                PopCalc();
            }
        }
    }

    public void ResetAbilityIndicatorShare()
    {
        AbilityIndicatorShare.SetActive(false);
    }

    public void SetLightAngle(float x, float y)
    {
        m_light.transform.rotation = Quaternion.Euler(x, y, m_light.transform.eulerAngles.z);
    }

    /// <summary>
    /// Maps an exact area name to its static flag, and unknown names change nothing.
    /// BeachWaveUnvisible sets Flag_BeachFar rather than a Visible_ flag. Update applies the change
    /// on its next run.
    /// </summary>
    public void VisibleArea(string AreaName, int num, bool bl)
    {

        if (AreaName == "SusiyaNaka")
        {
            Visible_SusiyaNaka=bl;
        }

        if(AreaName=="YuenchiShowNaka")
        {
            Visible_YuenchiShowNaka=bl;
        }

		if(AreaName=="SchlTukueIsuSet3_2"){
			Visible_SchlTukueIsuSet3_2=bl;
		}
		if(AreaName=="SchlTukueIsuSet3_1"){
			Visible_SchlTukueIsuSet3_1=bl;
		}
		if(AreaName=="SchlTukueIsuSet2_2"){
			Visible_SchlTukueIsuSet2_2=bl;
		}
		if(AreaName=="SchlTukueIsuSet2_1"){
			Visible_SchlTukueIsuSet2_1=bl;
		}
		if(AreaName=="SchlTukueIsuSet1_2"){
			Visible_SchlTukueIsuSet1_2=bl;
		}
		if(AreaName=="SchlTukueIsuSet1_1"){
			Visible_SchlTukueIsuSet1_1=bl;
		}
		if(AreaName=="SchlTukueIsuSetLOD1"){
			Visible_SchlTukueIsuSetLOD1=bl;
		}


		if(AreaName=="YuenchiAtt"){
			Visible_YuenchiAtt=bl;
		}

		if(AreaName=="HomeAoiKagu"){
			Visible_HomeAoiKagu=bl;
		}
		if(AreaName=="HomeBokuKagu"){
			Visible_HomeBokuKagu=bl;
		}
		if(AreaName=="HomeChildrenKagu"){
			Visible_HomeChildrenKagu=bl;
		}

		if(AreaName=="YakuzaBiruKagu"){
			Visible_YakuzaBiruKagu=bl;
		}
        if (AreaName == "BeachWaveUnvisible")
        {
            Flag_BeachFar = bl;
        }

        if (AreaName == "SchlPoolCaustic")
        {
            Visible_SchlPoolCaustic = bl;
        }

	}

    /// <summary>
    /// True after 20:00 or before 04:00.
    /// </summary>
    public bool isMidnight()
    {
        return (GameTime > 72000f || GameTime < 14400f);
    }

    public void CarLightON()
    {
        CarManager.Instance.SpotLight.SetActive(true);
        CF2_CarLight.SetActive(true);
    }

    /// <summary>
    /// Turning off stops only the managers whose CheckDisable returns true. Turning on enables
    /// every non-null manager in both lists.
    /// </summary>
    public void HairPhysicsONOFF(bool b)
    {
        if (!b)
        {
            for (int i = 0; i < YureManagers.Count; i++)
            {
                if (YureManagers[i].CheckDisable() == true)
                {
                    YureManagers[i].StopYure();
                }
            }

            for (int i = 0; i < SpringManagers.Count; i++)
            {
                if (SpringManagers[i].CheckDisable() == true)
                {
                    SpringManagers[i].StopYure();
                }
            }
        }
        else
        {
            for (int i = 0; i < YureManagers.Count; i++)
            {
                if (YureManagers[i] == null)
                {
                    continue;
                }
                else
                {
                    YureManagers[i].enabled = true;
                }
            }
            for (int i = 0; i < SpringManagers.Count; i++)
            {
                if (SpringManagers[i] == null)
                {
                    continue;
                }
                else
                {
                    SpringManagers[i].enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Applies the swim layout only when Fire is showing or Dive is hidden, so a layout already set
    /// is not rebuilt.
    /// </summary>
    public void CF2_ChangeButtonVisible_Swim()
	{
        if (CF2_ButtonFire.gameObject.activeSelf == true || CF2_ButtonDive.gameObject.activeSelf == false)
        {
            CF2_ButtonFire.gameObject.SetActive(false);
            CF2_ButtonZoom.gameObject.SetActive(false);
            CF2_ButtonAction.gameObject.SetActive(true);
            CF2_ButtonCrouch.gameObject.SetActive(false);
            CF2_ButtonThrow.gameObject.SetActive(false);
            CF2_ButtonReload.gameObject.SetActive(false);

            CF2_ButtonJump.gameObject.SetActive(false);
            CF2_ButtonJetPack.gameObject.SetActive(false);
            CF2_ButtonDive.gameObject.SetActive(true);
            CF2_ButtonWeaponR.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies the dive layout when Fire or Dive is showing, and hides Dive as part of it.
    /// </summary>
    public void CF2_ChangeButtonVisible_Dive()
    {
        if (CF2_ButtonFire.gameObject.activeSelf == true || CF2_ButtonDive.gameObject.activeSelf == true)
        {
            CF2_ButtonFire.gameObject.SetActive(false);
            CF2_ButtonZoom.gameObject.SetActive(false);
            CF2_ButtonAction.gameObject.SetActive(true);
            CF2_ButtonCrouch.gameObject.SetActive(false);
            CF2_ButtonThrow.gameObject.SetActive(false);
            CF2_ButtonReload.gameObject.SetActive(false);

            CF2_ButtonJump.gameObject.SetActive(false);
            CF2_ButtonJetPack.gameObject.SetActive(false);
            CF2_ButtonDive.gameObject.SetActive(false);
            CF2_ButtonWeaponR.gameObject.SetActive(false);
        }
    }

    public void CF2_LookActive(bool bl)
    {
        if (CF2_LookJoyStickON)
        {
            CF2_LookJoyStick.gameObject.SetActive(bl);
            CF2_LookTrackpad.gameObject.SetActive(false);
        }
        else
        {
            CF2_LookJoyStick.gameObject.SetActive(false);
            CF2_LookTrackpad.gameObject.SetActive(bl);
        }
    }

    /// <summary>
    /// Joystick look uses axis scales 0.1 and 0.05, and the trackpad uses 0.14 and 0.1. Going
    /// through CameraSpeedSet also saves the values.
    /// </summary>
    public void CF2_LookJoySickONOFF(bool bl)
    {
        CF2_LookJoyStickON = bl;
        CF2_LookActive(true);
        if (bl)
        {
            CameraSpeedSet(0.1f, 0.05f);

        }
        else
        {
            CameraSpeedSet(0.14f, 0.1f);
        }
    }

    /// <summary>
    /// Writes the scale of the Mouse X and Mouse Y axes in the active ControlFreak2 rig, stores
    /// both in SaveGameManager and refreshes the settings text. Both axes must exist in the rig.
    /// </summary>
    public void CameraSpeedSet(float X, float Y)
    {
        ControlFreak2.InputRig rig = ControlFreak2.CF2Input.activeRig;
        ControlFreak2.InputRig.AxisConfig lkX = rig.GetAxisConfig("Mouse X");
        ControlFreak2.InputRig.AxisConfig lkY = rig.GetAxisConfig("Mouse Y");
        lkX.scale = X;
        lkY.scale = Y;
        SaveGameManager.Instance.CameraSpeedX = X;
        SaveGameManager.Instance.CameraSpeedY = Y;
        SystemSettingManager.Instance.SetCameraSpeedText(X, Y);
    }

	/// <summary>
	/// Full on-foot layout. It also restores the look control and the weapon canvas, and hides the
	/// wheel, pedals, car camera, siren, car light and water jet.
	/// </summary>
	public void CF2_ChangeButtonVisible_Adventure()
	{
		CF2_MoveJoyStick.gameObject.SetActive(true);
		CF2_LookActive (true);
		CF2_ButtonFire.gameObject.SetActive(true);
        CF2_ButtonZoom.gameObject.SetActive(true);
		CF2_ButtonJump.gameObject.SetActive(true);
        CF2_ButtonAction.gameObject.SetActive(true);
        CF2_ButtonThrow.gameObject.SetActive(false);
        CF2_ButtonReload.gameObject.SetActive(false);
        CF2_ButtonJetPack.gameObject.SetActive(true);
		CF2_ButtonDive.gameObject.SetActive(false);
        CF2_ButtonWeaponR.gameObject.SetActive(true);

        CF2_WheelControll.gameObject.SetActive(false);
        CF2_ButtonGasPedal.gameObject.SetActive(false);
        CF2_ButtonBrakePedal.gameObject.SetActive(false);
        CF2_CarCameraChange.gameObject.SetActive(false);
        TPCCanvas_RightHandWeapon.SetActive(true);

        CF2_ButtonSiren.gameObject.SetActive(false);
        CF2_CarLight.SetActive(false);
        CF2_WaterJet.SetActive(false);

    }

	/// <summary>
	/// Driving layout. The car light and water jet buttons are left as they are.
	/// </summary>
	public void CF2_ChangeButtonVisible_Car()
	{
		CF2_MoveJoyStick.gameObject.SetActive(false);
        CF2_LookActive(true);
        CF2_ButtonFire.gameObject.SetActive(false);
		CF2_ButtonZoom.gameObject.SetActive(false);
		CF2_ButtonJump.gameObject.SetActive(false);
		CF2_ButtonAction.gameObject.SetActive(true);
        CF2_ButtonCrouch.gameObject.SetActive(false);
        CF2_ButtonThrow.gameObject.SetActive(false);
        CF2_ButtonReload.gameObject.SetActive(false);
        CF2_ButtonJetPack.gameObject.SetActive(false);
        CF2_ButtonWeaponR.gameObject.SetActive(false);

        CF2_WheelControll.gameObject.SetActive(true);
        CF2_ButtonGasPedal.gameObject.SetActive(true);
        CF2_ButtonBrakePedal.gameObject.SetActive(true);
        CF2_CarCameraChange.gameObject.SetActive(true);
        TPCCanvas_RightHandWeapon.SetActive(false);
        CF2_ButtonSiren.gameObject.SetActive(true);
    }

    public void CF2_HideButtonOnDie()
    {
        CF2_MoveJoyStick.gameObject.SetActive(false);
        CF2_LookActive(false);
        CF2_ButtonFire.gameObject.SetActive(false);
        CF2_ButtonZoom.gameObject.SetActive(false);
        CF2_ButtonJump.gameObject.SetActive(false);
        CF2_ButtonAction.gameObject.SetActive(false);
        CF2_ButtonCrouch.gameObject.SetActive(false);
        CF2_ButtonThrow.gameObject.SetActive(false);
        CF2_ButtonReload.gameObject.SetActive(false);
        CF2_ButtonJetPack.gameObject.SetActive(false);
        CF2_ButtonWeaponR.gameObject.SetActive(false);
        TPCCanvas_RightHandWeapon.SetActive(false);
    }

    public void CF2_ChangeButtonVisible_Buy(bool bl)
	{
		CF2_ButtonBuy.gameObject.SetActive(bl);
	}

    public void CF2_ChangeButtonVisible_Camera(bool bl)
    {
        CF2_ButtonCamera.gameObject.SetActive(bl);
    }

    /// <summary>
    /// Showing the controls resumes any active dance music, and hiding them pauses it.
    /// </summary>
    public void ShowCF2Canvas(bool bl)
	{
        if (m_CanvasUserController.activeSelf != bl)
        {
            m_CanvasUserController.SetActive(bl);
        }
        if (bl)
        {
            ResumeDanceBGM();
        }
        else
        {
            PauseDanceBGM();
        }
    }

	/// <summary>
	/// Closes both settings canvases and resumes play: game drag threshold, controls, gameplay
	/// input, timeScale 1, button positions and banner hide. It then posts any message held back
	/// while the menu was open and shows the video-ad canvas if the current character is dead.
	/// </summary>
	public void SettingBack()
	{
		Instance.SetDragThreshold_Game ();
        ShowCF2Canvas(true);


        m_CanvasSystemSetting.SetActive (false);
        m_CanvasGameSetting.SetActive (false);
        if (CanvasSystemMassageManager.Instance != null) 
		{
			CanvasSystemMassageManager.Instance.gameObject.SetActive (false);
		}
		EventHandler.ExecuteEvent<bool>(m_Character, "OnAllowGameplayInput", true);
		Time.timeScale = 1f;
        CF2_SousaBugReset();
        if (AdmobManager.Instance != null)
        {
            AdmobManager.Instance.AdmobBannerHide();
        }
        if(isSetMessageAfter())
        {
            MessageAdd(messtrAfter);
            messtrAfter = string.Empty;
        }
        if (m_Character.GetComponent<Health>().CurrentHealth <= 0f)
        {
            ShowCanvasPlayVideoAd();
        }
    }

    void PauseDanceBGM()
	{
		if (DanceTrigger.Instance != null) {
			if (DanceTrigger.Instance.gameObject.activeSelf) {
				DanceTrigger.Instance.BGMPause();
			}
		}
	}
	void ResumeDanceBGM()
	{
		if (DanceTrigger.Instance != null) {
			if (DanceTrigger.Instance.gameObject.activeSelf) {
				DanceTrigger.Instance.BGMResume () ;
			}
		}
	}

    /// <summary>
    /// Puts these controls back at fixed anchored positions, each at z 25, whenever a settings
    /// screen closes or the controls are toggled.
    /// </summary>
    void CF2_SousaBugReset()
    {
        CF2_ButtonTrophy.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(169f, -49f, 25f);
        CF2_ButtonHelp.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(232.4f, -49f, 25f);
        CF2_ButtonRadar.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(105f, -49f, 25f);
        CF2_ButtonWeapon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-75.7998f, 69.8f, 25f);
        CF2_Setting.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(30f, -38.6f, 25f);

        CF2_ButtonAction.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-41.5f, 183.7f, 25f);
        CF2_ButtonTalk.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-39.59961f, 264.2f, 25f);
        CF2_ButtonBrakePedal.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-252.7998f, 68.7f, 25f);
        CF2_ButtonGasPedal.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-132.67f, 118.1f, 25f);
        CF2_ButtonZoom.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-302.4f, 42.1f, 25f);
        CF2_ButtonJump.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-171f, 50f, 25f);
        CF2_ButtonFire.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-142f, 152f, 25f);
    }

    public void HideGameSetting()
    {
        m_CanvasGameSetting.SetActive(false);
    }

	/// <summary>
	/// Pauses and disables input only when the controls were showing, so opening it over another
	/// paused screen leaves that screen's state alone.
	/// </summary>
	public void ShowGameSetting()
	{
		SetDragThreshold_ScrollView ();
        if (m_CanvasUserController.activeSelf) {
			Time.timeScale = 0f;
			EventHandler.ExecuteEvent<bool>(m_Character, "OnAllowGameplayInput", false);
            if (AdmobManager.Instance != null)
            {
                AdmobManager.Instance.AdmobBannerShow();
            }
        }
        ShowCF2Canvas(false);

        m_CanvasSystemSetting.SetActive (false);
        m_CanvasGameSetting.SetActive (true);

        CanvasGameSettingManager.Instance.UnlockRedraw();
        // MarkDown[i] corresponds to ChangeCharacter[i]. For a dead character the mark is shown
        // and its parent Button made non-interactive, and only marks that change are touched.
        // ChangeCharacter must be at least as long as MarkDown.
        for (int i = 0; i < CanvasGameSettingManager.Instance.MarkDown.GetLength(0); i++)
        {
            if (CanvasGameSettingManager.Instance.MarkDown[i] == null)
            {
                continue;
            }
            bool isDown = ChangeCharacter[i].GetComponent<Health>().CurrentHealth <= 0f;
            if (CanvasGameSettingManager.Instance.MarkDown[i].activeSelf != isDown)
            {
                CanvasGameSettingManager.Instance.MarkDown[i].SetActive(isDown);

                CanvasGameSettingManager.Instance.MarkDown[i].GetComponentInParent<Button>().interactable = !isDown;
            }
        }

        BattleCheckBGM();
    }

    /// <summary>
    /// Unlike ShowGameSetting, this leaves timeScale and the banner unchanged.
    /// </summary>
    public void ShowSystemSetting()
	{
		SetDragThreshold_ScrollView ();
        StudentManager.Instance.RefreshNumberOfStudents();
		ShowCF2Canvas(false);

		m_CanvasGameSetting.SetActive (false);
		m_CanvasSystemSetting.SetActive (true);

		EventHandler.ExecuteEvent<bool>(m_Character, "OnAllowGameplayInput", false);

		// Sliders are filled in hierarchy order, so the first three found must be BGM, SE and
		// voice volume, in that order.
		Slider[] slider;
		slider = m_CanvasSystemSetting.GetComponentsInChildren<Slider> ();
		slider [0].value = SingletonMonoBehaviour<SoundManager>.Instance.volume.bgm;
		slider [1].value = SingletonMonoBehaviour<SoundManager>.Instance.volume.se;
		slider [2].value = SingletonMonoBehaviour<SoundManager>.Instance.volume.voice;

		ButtonONOFF[] btn = m_CanvasSystemSetting.GetComponentsInChildren<ButtonONOFF> ();

		for (int i = 0; i < btn.GetLength (0); i++) 
		{
            Text tx = btn [i].GetComponent<Text> ();
            // The label is chosen by a word in the object name. IndexOf > 0 means the word must
            // not be at the very start of the name. The ON/OFF of an earlier opening is removed
            // before the current one is added.
            tx.text = tx.text.Replace("ON", "").Replace("OFF", "");
            // For example, a Text named ButtonBoy reading BoysOFF becomes BoysON while
            // CharacterBoys is active. A label must not contain ON or OFF anywhere else, because
            // Replace removes every occurrence.
            if (tx.name.IndexOf("Boy") > 0)
            {
				if (CharacterBoys.activeSelf) 
				{
					tx.text += "ON";
				}
				else 
				{
					tx.text += "OFF";
				} 
			}
            if (tx.name.IndexOf("Girl") > 0 )
            {
				if (CharacterGirls.activeSelf) 
				{
					tx.text += "ON";
				} 
				else 
				{
					tx.text += "OFF";
				}
			} 
			if (tx.name.IndexOf("Teacher") > 0)
            {
				if (CharacterTeachers.activeSelf) 
				{
					tx.text += "ON";
				}
				else 
				{
					tx.text += "OFF";
				}
			} 
			if (tx.name.IndexOf("Shop") > 0)
            {
				if (CharacterClerks.activeSelf) 
				{
					tx.text += "ON";
				} 
				else 
				{
					tx.text += "OFF";
				}
			}
			if (tx.name.IndexOf("Police") > 0)
            {
				if (CharacterPolices.activeSelf) 
				{
					tx.text += "ON";
				} 
				else 
				{
					tx.text += "OFF";
				}
			}
			if (tx.name.IndexOf("Car") >0)
            {
				if (CarObjs.activeSelf) 
				{
					tx.text += "ON";
				} 
				else 
				{
					tx.text += "OFF";
				}
			} 
			if (tx.name.IndexOf("Enemy") >0)
            {
				if (CharacterEnemy.activeSelf) 
				{
					tx.text += "ON";
				} 
				else 
				{
					tx.text += "OFF";
				}
			} 
		}
        SystemSettingManager.Instance.Redraw();
    }

    /// <summary>
    /// The canvas is deactivated and reactivated 0.01 s later by scaled time, so its OnEnable work
    /// runs again.
    /// </summary>
    public void ReShowSystemSetting()
    {
        m_CanvasSystemSetting.SetActive(false);
        Invoke("ReShowSystemSetting2", 0.01f);
    }
    public void ReShowSystemSetting2()
    {
        m_CanvasSystemSetting.SetActive(true);
    }

    public void ShowCanvasPlayVideoAd()
	{
        CanvasPlayVideoAd.Instance.gameObject.SetActive(true);

        Instance.SousaCanvasActive(false);
    }

    /// <summary>
    /// Guards that keep each lesson notice to one showing; ChangeSelectCharacter clears them.
    /// </summary>
    bool Notice_Jugyou_PC = false;
    bool Notice_Jugyou_Kokugo = false;
    bool Notice_Jugyou_Kateika_Ankou = false;
    bool Notice_Jugyou_Eigo = false;
    bool Notice_Jugyou_Taiiku_Marathon = false;
    bool Notice_Jugyou_Taiiku_Ballet = false;

    /// <summary>
    /// While true, hiding the store interior never hides the clerk.
    /// </summary>
    public bool HumanConveniRunaway;

    /// <summary>
    /// Ends any vehicle, segway, swim or dive ability and unparents the character before moving it.
    /// It then resets a changed light, stops sitting, leaves the behind camera, places character
    /// and camera, clears enemy hits, and switches off fog (unless midnight fog is on) and tunnel
    /// enemies. The Swim and Dive components must exist.
    /// </summary>
    public void Warp(Transform WarpPoint)
    {
        CF2_ChangeButtonVisible_Buy(false);

        if (m_Character.GetComponent<DriveEdyVehicle>() && m_Character.GetComponent<DriveEdyVehicle>().IsActive)
        {
            m_Character.GetComponent<DriveEdyVehicle>().StopAbility();
        }

        if (m_Character.GetComponent<SegwayRide>() && m_Character.GetComponent<SegwayRide>().IsActive)
        {
            m_Character.GetComponent<SegwayRide>().StopAbility();
        }

        if (m_Character.GetComponent<Swim>().IsActive)
        {
            m_Character.GetComponent<Swim>().StopAbility();
        }

        if (m_Character.GetComponent<Dive>().IsActive)
        {
            m_Character.GetComponent<Dive>().StopAbility();
        }

        m_Character.transform.SetParent(null);
        m_Character.GetComponent<Rigidbody>().isKinematic = false;

        if (LightChanged)
        {
            LightReset(1f);
        }

        if (isCharacterSitting)
        {
            m_CharacterController.TryStopAllAbilities(true);
        }

        if (m_CameraBehind.activeSelf)
        {
            CameraResetFromBehind();
        }

        m_CharacterController.SetPosition(WarpPoint.position);
        m_CharacterController.SetRotation(WarpPoint.rotation);

        m_Camera.transform.position = WarpPoint.position;
        m_CameraController.ImmediatePosition();

        if (m_Character.HasComponent<EnemyHitTrigger>())
        {
            m_Character.GetComponent<EnemyHitTrigger>().DeleteAll();
        }

        FogOFF();
        EnemysTunnelOFF();
    }

    /// <summary>
    /// Midnight fog is kept on; only other fog is cleared.
    /// </summary>
    public void FogOFF()
    {
        if (!isMidnightOn)
        {
            RenderSettings.fog = false;
        }
    }

    void EnemysTunnelOFF()
    {
        for (int i = 0; i < StudentManager.Instance.EnemysTunnel.GetLength(0); i++)
        {
            if (StudentManager.Instance.EnemysTunnel[i] != null && StudentManager.Instance.EnemysTunnel[i].activeSelf)
            {
                StudentManager.Instance.EnemysTunnel[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// CharaChange switches control; 0.1 s later CharaChangeInvoke calls it again with m_CharaNum,
    /// which is now ci, so the same character is bound a second time. timeScale is set to 1 first
    /// because Invoke delays run on scaled time. The Yakuza box is tested against Mx, My and Mz
    /// from the last Update.
    /// </summary>
    public void ChangeSelectCharacter(int ci)
    {
        CharaChange(ci);
        Time.timeScale = 1f;
        Invoke("CharaChangeInvoke", 0.1f);
        if (m_Character.GetComponent<Health>().CurrentHealth <= 0f)
        {
            CF2_HideButtonOnDie();
        }
        PopCalcBegin();
        BattleCntAdd(null, true);

        if (LightChanged)
        {
            if (Event_TeddyShowBegin.Instance.TeddyShowed)
            {
                Event_TeddyShowExitLightReset.Instance.LightReset();
            }
        }

        if (Mx > -44.012f && My > 4.23 && Mz > 163.549f && Mx < -4.75f && My < 13.55f && Mz < 176.5f)
        {
            YakuzaEventManager.Instance.WeaponYakuzaRespawn();
        }
        m_Character.GetComponent<SphereCollider>().enabled = true;
        m_Character.GetComponent<RagdollGenerater>().IsNAN_and_IsInfinityReset();

        FogOFF();
        EnemysTunnelOFF();

        Notice_Jugyou_PC = false;
        Notice_Jugyou_Kokugo = false;
        Notice_Jugyou_Kateika_Ankou = false;
        Notice_Jugyou_Eigo = false;
        Notice_Jugyou_Taiiku_Marathon = false;
        Notice_Jugyou_Taiiku_Ballet = false;
    }

    /// <summary>
    /// If the game settings menu is still open, time is left at 0.01 rather than 0, which keeps it
    /// almost paused.
    /// </summary>
    void CharaChangeInvoke()
    {
        CharaChange(m_CharaNum);
        if (m_CanvasGameSetting.activeSelf)
        {
            Time.timeScale = 0.01f;
        }
    }


	/// <summary>
	/// Works in two halves. First the outgoing m_Character becomes an AI character: player input
	/// and handlers off, tag Character 1, culling on. Then m_Character becomes ChangeCharacter[ci]
	/// and is made the player: AI and NavMesh off, tag Player, and camera, health monitor, status
	/// and input bound. The incoming character needs CharacterAI, Sit, NavMeshAgent,
	/// NavMeshAgentBridge, ControllerHandler, InventoryHandler and an IsRendered child, because
	/// these are used without checks.
	/// </summary>
	void CharaChange(int ci)
	{
        Animator anim;
        anim = m_Character.GetComponent<Animator>();

        // PlayerTriggerDummy keeps a player-tagged body at the old spot during the swap.
        // TriggerDummyMove and TriggerDummyDisable later move it to the new character and switch
        // it off.
        PlayerTriggerDummy.SetActive(true);
        PlayerTriggerDummy.transform.position = m_Character.transform.position;

        // Death state of the outgoing character; a dead one is not given AI or NavMesh.
        bool ded = m_Character.GetComponent<Health>().CurrentHealth <= 0f;
        if (m_Character.HasComponent<NavMeshAgentBridge>() && ded == false)
        {
            if (m_Character.HasComponent<NavMeshObstacle>())
            {
                m_Character.GetComponent<NavMeshObstacle>().enabled = false;
            }
            if (ChangeCharaAION)
            {
                m_Character.GetComponent<NavMeshAgentBridge>().enabled = true;
                m_Character.GetComponent<NavMeshAgent>().enabled = true;
            }
        }

        CharacterAI ai;
        ai = m_Character.GetComponent<CharacterAI>();
        if(ai!=null && ded == false)
        {
            if (ChangeCharaAION)
            {
                ai.enabled = true;
            }
            else
            {
                ai.StopMove(true);
                ai.ResetAI();
                ai.enabled = false;
            }
        }

        // Player input is cut on the outgoing character before its tag changes, and a ridden
        // object stops taking player input.
        if (m_Character.GetComponent<ControlFreak2Input>())
        {
            m_Character.GetComponent<ControlFreak2Input>().enabled = false;
        }
		EventHandler.ExecuteEvent<bool>(m_Character, "OnAllowGameplayInput", false);
        Ride ri;
        ri = m_Character.GetComponent<Ride>();
        if (ri != null && ri.IsActive)
        {
            ri.m_RideableObject.PlayerInput(false);
        }
        m_Character.GetComponent<ControllerHandler>().enabled = false;
        m_Character.GetComponent<InventoryHandler>().enabled = false;

        AIAgent AIAgen;
        AIAgen = m_Character.GetComponent<AIAgent>();
        if (AIAgen!=null)
        {
            AIAgen.enabled = true;
        }

        CharacterFootsteps cf;
        cf = m_Character.GetComponent<CharacterFootsteps>();
        if (cf != null)
        {
            cf.enabled = false;
        }

        // CullUpdateTransforms stops transform writes for the outgoing character while its
        // renderers are not visible.
        anim.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
        m_Character.tag = "Character 1";

        if (m_Character.GetComponent<CharacterStatus>().LookAt && m_Character.HasComponent<LookAtIK>())
        {
            m_Character.GetComponent<LookAtIK>().enabled = true;
            m_Character.GetComponent<LookAtIK>().solver.eyesWeight = 0.1f;
        }

        // An outgoing character seen from the behind camera, or sitting, keeps AI and NavMesh off.
        // In the behind-camera case CameraMode.JetCoaster is stored, so switching back to it
        // restores that view further down.
        if (m_CameraBehind.activeSelf || isCharacterSitting)
        {
            if (m_CameraBehind.activeSelf)
            {
                CameraResetFromBehind();
                m_Character.GetComponent<CharacterStatus>().m_CameraMode = CharacterStatus.CameraMode.JetCoaster;
            }
            m_Character.GetComponent<CharacterAI>().enabled = false;
            if (m_Character.HasComponent<NavMeshAgentBridge>())
            {
                m_Character.GetComponent<NavMeshAgentBridge>().enabled = false;
                m_Character.GetComponent<NavMeshAgent>().enabled = false;
            }
        }


        if (m_Character.HasComponent<DriveEdyVehicle>() && m_Character.GetComponent<DriveEdyVehicle>().IsActive)
        {
            m_Character.GetComponent<DriveEdyVehicle>().StopAbility();
        }

        m_Vehicle=null;
        // m_CharacterStatus still belongs to the outgoing character here, so a Child outgoing
        // character gets SetMuteki(true). The field is reassigned to the incoming character
        // further down.
        if (m_Character.name.IndexOf("Child") >=0)
        {
            m_CharacterStatus.SetMuteki (true);
        }
        m_Character.GetComponentInChildren<IsRendered>().StartBecame();

        m_CharaNum = ci;
        // From here on m_Character is the incoming character.
        m_Character=ChangeCharacter[ci];

        bool ded2 = m_Character.GetComponent<Health>().CurrentHealth <= 0f;
        CharacterAI ai2;
        ai2 = m_Character.GetComponent<CharacterAI>();
        if (ai2 != null)
        {
            ai2.NavMeshOFF();
            ai2.enabled = false;
        }

        if (!m_Character.activeSelf)
        {
            m_Character.SetActive (true);
        }

		anim=m_Character.GetComponent<Animator>();
		m_CharacterController=m_Character.GetComponent<RigidbodyCharacterController>();
		m_CharacterInventory=m_Character.GetComponent<Inventory>();
		m_CharacterAnimatorMonitor=m_Character.GetComponent<AnimatorMonitor>();

		m_CameraController.Character=m_Character;
        m_CameraController.Anchor=m_Character.transform;
        m_CameraController.DeathAnchor = anim.GetBoneTransform(HumanBodyBones.Head);
        m_CameraController.FadeTransform = anim.GetBoneTransform(HumanBodyBones.Chest);

        m_Character.tag = "Player";
		// Sitting state is read from the incoming character's Sit ability and copied to both
		// flags.
		isCharacterSitting = m_Character.GetComponent<Sit>().IsActive;
		isCharacterSat = isCharacterSitting;
		// If the character is inactive in the hierarchy, the nearest inactive ancestor among the
		// four above it is activated. Only that one is activated, so a second inactive ancestor
		// would keep the character inactive. A sitting character then restarts Sit.
		if (!m_Character.activeInHierarchy) 
		{
			if (!m_Character.transform.parent.gameObject.activeSelf) 
			{
				m_Character.transform.parent.gameObject.SetActive (true);
			} else if(!m_Character.transform.parent.parent.gameObject.activeSelf) {
				m_Character.transform.parent.parent.gameObject.SetActive (true);
			} else if(!m_Character.transform.parent.parent.parent.gameObject.activeSelf) {
				m_Character.transform.parent.parent.parent.gameObject.SetActive (true);
			} else if(!m_Character.transform.parent.parent.parent.parent.gameObject.activeSelf) {
				m_Character.transform.parent.parent.parent.parent.gameObject.SetActive (true);
			}
			if (isCharacterSitting) 
			{
				m_Character.GetComponent<Sit> ().StartAbility ();
			}
		}

        // ai2 is used here without a null check, so the incoming character must have CharacterAI.
        if(ai2.isDucking)
        {
            m_CharacterController.TryStopGenericAnime();
            ai2.isDucking = false;
        }

        // Turning enabled off and then on runs Scheduler's OnDisable and OnEnable, if it defines
        // them, in the same frame. FindObjectOfType must find a Scheduler.
        Scheduler sc;
        sc = GameObject.FindObjectOfType<Scheduler>();
        sc.enabled = false;
        sc.enabled = true;

        ai2.VisibleMesh(true);
        // Eye weight drops to 0 at once, and the LookAtIK component itself is disabled 0.1 s
        // later.
        if (m_Character.HasComponent<LookAtIK>())
        {
            m_Character.GetComponent<LookAtIK>().solver.eyesWeight = 0f;
            Invoke("LookAtIKOFFInvoke", 0.1f);
        }
        if (m_Character.GetComponent<CharacterFootsteps>() != null)
        {
            m_Character.GetComponent<CharacterFootsteps>().enabled = true;
        }
        m_CameraController.ImmediatePosition();
        m_CharacterStatus=m_Character.GetComponent<CharacterStatus>();
        m_Character.GetComponent<NavMeshAgent>().enabled = false;
        m_Character.GetComponent<NavMeshAgentBridge>().enabled = false;
        AIAgen = m_Character.GetComponent<AIAgent>();
        if (AIAgen != null)
        {
            AIAgen.enabled = false;
        }
        EventHandler.ExecuteEvent<bool>(m_Character, "OnAllowGameplayInput", true);
        if (ded2 == false)
        {
            if (m_Character.GetComponent<ControlFreak2Input>() != null)
            {
                m_Character.GetComponent<ControlFreak2Input>().enabled = true;
            }
            m_Character.GetComponent<ControllerHandler>().enabled = true;
        }
        // The camera learns whether the new character is dead, then drops any special state it
        // held.
        m_CameraController.m_CharacterHasDied = ded2;

        m_CameraController.Deactivate ();

		m_HealthMonitor.AttachCharacter(m_Character);

        CameraStateReset ();

		GetSkinnedMeshRenderer ();

		Invoke ("TriggerDummyMove", 0.5f);

        m_Fly = m_Character.GetComponent<Fly>();
        // The swim layout follows the new character's Swim ability. The adventure layout is
        // rebuilt only when leaving swim mode or when Fire is hidden.
        if (ded2 == false)
        {
            if (m_Character.GetComponent<Swim>().IsActive == true)
            {
                CF2_ChangeButtonVisible_Swim();
                SwimModeNow = true;
            }
            else
            {
                if (SwimModeNow == true || CF2_ButtonFire.activeSelf == false)
                {
                    CF2_ChangeButtonVisible_Adventure();
                    SwimModeNow = false;
                }
            }
        }

        // Restores the behind view for a character stored with JetCoaster mode when it was last
        // left.
        if (m_Character.GetComponent<CharacterStatus>().m_CameraMode == CharacterStatus.CameraMode.JetCoaster)
        {
            CameraChangeBehind();
        }
        // The blob shadow moves under the new root bone, at height Stature / 100 (Stature 160
        // gives 1.6), faces down through x 90 and gets scale 0.
        BlobShadow.transform.SetParent(GetRoot(m_Character));
        BlobShadow.transform.localPosition = new Vector3(0f, m_CharacterStatus.Stature/100f, 0f);
        BlobShadow.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        BlobShadow.transform.localScale = new Vector3(0f, 0f, 0f);
        // The Rigidbody is made non-kinematic only when the Animator is enabled.
        if (anim.enabled)
        {
            m_Character.GetComponent<Rigidbody>().isKinematic = false;
        }
        m_Character.GetComponent<ControllerHandler>().enabled = true;
        


        if (m_AbilityIndicatorTexts != null)
        {
            Text[] textes;
            textes = m_AbilityIndicatorTexts.GetComponentsInChildren<Text>();
            for (int i = 0; i < textes.GetLength(0); i++)
            {
                if (textes[i].gameObject.activeSelf)
                {
                    textes[i].gameObject.SetActive(false);
                }
            }
        }
        CF2_ChangeButtonVisible_Buy(false);
        ri = m_Character.GetComponent<Ride>();
        if (ri != null && ri.IsActive)
        {
            ri.m_RideableObject.PlayerInput(true);
        }
        m_Character.GetComponent<InventoryHandler>().enabled = true;

        // CharacterIK is enabled except on characters whose name contains nekoS.
        if (m_Character.name.IndexOf("nekoS") == -1)
        {
            m_Character.GetComponent<CharacterIK>().enabled = true;
        }
        if (m_Character.name.IndexOf("Child") >= 0)
        {
            m_CharacterStatus.SetMuteki (false);
        } 
        // Seat marks exist only for indices 0 and 1, and each shows when its index is the one
        // playing.
        CanvasMark_MySeat [0].SetActive (m_CharaNum == 0);
        CanvasMark_MySeat [1].SetActive (m_CharaNum == 1);

        m_Character.GetComponentInChildren<IsRendered>().StopBecame();
        // The Animator runs with AlwaysAnimate and AnimatePhysics, switches to Normal at 0.2 s and
        // back to AnimatePhysics at 0.5 s. Both Invokes read m_Character when they fire, so a
        // further switch in between applies them to the newer character.
        m_Character.GetComponent<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
        m_Character.GetComponent<Animator>().updateMode = AnimatorUpdateMode.AnimatePhysics;
        Invoke("AnimatorNormalInvoke", 0.2f);
        Invoke("AnimatorPhisicsInvoke", 0.5f);
    }

    void LookAtIKOFFInvoke()
    {
        if (m_Character.GetComponent<LookAtIK>() != null)
        {
            m_Character.GetComponent<LookAtIK>().enabled = false;
        }
    }

    void AnimatorNormalInvoke()
    {
        m_Character.GetComponent<Animator>().updateMode = AnimatorUpdateMode.Normal;
    }

    void AnimatorPhisicsInvoke()
    {
        m_Character.GetComponent<Animator>().updateMode = AnimatorUpdateMode.AnimatePhysics;
    }

    /// <summary>
    /// Characters with Age under 12 use the Default_Child camera state, and all others use Default.
    /// </summary>
    public void CameraStateReset()
    {

        if (m_CharacterStatus.Age < 12)
        {
            m_CameraController.ChangeState("Default_Child", true);
        }else{
            m_CameraController.ChangeState("Default", true);
        }
    }

    public void CameraChangeFreeFall()
    {
        m_CameraController.ChangeState("FreeFall", true);
    }

    public void TriggerDummyMove()
	{
		PlayerTriggerDummy.transform.position = m_Character.transform.position;
		Invoke ("TriggerDummyDisable", 0.5f);
	}

	public void TriggerDummyDisable()
	{
		PlayerTriggerDummy.SetActive (false);
	}

    /// <summary>
    /// Transform.Find without a slash searches only direct children. This returns the child named
    /// root, otherwise mixamorig:Hips, otherwise null.
    /// </summary>
    public Transform GetRoot(GameObject obj)
    {
        Transform mod;
        mod = obj.transform.Find("root");
        if (mod == null)
        {
            mod = obj.transform.Find("mixamorig:Hips");
        }
        return mod;

    }
    public bool isMixamoModel(GameObject obj)
    {
        return (obj.transform.Find("mixamorig:Hips") != null);
    }

    public bool isCatButler(GameObject obj)
    {
        return (obj.name.IndexOf("nekoS") >=0);
    }
    public bool isChild(GameObject obj)
    {
        return (obj.name.IndexOf("Child") >= 0);
    }

    /// <summary>
    /// Puts door in the first empty slot unless it is already listed before that slot. With all 20
    /// slots full the door is not added.
    /// </summary>
    public void DoorAnimeObjSet(DoorOpen door)//付け替えて扉動作スクリプトを登録
    {
        for (int i = 0; i < DoorAnimeObj.GetLength(0); i++)
        {
            if(DoorAnimeObj[i]!=null && DoorAnimeObj[i] == door)
            {
                break;
            }
            if (DoorAnimeObj[i] == null)
            {
                DoorAnimeObj[i] = door;
                return;
            }
        }
    }
    /// <summary>
    /// Clears the door's slot and moves each later entry down into the gap, keeping the array
    /// packed.
    /// </summary>
    public void DoorAnimeObjDestory(DoorOpen door)//扉消去
    {
        // WorkContinue marks the gap: after the door is cleared, each later entry drops into the
        // gap and leaves a new one behind. For example, removing B from [A, B, C, null] gives [A,
        // C, null, null]. A door that is not found leaves the array unchanged.
        int WorkContinue = -1;
        for (int i = 0; i < DoorAnimeObj.GetLength(0); i++)
        {
            if (WorkContinue < 0)
            {
                if (DoorAnimeObj[i] == door)
                {
                    DoorAnimeObj[i] = null;
                    WorkContinue = i;
                }
            }
            else
            {
                if (DoorAnimeObj[i] != null)
                {
                    DoorAnimeObj[WorkContinue] = DoorAnimeObj[i];
                    DoorAnimeObj[i] = null;
                    WorkContinue = i;
                }
            }
        }
    }

    /// <summary>
    /// Moves only the first non-null entry after the first gap into that gap, then stops, so it
    /// closes one gap per call: [A, null, B, C] becomes [A, B, null, C].
    /// </summary>
    void DoorAnimeObjNullCheck()//null要素削除処理
    {
        int WorkContinue = -1;
        for (int i = 0; i < DoorAnimeObj.GetLength(0); i++)
        {
            if (WorkContinue < 0)
            {
                if (DoorAnimeObj[i] == null)
                {
                    WorkContinue = i;
                }
            }
            else
            {
                if (DoorAnimeObj[i] != null)
                {
                    DoorAnimeObj[WorkContinue] = DoorAnimeObj[i];
                    DoorAnimeObj[i] = null;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Shows a speech bubble over the character. It returns without one when chara is null or mes
    /// is empty.
    /// </summary>
    public void ChatNewText(GameObject chara, string mes, float offsetY, float distance=4f, float ChatVisibleTime = 15f, Transform Ctrm = null)
    {
        // mes must not be null, since its Length is read.
        if(chara == null || mes.Length <= 0)
        {
            return;
        }

        int JPorEN = 0;//0=EN,1=JP
        if (Localize.Instance.CurrentLanguage == "Japanese")
        {
            JPorEN = 1;
        }

        CharacterStatus status;
        status = chara.GetComponent<CharacterStatus>();
        // A character with FukidashiON false gets no bubble.
        if (status.FukidashiON == false)
        {
            return;
        }

        int CharaID = status.ID;

        string CharaName;

        // Characters with ID -1 are named through Localize.FindName. Others use their own Name
        // when NameChange is set, and otherwise row ID - 1 of the TSV table in the language
        // column; ID 12 in Japanese reads tsvDatas[11][1].
        if (CharaID != -1)
        {
            if (status.NameChange == true)
            {
                CharaName = status.Name;
            }
            else
            {
                CharaName = TSVReader.tsvDatas [CharaID -1][JPorEN];
            }
        }else{
            CharaName = Localize.Instance.FindName(status.Name);
        }
        // Chooses a bubble. A slot already showing this name wins at once; otherwise the last slot
        // with empty name text is used, and failing that slot 0 is overwritten. Example: slots 2
        // and 5 empty and slot 7 showing the name gives 7; with no match it gives 5.
        int i = 0;
        ChatHP_UI ui;
        for (int j = 0; j < chatUI.GetLength(0); j++)
        {
            if (chatUI[j].GetComponent<ChatHP_UI>().NameText == null || chatUI[j].GetComponent<ChatHP_UI>().NameText.text.Length <= 0)
            {
                i = j;
            }
            else if (chatUI[j].GetComponent<ChatHP_UI>().NameText.text == CharaName)
            {
                i = j;
                break;
            }
        }

        ui = chatUI[i].GetComponent<ChatHP_UI>();
        ui.m_Character = chara;

        if (ui.NameText == null)
        {
            ui.NameText = chatUI[i].transform.Find("Name").gameObject.GetComponent<Text>();
        }
        ui.NameText.text = CharaName;
        ui.ChatText.text = mes;

        ui.ChatVisibleTime = ChatVisibleTime;

        RectTransform rt;
        rt = ui.GetComponent<RectTransform>();
        // Scale is reset to 1 before ShowUI places the bubble.
        rt.localScale = new Vector3 (1f, 1f, 1f);
        ui.ShowUI(true, offsetY, distance, Ctrm);
    }

    /// <summary>
    /// Pauses and hides the controls until Update sees ChoiceSentakusi at 0 or more. The optional
    /// arguments change SentakuManager only when given, so omitted ones keep their earlier values.
    /// </summary>
    public void ShowSentakusi(string title, string[] str, GameObject EventChara = null, GameObject EventObj = null, SentakuManager.Sentaku sentakutype=SentakuManager.Sentaku.None)
    {
        SetDragThreshold_ScrollView ();
        ChoiceSentakusi = -1;
        isWaitingSentaku = true;
		SousaCanvasActive (false);
		SentakuManager.Instance.enabled = true;
		m_CanvasCommand.GetComponent<SentakusiCommandManager>().SetText(title,str);
		m_CanvasCommand.SetActive(true);

        Time.timeScale = 0f;
        m_CanvasCommand.GetComponent<SentakusiCommandManager>().HideTitleCheck();
        if (EventChara != null) {
			SentakuManager.Instance.EventChara = EventChara;
		}
		if (EventObj != null) {
			SentakuManager.Instance.EventObj = EventObj;
		}
		if (sentakutype != SentakuManager.Sentaku.None) {
			SentakuManager.Instance.sentaku = sentakutype;
		}
    }

    public void HideSentakusi()
	{
			m_CanvasCommand.SetActive (false);
			isWaitingSentaku = false;
			Time.timeScale = 1f;
	}

	/// <summary>
	/// The caller has already set timeScale to 0; with no target this resumes at once. When
	/// ChatLongSetting.Chat returns true, the method returns with time still paused and the
	/// controls hidden.
	/// </summary>
	public void ShowTalk()
	{

		if (m_CharacterStatus.GiveChara == null) {
			Time.timeScale = 1f;
			return;
		}
		SetDragThreshold_ScrollView ();
        SousaCanvasActive(false);

		ChatLongSetting cls = m_CharacterStatus.GiveChara.GetComponent<ChatLongSetting> ();
		if (cls != null && cls.Chat ()) {
			return;
		}

        ChoiceSentakusi = -1;
        isWaitingSentaku = true;

        ChatEvent CE;
        CE = m_CharacterStatus.GiveChara.GetComponent<ChatEvent>();
        if(CE!=null && CE.TalkOther.Length > 0)
        {
            TalkManager.Instance.SetOther(Localize.Instance.FindKey(CE.TalkOther));
        }
        else
        {
            TalkManager.Instance.HideOther();
        }
        SentakuManager.Instance.enabled = false;

		m_CanvasTalk.SetActive (true);
        Time.timeScale = 0f;
	}

    public void HideTalk()
    {
        m_CanvasTalk.SetActive(false);
        SousaCanvasActive(true);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Disables the orbit camera and gives the main camera to CameraLookAtTargetFreeze with a fixed
    /// zoom offset of y 0.8, z -0.5 and speed 0.8.
    /// </summary>
    public void CameraChangeLookatTarget(Transform tfm, float speed = 0.8f, Vector3? zoomOffset = null)
    {
        if (zoomOffset == null) zoomOffset = new Vector3 (0f, 0f, 0f);
		Camera.main.GetComponent<CameraController>().enabled = false;
        CameraLookAtTargetFreeze LH;
        LH = Camera.main.GetComponent<CameraLookAtTargetFreeze>();
        LH.target = tfm;
        LH.Zoom_offset.y = 0.8f;
        LH.Zoom_offset.z = -0.5f;
        LH.speed = 0.8f;
        LH.enabled = true;
    }

	/// <summary>
	/// The behind camera is placed at a world offset of (0, 2, -3) from the character, aimed at the
	/// head, parented, and its roll cleared. Camera.main returns the enabled camera tagged
	/// MainCamera, so swapping the tags makes Camera.main callers use the behind camera.
	/// </summary>
	public void CameraChangeBehind(bool Zrotate = true)
	{
        m_CameraBehind.transform.rotation = m_Character.transform.rotation;
        m_CameraBehind.transform.position = m_Character.transform.position + new Vector3(0f, 2f, -3f);
        m_CameraBehind.transform.LookAt(m_Character.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head));
        m_CameraBehind.transform.SetParent(m_Character.transform);

        m_Camera.GetComponent<CameraController>().enabled = false;
		m_Camera.enabled = false;
		m_CameraBehind.tag = "MainCamera";
		m_Camera.tag="SubCamera";
        m_CameraBehind.transform.localRotation=Quaternion.Euler(m_CameraBehind.transform.localEulerAngles.x, m_CameraBehind.transform.localEulerAngles.y, 0f);

		m_CameraBehind.SetActive(true);

        m_CameraBehind.GetComponent<CameraRotate>().Zrotate = Zrotate;
	}

	/// <summary>
	/// Reverses CameraChangeBehind and stores CameraMode.Main on the current character.
	/// </summary>
	public void CameraResetFromBehind()
	{
		m_CameraBehind.SetActive(false);
        m_CameraBehind.transform.SetParent(null);
        m_Camera.GetComponent<CameraController>().enabled = true;
		m_Camera.enabled = true;
		m_CameraBehind.tag = "SubCamera";
		m_Camera.tag="MainCamera";
        m_Character.GetComponent<CharacterStatus>().m_CameraMode = CharacterStatus.CameraMode.Main;
	}

	/// <summary>
	/// Showing the controls sets timeScale back to 1; hiding them leaves timeScale to the caller.
	/// </summary>
	public void SousaCanvasActive(bool bl)
	{
		if (bl) {
			Instance.SetDragThreshold_Game ();
		}
		ShowCF2Canvas(bl);
		EventHandler.ExecuteEvent<bool>(m_Character, "OnAllowGameplayInput", bl);
        CF2_SousaBugReset();
        if (bl == true)
        {
            Time.timeScale = 1f;
        }

	}

	public void CameraReset()
	{
		Camera.main.GetComponent<CameraController>().enabled = true;
		Camera.main.GetComponent<LookatTarget>().SetTarget(null);
		Camera.main.GetComponent<CameraLookAtTargetFreeze>().enabled = false;
	}

    public void CameraOFF()
    {
        Camera.main.GetComponent<CameraController>().enabled = false;
        Camera.main.GetComponent<LookatTarget>().enabled = false;
        Camera.main.GetComponent<ProtectCameraFromWallClip>().enabled = false;
        Camera.main.GetComponent<CameraLookAtTargetFreeze>().enabled=false;
    }

	/// <summary>
	/// The old array's entries are cleared, then the field is replaced by the renderers of the
	/// current character, which contain no nulls.
	/// </summary>
	public void GetSkinnedMeshRenderer()
	{
        for(int i=0;i< m_SkinnedMeshRenderers.GetLength(0); i++)
        {
            m_SkinnedMeshRenderers[i] = null;
        }
        m_SkinnedMeshRenderers = m_Character.GetComponentsInChildren<SkinnedMeshRenderer>();
	}

	/// <summary>
	/// updateWhenOffscreen true makes each skinned mesh update its bounds every frame, even off
	/// screen.
	/// </summary>
	public void SkinnedMeshRendererVisible(bool visible)
	{
        for(int i=0;i < m_SkinnedMeshRenderers.GetLength(0);i++)
        {
            if (m_SkinnedMeshRenderers[i] == null)
            {
                break;
            }
            m_SkinnedMeshRenderers[i].updateWhenOffscreen = visible;
        }
		

	}

	public void CharacterUnVisible(GameObject gobj)
	{
		gobj.SetActive (false);
	}

    /// <summary>
    /// Only records the target and speed; Update does the fading. A new call replaces a fade in
    /// progress, and RoomLight calls this every frame inside a room with the same target.
    /// </summary>
    public void LightUpDown(Color cl, float Speed)
    {
        LightChange = true;
        LightChangeColor = cl;
        LightChangeSpeed = Speed;
    }

    /// <summary>
    /// Fades back to the color for the current time and clears LightChanged.
    /// </summary>
    public void LightReset(float Speed)
    {
        LightChange = true;
        LightChangeColor = GetLightTimeColor();
        LightChangeSpeed = Speed;
        LightChanged = false;
    }

    /// <summary>
    /// Follows the same ladder as Update's phases; for example, GameTime 60000 (16:40) returns
    /// ColorLight1630. Before 04:00 it returns ColorLight0700.
    /// </summary>
    public Color GetLightTimeColor()
    {
        if (GameTime > 68400f)
        {
            return ColorLight1900;
        }
        else if (GameTime > 64800f)
        {
            return ColorLight1800;
        }
        else if (GameTime > 61200f)
        {
            return ColorLight1700;
        }
        else if (GameTime > 59400f)
        {
            return ColorLight1630;
        }
        else if (GameTime > 57600f)
        {
            return ColorLight1600;
        }
        else if (GameTime > 25200f)
        {
            return ColorLight0700;
        }
        else if (GameTime > 21600f)
        {
            return ColorLight1630;
        }
        else if (GameTime > 19800f)
        {
            return ColorLight1700;
        }
        else if (GameTime > 18000f)
        {
            return ColorLight1800;
        }
        else if (GameTime > 14400f)
        {
            return ColorLight1900;
        }
        else
        {
            return ColorLight0700;
        }
    }

    public void SkyboxUpDown(Color cl, float Speed=0.5f)
    {
        SkyBoxChange = true;
        SkyBoxChangeColor = cl;
        SkyBoxChangeSpeed = Speed;
    }

    /// <summary>
    /// The same ladder as GetLightTimeColor, returning the skybox colors instead.
    /// </summary>
    public Color GetSkyboxTimeColor()
    {
        if (GameTime > 68400f)
        {
            return SkyboxColor1900;
        }
        else if (GameTime > 64800f)
        {
            return SkyboxColor1800;
        }
        else if (GameTime > 61200f)
        {
            return SkyboxColor1700;
        }
        else if (GameTime > 59400f)
        {
            return SkyboxColor1630;
        }
        else if (GameTime > 57600f)
        {
            return SkyboxColor1600;
        }
        else if (GameTime > 25200f)
        {
            return SkyboxColor0700;
        }
        else if (GameTime > 21600f)
        {
            return SkyboxColor1630;
        }
        else if (GameTime > 19800f)
        {
            return SkyboxColor1700;
        }
        else if (GameTime > 18000f)
        {
            return SkyboxColor1800;
        }
        else if (GameTime > 14400f)
        {
            return SkyboxColor1900;
        }
        else
        {
            return SkyboxColor0700;
        }
    }


    /// <summary>
    /// Needs a UniFPSCounter on this object and CanvasInfoManager's FPS object.
    /// </summary>
    public void FPS_Visible(bool bl)
    {
        GetComponent<UniFPSCounter>().enabled = bl;
        CanvasInfoManager.Instance.FPS.SetActive(bl);
    }

    public void BattleCheckBGM()
    {
        BattleCntAdd(null, true);
    }

    /// <summary>
    /// Keeps BattleObj[m_CharaNum] and BattleCnt in step and switches the BGM. A null obj prunes
    /// the list; a Player-tagged obj is ignored; any other obj is added, or with add false removed.
    /// Example: BattleCntAdd(E) on [A] gives a count of 2, turns BattleMode on and starts Battle1
    /// unless a DanceTrigger is active. At a count of 0 the main track returns.
    /// </summary>
    public void BattleCntAdd(GameObject obj, bool add = true)
    {
        bool hantei = true;//listにまだチャラ登録していないか
        bool iskeishin = false;//UI更新を強制するか
        // Prune mode removes entries that are null, dead, have an AI that is not attacking, or
        // have fallen below y -200. The UI text is always refreshed.
        if (obj == null)
        {
            add = false;
            iskeishin = true;
            for(int i = 0;i<BattleObj[m_CharaNum].List.Count; i++)
            {
                if (BattleObj[m_CharaNum].List[i] == null || BattleObj[m_CharaNum].List[i].GetComponent<Health>().CurrentHealth <= 0f ||
                    (BattleObj[m_CharaNum].List[i].GetComponent<CharacterAI>()!=null && BattleObj[m_CharaNum].List [i].GetComponent<CharacterAI> ().isAttacker () == false)||
                    BattleObj[m_CharaNum].List [i].transform.position.y < -200f)
                {
                    BattleObj[m_CharaNum].List.RemoveAt(i);
                    i--;
                }
            }
        }
        else if(obj.CompareTag("Player"))
        {
            return;
        }
        else
        {
            // When obj is found: with add false it is removed, and with add true nothing changes.
            // With add false, dead or null entries passed before the match are also removed.
            for (int i = 0; i < BattleObj[m_CharaNum].List.Count; i++)
            {
                if (BattleObj[m_CharaNum].List[i].GetInstanceID() == obj.GetInstanceID())//listに存在するなら存在フラグを追加
                {
                    if(add == false)
                    {
                        BattleObj[m_CharaNum].List.RemoveAt(i);
                        BattleCnt[m_CharaNum]--;
                        iskeishin = true;
                    }
                    hantei = false;
                    break;
                }
                else if (add==false && (BattleObj[m_CharaNum].List[i]==null || BattleObj[m_CharaNum].List[i].GetComponent<Health>().CurrentHealth <= 0f))
                {
                    BattleObj[m_CharaNum].List.RemoveAt(i);
                    BattleCnt[m_CharaNum]--;
                    iskeishin = true;
                    i--;
                }
            }
        }
        // BattleCnt ends equal to the list size, whatever was decremented above.
        BattleCnt[m_CharaNum] = BattleObj[m_CharaNum].List.Count;

        if (add && hantei)
        {
            BattleObj[m_CharaNum].List.Add(obj);
            if (BattleCnt[m_CharaNum] < 0)
            {
                BattleCnt[m_CharaNum] = 0;
            }
            BattleCnt[m_CharaNum] = BattleObj[m_CharaNum].List.Count;
            iskeishin = true;
        }
        if (iskeishin)
        {
            CanvasInfoManager.Instance.Text_Enemy.text = BattleCnt[m_CharaNum]+string.Empty;
        }

        // Battle1 starts only on the change into battle, and not while a dance is active.
        if (BattleMode == false && BattleCnt[m_CharaNum] > 0)
        {
            BattleMode = true;
            if (DanceTrigger.Instance == null || DanceTrigger.Instance.gameObject.activeSelf == false)
            {
                Play_BGM_Battle1();
            }
        }
        if (BattleCnt[m_CharaNum]<= 0)
        {
            if (DanceTrigger.Instance == null || DanceTrigger.Instance.gameObject.activeSelf == false)
            {
                Play_BGM_Main();
            }
            BattleMode = false;
        }
    }

    public void CharaOff_MobAll()
    {
        Chara_MobAll.SetActive(false);
    }

	public void CharaOff_OtherMain()
	{
		ChangeCharacter [0].SetActive (false);
	}

    public void CharaOff_Boys(bool bl)
    {
        CharacterBoys.SetActive(bl);
    }

    public void CharaOff_Girls(bool bl)
    {
        CharacterGirls.SetActive(bl);
    }

    public void CharaOff_Clerks(bool bl)
    {
        CharacterClerks.SetActive(bl);
    }

    public void CharaOff_Police(bool bl)
    {
        CharacterPolices.SetActive(bl);
    }

    public void CharaOff_Teachers(bool bl)
    {
        CharacterTeachers.SetActive(bl);
    }

    public void CharaOff_Enemy(bool bl)
    {
        CharacterEnemy.SetActive(bl);
    }

    /// <summary>
    /// Driving stops only when the current vehicle's name contains Patrol; then all cars are
    /// toggled.
    /// </summary>
    public void CarOff(bool bl)
    {
        DriveEdyVehicle dev = m_Character.GetComponent<DriveEdyVehicle>();
        if (dev != null && dev.IsActive)
        {
            if(dev.m_VehicleController.name.IndexOf("Patrol")>=0)
            {
                dev.StopAbility();
            }
        }
        if (CarObjs != null)
        {
            CarObjs.SetActive(bl);
        }
    }

    /// <summary>
    /// Shows the processing indicator for 3 s and flags all 150 AI slots.
    /// </summary>
    public void AItime_UpdateFlagON()
    {
        CanvasInfoManager.Instance.MessageProcessingShow(true);
        mesProcessTime = 3f;
        for (int i = 0; i < AItimeUpdate.GetLength(0); i++)
        {
            AItimeUpdate[i] = true;
        }
    }

    public void CarRepair()
    {
        CarManager.Instance.ResetMyCars();
    }

    /// <summary>
    /// Also sets DriveModeNow, which gates the speed readout in Update.
    /// </summary>
    public void ShowCarSpeed(bool bl)
    {
        m_CanvasCarSpeed.SetActive(bl);
        m_CanvasCarSpeedText.text = "0";
        DriveModeNow = bl;
    }

    void OnLowMemory()
    {
        isLowMemory = true;
    }

    public void CaptionChange(string str)
    {
        capstr = str;
    }

    /// <summary>
    /// Does nothing when the EventNotice setting is off. Otherwise the notice is queued. It shows
    /// at once only when no notice is on screen and time runs at full speed; otherwise it waits for
    /// HideEventNoticeInvoke or a later call.
    /// </summary>
    public void ShowEventNotice(string str)
    {
        if(!SaveGameManager.Instance.EventNotice)
        {
            return;
        }
        EventNoticeTxt.Add(str);
        if(m_CanvasEventNotice.activeSelf)
        { 
            return;
        }

        if(Time.timeScale>=1f)
        {
            ShowEventNoticeInvoke();
        }
    }

    /// <summary>
    /// Shows the oldest notice for 2 + length / 5 seconds with integer division, so a 23-character
    /// notice stays 2 + 4 = 6 s.
    /// </summary>
    void ShowEventNoticeInvoke()
    {
        if(EventNoticeTxt.Count==0)
        {
            return;
        }
        m_EventNoticeText.text = EventNoticeTxt[0];
        EventNoticeTxt.RemoveAt(0);

        m_CanvasEventNotice.SetActive(true);
        Invoke("HideEventNoticeInvoke", 2 + (m_EventNoticeText.text.Length / 5));
    }

    /// <summary>
    /// Shows the next queued notice before hiding, so a queue plays back to back.
    /// </summary>
    public void HideEventNoticeInvoke()
    {
        if (EventNoticeTxt.Count > 0)
        {
            ShowEventNoticeInvoke();
            return;
        }
        if (Instance != null && m_CanvasEventNotice != null)
        {
            m_CanvasEventNotice.SetActive(false);
        }
    }
    
    /// <summary>
    /// メッセージ追加
    /// </summary>
    /// <param name="str"></param>
    public void MessageAdd(string str)
    {
        // While a settings canvas is open the line is held in messtrAfter instead, replacing any
        // line already held.
        if (m_CanvasGameSetting.activeSelf || m_CanvasSystemSetting.activeSelf)
        {
            MessageAddAfterSet(str);
            return;
        }
        // Keeps the newest four lines; adding a fifth drops the oldest.
        messtr.Add (str);
		if (messtr.Count > 4) 
		{
			for(int i=messtr.Count-4, j = 0; j < i; j++)
			{
				messtr.RemoveAt (0);
			}
		}

        m_MessageText.text = "";
        for (int i = 0; i < messtr.Count; i++)
        {
            m_MessageText.text += messtr[i] + "\n";
        }

		// Adds 3 s only while under 10. Three quick messages give 3, 6 and 9, a fourth gives 12,
		// and a fifth adds nothing.
		if (mesTime < 10f) 
		{
			mesTime += 3f;
		}
	}
	/// <summary>
	/// Adds mtime only while the time left is below now. (5, 2) with 3 s left gives 5 s; with 6 s
	/// left it does nothing.
	/// </summary>
	public void MessageTimePlus(float now, float mtime)
	{
		if (mesTime < now) 
		{
			mesTime += mtime;
		}

	}

	public void MessageProcessTimePlus()
	{
		mesProcessTime = 3f;
	}

    public void MessageTimePlus(float mtime)
    {
        mesTime += mtime;
    }

    void MessageAddAfterSet(string str)
    {
        messtrAfter = str;
    }

    bool isSetMessageAfter()
    {
        return (messtrAfter.Length > 0);
    }

    public void MoneyAddPay(int amount, bool se)
    {
        MoneyAddPay(amount, se, null);
    }

    /// <summary>
    /// Caps Money at 999,999,999: 999,999,950 plus 100 gives 999,999,999. Negative amounts are
    /// applied with no lower limit. Zeroing FrameCnt refreshes the HUD money on the next frame. A
    /// message appears only when chara is given and its name matches the current character, so the
    /// two-argument form plays the sound with no message.
    /// </summary>
    public void MoneyAddPay(int amount, bool se, GameObject chara)
	{
		FrameCnt = 0;
        int MAXMONEY = 999999999;

        if (chara == null)
        {
            if (m_CharacterStatus.Money + amount > MAXMONEY)
            {
                m_CharacterStatus.Money = MAXMONEY;
            }
            else
            {
                m_CharacterStatus.Money += amount;
            }
        }
        else
        {
            if (chara.GetComponent<CharacterStatus>().Money + amount > MAXMONEY)
            {
                chara.GetComponent<CharacterStatus>().Money = MAXMONEY;
            }
            else
            {
                chara.GetComponent<CharacterStatus>().Money += amount;
            }
        }

        if (se)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySe("rejiopnm");
            if (chara != null && chara.name == m_Character.name)
            {
                if(amount>0)
                {
                    Instance.MessageAdd(Localize.Instance.FindKey("Got Yen1") + amount + Localize.Instance.FindKey("Got Yen2"));
                }
                else
                {
                    Instance.MessageAdd(" - ￥" + (-amount));
                }
            }
        }

    }

    void StartScreenShot()
    {
        SocialConnector.ScreenShotShare.Instance.StartScreenShot();
    }

    /// <summary>
    /// Does nothing while time runs slower than normal. Each job has its own FrameCnt value; frame
    /// 8 runs both the Sentai check and the weekly reset.
    /// </summary>
    private void EventShowCheck()
    {
		if (Time.timeScale < 1f) 
		{
			return;
		}
        if (FrameCnt == 2)
        {
            // The swan rectangle also requires a height above 7.5.
            if(Instance.Mx>-263f && Instance.My>7.5f && Instance.Mz>-193f && Instance.Mx<-110f && Instance.Mz < -20.4f)
            {
                SwanManager.Instance.SwanShow();
            }
            else
            {
                SwanManager.Instance.SwanHide();
            }
        }

        if (FrameCnt == 3)
        {
            RidingClubManager.Instance.CharacterBeginCheck();
        }
        if (FrameCnt == 4)
        {
            GaAI_GotoPoints.Instance.CharacterBeginCheck();
        }
        if (FrameCnt == 5)
        {
            HoneoManager.Instance.CharacterBeginCheck();
        }
        if (FrameCnt == 6)
        {
            UFOManager.Instance.CharacterBeginCheck();
        }

        // Open hours run from 3600 × 9 = 32400 (09:00) to 3600 × 21 = 75600 (21:00). Closing waits
        // while the interior is visible.
        if (FrameCnt == 7)
        {
            if (!SusiyaManager.Instance.Open)
            {
                if (GameTime>= 3600*9&& GameTime <3600*21)
                {
                    SusiyaManager.Instance.OpenShop();
                }
            }
            else
            {
                if((GameTime < 3600 * 9 || GameTime >= 3600 * 21) && !Visible_SusiyaNaka)
                {
                    SusiyaManager.Instance.CloseShop();
                }
            }
        }

        if (FrameCnt == 8)
        {
            SentaiManager.Instance.CharacterBeginCheck();
        }

        if (FrameCnt == 9)
        {
            ChapelEventManager.Instance.CharacterBeginCheck();
        }

        if (FrameCnt == 10)
        {
            BeachBBQManager.Instance.CharacterBeginCheck();
        }

        if (FrameCnt == 12)
        {
            SuiroGaikotuManager.Instance.CharacterBeginCheck();
        }

        // Weekly reset: police limit, Yakuza event, kill count, every character's tiredness and
        // SaisenNG.
        if (FrameCnt == 8 && week != weekb)
        {
            weekb = week;
            PoliceManager.Instance.ResetPoliceMaxCnt();
            YakuzaEventManager.Instance.Reset();
            YakuzaEventManager.Instance.DestroyMob();
            SaveGameManager.Instance.KillCnt = 0;
            CanvasInfoManager.Instance.Text_Dead.text = string.Empty + SaveGameManager.Instance.KillCnt;
            for (int i = 0; i < ChangeCharacter.GetLength(0); i++)
            {
                if (ChangeCharacter[i] == null)
                {
                    continue;
                }
                GenericAction GA;
                GA = ChangeCharacter[i].GetComponent<GenericAction>();
                if (GA != null)
                {
                    GA.ResetTired();
                }
            }
            SaisenNG = false;
        }

        // Each window lasts 30 game seconds (2 real seconds at 15x, about 60 frames at 30 fps),
        // long enough for FrameCnt 11 to come round once or twice. The last window lasts 600
        // seconds. Only indices 0 and 1 get notices, and a lesson whose trophy is already cleared
        // is skipped.
        if (FrameCnt == 11)
        {
            if (GameTime >= 31200f && GameTime < 31230f)
            {
                if (m_CharaNum == 0 && Notice_Jugyou_Kateika_Ankou == false && !TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Kateika_Ankou))
                {
					Notice_Jugyou_Kateika_Ankou = true;
					Instance.ShowEventNotice (Localize.Instance.FindEvent ("家庭科の授業") + "\n8:40-9:30");
				}

				if (m_CharaNum == 1 && Notice_Jugyou_Kokugo == false && !TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Kokugo)) 
				{
					Notice_Jugyou_Kokugo = true;
					Instance.ShowEventNotice (Localize.Instance.FindEvent ("国語の授業") + "\n8:40-9:30");
				}
            }
            if (GameTime >= 34800f && GameTime < 34830f)
            {
                if (m_CharaNum == 0 && Notice_Jugyou_PC == false && !TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_PC))
                {
					Notice_Jugyou_PC = true;
					Instance.ShowEventNotice (Localize.Instance.FindEvent ("ＰＣの授業") + "\n9:40-10:30");
				}
				if (m_CharaNum == 1 && Notice_Jugyou_Eigo == false && !TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Eigo)) 
				{
					Notice_Jugyou_Eigo = true;
					Instance.ShowEventNotice (Localize.Instance.FindEvent ("英語の授業") + "\n9:40-10:30");
				}
            }
            if (GameTime >= 38400f && GameTime < 38430f)
            {
                if (m_CharaNum == 0 && Notice_Jugyou_Kokugo == false && !TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Kokugo))
                {
					Notice_Jugyou_Kokugo = true;
					Instance.ShowEventNotice (Localize.Instance.FindEvent ("国語の授業") + "\n10:40-11:30");
				}
				if (m_CharaNum == 1 && Notice_Jugyou_Taiiku_Marathon == false && !TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Marathon)) 
				{
					Notice_Jugyou_Taiiku_Marathon = true;
					Instance.ShowEventNotice (Localize.Instance.FindEvent ("マラソンの授業") + "\n10:40-11:30");
				}
            }
            if (GameTime >= 42000f && GameTime < 42030f)
            {
                if (m_CharaNum == 0 && Notice_Jugyou_Eigo == false && !TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Eigo))
                {
					Notice_Jugyou_Eigo = true;
					Instance.ShowEventNotice (Localize.Instance.FindEvent ("英語の授業") + "\n11:40-12:30");
				}
				if (m_CharaNum == 1 && Notice_Jugyou_Taiiku_Ballet == false && !TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Ballet)) 
				{
					Notice_Jugyou_Taiiku_Ballet = true;
					Instance.ShowEventNotice (Localize.Instance.FindEvent ("バレエの授業") + "\n11:40-12:30");
				}
            }
            if (GameTime >= 47400f && GameTime < 47430f)
            {
                if (m_CharaNum == 0 && Notice_Jugyou_Taiiku_Marathon == false && !TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Marathon))
                {
					Notice_Jugyou_Taiiku_Marathon = true;
					Instance.ShowEventNotice (Localize.Instance.FindEvent ("マラソンの授業") + "\n13:10-14:00");
				}
				if (m_CharaNum == 1 && Notice_Jugyou_Kateika_Ankou == false && !TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Kateika_Ankou))
				{
					Notice_Jugyou_Kateika_Ankou = true;
					Instance.ShowEventNotice (Localize.Instance.FindEvent ("家庭科の授業") + "\n13:10-14:00");
				}
            }
            if (GameTime >= 51000f && GameTime < 51600f)
            {
                if (m_CharaNum == 0 && Notice_Jugyou_Taiiku_Ballet == false && !TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Ballet))
                {
					Notice_Jugyou_Taiiku_Ballet = true;
					Instance.ShowEventNotice (Localize.Instance.FindEvent ("バレエの授業") + "\n14:10-15:00");
				}
				if (m_CharaNum == 1 && Notice_Jugyou_PC == false && !TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_PC))
				{
					Notice_Jugyou_PC = true;
					Instance.ShowEventNotice (Localize.Instance.FindEvent ("ＰＣの授業") + "\n14:10-15:00");
				}
            }

        }
    }

    public void ResetAll()
    {
        PoliceManager.Instance.ClearPolice();
    }

    /// <summary>
    /// Inside any of six indoor boxes (the third is two joined boxes, the same as InSusiya) the
    /// light is held at the daytime color with a fast fade. Leaving every box resets it to the time
    /// color once.
    /// </summary>
    void RoomLight()
    {
        if (Mx >= -44.13f && My >= -1f && Mz >= 163.86f && Mx <= -5.3f && My <= 13.58f && Mz <= 176.22)
        {
            LightRoomON = true;
            LightUpDown(ColorLight0700, 1f);
        }
        else if (Mx >= -19.91f && My >= -1f && Mz >= -30.908f && Mx <= -12.4f && My <= 3.23f && Mz <= -15.42)
        {
            LightRoomON = true;
            LightUpDown(ColorLight0700, 1f);
        }
        else if (Mx >= 93.57f && My >= 0f && Mz >= -30.54 && Mx <= 104.27f && My <= 3.35f && Mz <= -21.15 ||
                 Mx >= 104.125 && My >= 0f && Mz >= -27.175 && Mx <= 107.19f && My <= 3.35f && Mz <= -21.295)
        {
            LightRoomON = true;
            LightUpDown(ColorLight0700, 1f);
        }
        else if (Mx >= 276f && My >= 8.6f && Mz >= -203.44 && Mx <= 285.19f && My <= 13.4f && Mz <= -186.12)
        {
            LightRoomON = true;
            LightUpDown(ColorLight0700, 1f);
        }
        else if (Mx >= 113.16f && My >= -1f && Mz >= -101.14f && Mx <= 124.45f && My <= 3.369f && Mz <= -86.9f)
        {
            LightRoomON = true;
            LightUpDown(ColorLight0700, 1f);
        }
        else if (Mx >= 182f && My >= -1f && Mz >= -58.51f && Mx <= 189.5f && My <= 3.48f && Mz <= -52.45f)
        {
            LightRoomON = true;
            LightUpDown(ColorLight0700, 1f);
        }
        else if (LightRoomON)
        {
            LightReset(1f);
            LightRoomON = false;
        }
    }

    public GameObject GetCharacterObjFromID(int sID)
    {
        for (int i = 0; i < ChangeCharacter.GetLength(0); i++)
        {
            if (ChangeCharacter[i] == null)
            {
                continue;
            }
            if (sID == ChangeCharacter[i].GetComponent<CharacterStatus>().ID)
            {
                return ChangeCharacter[i];
            }
        }
        return null;
    }

    public bool InSusiya()
    {
        return (Mx >= 93.57f && My >= 0f && Mz >= -30.54 && Mx <= 104.27f && My <= 3.35f && Mz <= -21.15 ||
                Mx >= 104.125f && My >= 0f && Mz >= -27.175 && Mx <= 107.19f && My <= 3.35f && Mz <= -21.295);
    }

    public void Title()
    {
        enabled = false;
        UniFPSCounter counter;
        counter = GetComponent<UniFPSCounter>();
        if (counter != null)
        {
            counter.enabled = false;
        }
        Time.timeScale = 1f;
        ChangeCharacter[0].GetComponent<PlayerInput>().enabled = false;
        ChangeCharacter[1].GetComponent<PlayerInput>().enabled = false;
        Destroy(ChangeCharacter[0].GetComponent<ControllerHandler>());
        Destroy(ChangeCharacter[1].GetComponent<ControllerHandler>());

        if (DestroyManager.Instance != null) {
            DestroyManager.Instance.AddDestroyObj (ChangeCharacter[0]);
		}

        if (DestroyManager.Instance != null) {
            DestroyManager.Instance.AddDestroyObj (ChangeCharacter[1]);
		}

        if (DestroyManager.Instance != null) {
            DestroyManager.Instance.AddDestroyObj (this.gameObject);
		}

        FadeManager.Instance.LoadScene("Title", 1.0f);
    }

    /// <summary>
    /// Matches by name and returns the first hit; 5 means no match.
    /// </summary>
    public int GetPlayerNum(GameObject obj)
    {
        for (int i = 0; i < ChangeCharacter.GetLength(0); i++)
        {
            if (ChangeCharacter[i] == null)
            {
                continue;
            }
            if (ChangeCharacter[i].name == obj.name)
            {
                return i;
            }
        }
        return 5;
    }

    public int GetPlayerNum()
    {
        for (int i = 0; i < ChangeCharacter.GetLength(0); i++)
        {
            if (ChangeCharacter[i] == null)
            {
                continue;
            }
            if (ChangeCharacter[i].name == m_Character.name)
            {
                return i;
            }
        }
        return 5;
    }

    public void RespawnPlayer()
    {
        m_Character.GetComponent<CharacterRespawner>().Spawn();

        m_CameraController.m_CharacterHasDied = false;
        CF2_ChangeButtonVisible_Adventure();
			
    }

    /// <summary>
    /// Returns the squared distance from the last captured player position, so limits are squared
    /// as well: 800 means about 28.3 units.
    /// </summary>
    public float GetDistancePlayer(Vector3 pos)
    {
        return (cPos - pos).sqrMagnitude;
    }

	void PopCalc()
	{
		if(PopularityCalcFlag)
		{
			int n1_1Cnt=StudentManager.Instance.Students1_1.GetLength(0);
			int n1_2Cnt=StudentManager.Instance.Students1_2.GetLength(0);
			int n2_1Cnt=StudentManager.Instance.Students2_1.GetLength(0);
			int n2_2Cnt=StudentManager.Instance.Students2_2.GetLength(0);
			int n3_1Cnt=StudentManager.Instance.Students3_1.GetLength(0);
			int n3_2Cnt=StudentManager.Instance.Students3_2.GetLength(0);

			// Five roster indices per call. A full pass covers indices 0 to 150 in 31 calls, the
			// last one running on to 154.
			int i = 5;
			for (int j = 0; j < i; j++)
			{
				CharacterStatus chst = null;
				// PopCalcCnt indexes the class arrays laid end to end: 1_1, 1_2, 2_1, 2_2, 3_1,
				// 3_2, then Teachers without its last entry. With 40 per class, index 85 is
				// Students2_1[5].
				if (n1_1Cnt > PopCalcCnt) {
					if (StudentManager.Instance.Students1_1 [PopCalcCnt] != null) {
						chst = StudentManager.Instance.Students1_1 [PopCalcCnt].GetComponent<CharacterStatus> ();
					} else if (PopCalcCnt == 7 && m_CharaNum != 1) {
						// A null slot at index 7 in the Students1_1 branch takes
						// ChangeCharacter[1] unless m_CharaNum is 1. A null at 47 in the
						// Students2_1 branch likewise takes ChangeCharacter[0] unless m_CharaNum
						// is 0.
						chst = Instance.ChangeCharacter[1].GetComponent<CharacterStatus> ();
					}
				} else if (n1_1Cnt + n1_2Cnt > PopCalcCnt) {
					if (StudentManager.Instance.Students1_2 [PopCalcCnt - n1_1Cnt] != null) {
						chst = StudentManager.Instance.Students1_2 [PopCalcCnt - n1_1Cnt].GetComponent<CharacterStatus> ();
					}
				} else if (n1_1Cnt + n1_2Cnt + n2_1Cnt > PopCalcCnt) {
					if (StudentManager.Instance.Students2_1 [PopCalcCnt - n1_1Cnt - n1_2Cnt] != null) {
						chst = StudentManager.Instance.Students2_1 [PopCalcCnt - n1_1Cnt - n1_2Cnt].GetComponent<CharacterStatus> ();
					} else if (PopCalcCnt == 47 && m_CharaNum != 0) { 
						chst = Instance.ChangeCharacter[0].GetComponent<CharacterStatus> ();
					}
				} else if (n1_1Cnt + n1_2Cnt + n2_1Cnt + n2_2Cnt > PopCalcCnt) {
					if (StudentManager.Instance.Students2_2 [PopCalcCnt - n1_1Cnt - n1_2Cnt - n2_1Cnt] != null) {
						chst = StudentManager.Instance.Students2_2 [PopCalcCnt - n1_1Cnt - n1_2Cnt - n2_1Cnt].GetComponent<CharacterStatus> ();
					}
				} else if (n1_1Cnt + n1_2Cnt + n2_1Cnt + n2_2Cnt + n3_1Cnt > PopCalcCnt) {
					if (StudentManager.Instance.Students3_1 [PopCalcCnt - n1_1Cnt - n1_2Cnt - n2_1Cnt - n2_2Cnt] != null) {
						chst = StudentManager.Instance.Students3_1 [PopCalcCnt - n1_1Cnt - n1_2Cnt - n2_1Cnt - n2_2Cnt].GetComponent<CharacterStatus> ();
					}
				}else if(n1_1Cnt+n1_2Cnt+n2_1Cnt+n2_2Cnt+n3_1Cnt+n3_2Cnt>PopCalcCnt){
					if (StudentManager.Instance.Students3_2 [PopCalcCnt - n1_1Cnt - n1_2Cnt - n2_1Cnt - n2_2Cnt - n3_1Cnt] != null) {
						chst = StudentManager.Instance.Students3_2 [PopCalcCnt - n1_1Cnt - n1_2Cnt - n2_1Cnt - n2_2Cnt - n3_1Cnt].GetComponent<CharacterStatus> ();
					}
				} else if (n1_1Cnt + n1_2Cnt + n2_1Cnt + n2_2Cnt + n3_1Cnt + n3_2Cnt + StudentManager.Instance.Teachers.GetLength (0)-1 > PopCalcCnt) {
					if (StudentManager.Instance.Teachers [PopCalcCnt - n1_1Cnt - n1_2Cnt - n2_1Cnt - n2_2Cnt - n3_1Cnt-n3_2Cnt] != null) {
						chst = StudentManager.Instance.Teachers [PopCalcCnt - n1_1Cnt - n1_2Cnt - n2_1Cnt - n2_2Cnt - n3_1Cnt-n3_2Cnt].GetComponent<CharacterStatus> ();
					}
				}

					// These indices are replaced outright by fixed characters from MobOthers,
					// Clerks, PoliceManager and ChangeCharacter[4], whatever the roster branch
					// found. Other indices past the rosters give no character.
					if (PopCalcCnt == 127) 
					{
						chst = StudentManager.Instance.MobOthers[6].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 128) 
					{
						chst = StudentManager.Instance.Clerks[12].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 130) 
					{
						chst = StudentManager.Instance.MobOthers[0].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 131) 
					{
						chst = StudentManager.Instance.MobOthers[1].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 134) 
					{
						chst = StudentManager.Instance.Clerks[11].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 135) 
					{
						chst = PoliceManager.Instance.PoliceManLive.GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 136) 
					{
						chst = PoliceManager.Instance.PoliceWomanLive.GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 138) 
					{
						chst = StudentManager.Instance.Clerks[3].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 140) 
					{
						chst = StudentManager.Instance.MobOthers[5].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 141) 
					{
						chst = StudentManager.Instance.Clerks[7].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 142) 
					{
						chst = StudentManager.Instance.Clerks[9].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 143) 
					{
						chst = StudentManager.Instance.Clerks[6].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 144) 
					{
                        chst = Instance.ChangeCharacter[4].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 145) 
					{
						chst = StudentManager.Instance.Clerks[2].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 146) 
					{
						chst = StudentManager.Instance.Clerks[0].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 147) 
					{
						chst = StudentManager.Instance.Clerks[1].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 148) 
					{
						chst = StudentManager.Instance.Clerks[5].GetComponent<CharacterStatus>();
					}
					if (PopCalcCnt == 149) 
					{
						chst = StudentManager.Instance.Clerks[8].GetComponent<CharacterStatus>();
					}



					// Likability is indexed by the current character's ID. At 70 or more it counts
					// as a lover and is added to LoverObj once; from 30 up to 69 it counts as a
					// friend.
					if (chst != null) 
					{
						PopLike += chst.Likability [m_CharacterStatus.ID];

						if (chst.Likability [m_CharacterStatus.ID] >= LikeLover) 
						{
							bool hantei = true;
							for(int k=0;k<LoverObj[m_CharaNum].List.Count;k++)
							{
								if(LoverObj[m_CharaNum].List[k].GetInstanceID()==chst.gameObject.GetInstanceID())
								{
									hantei=false;
								}
							}

							if(hantei)
							{
								LoverObj[m_CharaNum].List.Add(chst.gameObject);
							}
							LoversCnt++;
						}
						else if (chst.Likability [m_CharacterStatus.ID] >= LikeFriend) {
							FriendsCnt++;
						}
					}
					PopCalcCnt++;
			}
			// At the end of the pass, a sum of 1234.7 floors to 1234 and shows as 123.4, which
			// clears LikePlus100. Every threshold that is met calls MissionClear, so a high total
			// makes several calls.
			if (PopCalcCnt > MaxCharacter) {
				PopularityCalcFlag = false;
				PopCalcCnt = 0;
				PopLike = Mathf.Floor (PopLike);
				PopLike /= 10f;
				CanvasInfoManager.Instance.Text_Pop.text = PopLike.ToString ();
				CanvasInfoManager.Instance.Text_Friend.text = FriendsCnt.ToString ();
				CanvasInfoManager.Instance.Text_Lover.text = LoversCnt.ToString ();


				if (PopLike <= -100f) {
					TrophyManager.Instance.MissionClear (Trophy.ID.LikeMinus100);
				}
				if (PopLike <= -500f) {
					TrophyManager.Instance.MissionClear (Trophy.ID.LikeMinus500);
				}
				if (PopLike <= -1000f) {
					TrophyManager.Instance.MissionClear (Trophy.ID.LikeMinus1000);
				}
				if (PopLike >= 100f) {
					TrophyManager.Instance.MissionClear (Trophy.ID.LikePlus100);
				}
				if (PopLike >= 200f) {
					TrophyManager.Instance.MissionClear (Trophy.ID.LikePlus200);
				}
				if (PopLike >= 300f) {
					TrophyManager.Instance.MissionClear (Trophy.ID.LikePlus300);
				}
				if (PopLike >= 400f) {
					TrophyManager.Instance.MissionClear (Trophy.ID.LikePlus400);
				}
				if (PopLike >= 500f) {
					TrophyManager.Instance.MissionClear (Trophy.ID.LikePlus500);
				}
            }
		}
	}

    /// <summary>
    /// Removing at i and then stepping i back means the entry that slid into that slot is checked
    /// too.
    /// </summary>
    public void PopCalcDelete()
    {
        for (int i = 0; i < LoverObj[m_CharaNum].List.Count; i++)
        {
            if (LoverObj[m_CharaNum].List[i].GetComponent<CharacterStatus>().Likability[m_CharacterStatus.ID] < LikeLover)
            {
                LoverObj[m_CharaNum].List.RemoveAt(i);
                i--;
            }
        }
    }

    public int GetLoversCnt(bool Refresh=false)
    {
        // Refreshing restarts the pass and runs it through, so the count returned is complete.
        if (Refresh)
        {
            PopCalcBegin();
            while (PopularityCalcFlag) PopCalc();
        }

        return LoversCnt;
    }

    /// <summary>
    /// Resets the totals. Update then advances the pass one step per unpaused frame, and
    /// GetLoversCnt(true) can finish it at once.
    /// </summary>
    public void PopCalcBegin()
	{
		PopLike = 0;
		PopularityCalcFlag = true;
		PopCalcCnt = 0;
		FriendsCnt = 0;
		LoversCnt = 0;
	}

	/// <summary>
	/// Jumps to the next hour mark, or to a lesson start during the day, for example 31200 (08:40)
	/// and 34800 (09:40). From 23:00 it jumps to 00:00 and advances day and week, wrapping week
	/// from 6 back to 0.
	/// </summary>
	public void NextTime()
	{
		// GameTime 30000 (08:20) becomes 31200. A value of 86400 or more matches no branch and is
		// left unchanged.
		if (GameTime < 3600) {
			GameTime = 3600;
		} else if (GameTime < 7200) {
			GameTime = 7200;
		} else if (GameTime < 10800) {
			GameTime = 10800;
		} else if (GameTime < 14400) {
			GameTime = 14400;
		} else if (GameTime < 18000) {
			GameTime = 18000;
		} else if (GameTime < 21600) {
			GameTime = 21600;
		} else if (GameTime < 27000) {
			GameTime = 27000;
		} else if (GameTime < 31200) {
			GameTime = 31200;
		} else if (GameTime < 34800) {
			GameTime = 34800;
		} else if (GameTime < 38400) {
			GameTime = 38400;
		} else if (GameTime < 42000) {
			GameTime = 42000;
		} else if (GameTime < 45000) {
			GameTime = 45000;
		} else if (GameTime < 47400) {
			GameTime = 47400;
		} else if (GameTime < 51000) {
			GameTime = 51000;
		} else if (GameTime < 54000) {
			GameTime = 54000;
		} else if (GameTime < 57600) {
			GameTime = 57600;
		} else if (GameTime < 61200) {
			GameTime = 61200;
		} else if (GameTime < 64800) {
			GameTime = 64800;
		} else if (GameTime < 68400) {
			GameTime = 68400;
		} else if (GameTime < 72000) {
			GameTime = 72000;
		} else if (GameTime < 75600) {
			GameTime = 75600;
		} else if (GameTime < 79200) {
			GameTime = 79200;
		} else if (GameTime < 82800) {
			GameTime = 82800;
		} else if (GameTime < 86400) {
			GameTime = 0;
			week++;
			day++;
			if (week > 6) {
				week = 0;
			}
		}

	}

    /// <summary>
    /// Turns on one Lights_Night entry per frame, skipping nulls. It stops early if
    /// YuenchiKanranLight has been switched off or the clock is between 04:00 and 18:00.
    /// </summary>
    IEnumerator Lights_NightStart()
    {
        for (int i = 0; i < Lights_Night.GetLength(0); i++)
        {
            if (YuenchiKanranLight.activeSelf == false || (GameTime < 3600 * 18 && GameTime > 3600 * 4))
            {
                break;
            }
            if (Lights_Night[i] != null)
            {
                Lights_Night[i].SetActive(true);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Does nothing unless the MidnightFog setting is on. isMidnightOn is set first, so Update does
    /// not start a second run while this one is stepping. It lights one entry per frame and stops
    /// without fog if the clock is between 04:00 and 20:00. After the last light it applies night
    /// fog and shows the car light button while driving.
    /// </summary>
    IEnumerator Lights_MidnightStart()
    {
        if (SaveGameManager.Instance.MidnightFog)
        {
            isMidnightOn = true;
            for (int i = 0; i < Lights_Midnight.GetLength(0); i++)
            {
                if (GameTime < 3600 * 20 && GameTime > 3600 * 4)
                {
                    yield break;
                }
                Lights_Midnight[i].SetActive(true);
                yield return null;
            }
            NightFog(true);
            DriveEdyVehicle dev = m_Character.GetComponent<DriveEdyVehicle>();
            if (dev != null && dev.IsActive)
            {
                CF2_CarLight.SetActive(true);
            }
        }
        
    }


    /// <summary>
    /// Lets other scripts set the talk grace period directly.
    /// </summary>
    public void SetTalkCnt(float flt)
    {
        TalkCnt = flt;
    }

    /// <summary>
    /// The Conditional attributes remove calls to these methods unless DEVELOPMENT_BUILD or
    /// UNITY_EDITOR is defined, so in other builds the calls are not compiled in.
    /// </summary>
    [System.Diagnostics.Conditional("DEVELOPMENT_BUILD"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DebugLog(object message) { Debug.Log(message); }
    [System.Diagnostics.Conditional("DEVELOPMENT_BUILD"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DebugLogError(object message) { Debug.LogError(message); }

    /// <summary>
    /// Black linear fog that ends at 70 units; the start distance is left as it was.
    /// </summary>
    public void NightFog(bool ON)
    {
        if (ON)
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = Color.black;
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogEndDistance = 70f;
        }
        else
        {
            RenderSettings.fog = false;
        }
    }
}
