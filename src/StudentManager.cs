/*
 * Drives the school's student characters: it holds the six classrooms' student arrays, staggers
 * their daily schedule start-up, hides or shows students by a chosen crowd level, and brings back
 * characters that must reappear at their wake-up time. Awake fills the per-class hide tables and
 * publishes Instance, and Start then fills Teachers, may destroy students for memory, and queues
 * one schedule start-up per class 1.5 seconds apart. Each start-up runs a coroutine that gives
 * every student its moves and starts only those the crowd level allows. Update works through the
 * WakeUp queue one entry per 0.1 seconds, respawning or moving each character back and restarting
 * its school schedule. The crowd-level menu, the visible-student count and the skip-offscreen mode
 * all read the same hide tables and student arrays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Opsive.ThirdPersonController;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;
using UnityEngine.Rendering;


public class StudentManager : MonoBehaviour{

    /// <summary>
    /// Round-robin cursor into WakeUp used by Update; it wraps to 0 whenever it reaches the list's
    /// count.
    /// </summary>
    private int count;

    [SerializeField] public GameObject[] Students1_1;
    [SerializeField] public GameObject[] Students1_2;
    [SerializeField] public GameObject[] Students2_1;
    [SerializeField] public GameObject[] Students2_2;
    [SerializeField] public GameObject[] Students3_1;
    [SerializeField] public GameObject[] Students3_2;

    [SerializeField] private CharacterAI_Set[] AISet1_1;
    [SerializeField] private CharacterAI_Set[] AISet1_2;
    [SerializeField] private CharacterAI_Set[] AISet2_1;
    [SerializeField] private CharacterAI_Set[] AISet2_2;
    [SerializeField] private CharacterAI_Set[] AISet3_1;
    [SerializeField] private CharacterAI_Set[] AISet3_2;
    [SerializeField] private CharacterAI_Set[] AISet_Lunch;
    [SerializeField] private CharacterAI_Set AISet_AfterSchool_GotoHome;
    [SerializeField] private CharacterAI_Set AISet_AfterSchool_GotoConveni;
    [SerializeField] private CharacterAI_Set AISet_AfterSchool_GotoCafe;
    [SerializeField] private CharacterAI_Set AISet_Club_BaseBall;
    [SerializeField] private CharacterAI_Set AISet_Club_Baske;
    [SerializeField] private CharacterAI_Set AISet_Club_Rikujo;
    [SerializeField] private CharacterAI_Set AISet_Club_Swim;
    [SerializeField] private CharacterAI_Set AISet_Club_Ride;
    [SerializeField] private CharacterAI_Set AISet_Club_Book;
    [SerializeField] private CharacterAI_Set AISet_Club_StudentCouncil;
    [SerializeField] private CharacterAI_Set[] AISet_Holiday;

    private int MaxCnt = 150;
    private int NowClass = 11;

    private CharacterAI_Set[] AISet_GotoSchool = new CharacterAI_Set[150];

    //==============================================
    //教師

    public GameObject Teacher_Kokugo;//国語
    public GameObject Teacher_Rika;//理科
    public GameObject Teacher_Sugaku;//数学
    public GameObject Teacher_Ongaku;//音楽
    public GameObject Teacher_Kateika;//家庭科
    public GameObject Teacher_PC;//PC
    public GameObject Teacher_TaiikuMan1;//体育（男）
    public GameObject Teacher_TaiikuMan2;//体育（男）右川
    public GameObject Teacher_TaiikuWoMan1;//体育（女）
    public GameObject Teacher_Kyoto;//京都高遺
    public GameObject Teacher_Eigo;//英語
    public GameObject Teacher_Kokugo2;//国語2

    [ListDrawerSettings(ShowIndexLabels = true)]
    public GameObject[] Teachers;
    [ListDrawerSettings(ShowIndexLabels = true)]
    public GameObject[] Clerks;
    [ListDrawerSettings(ShowIndexLabels = true)]
    public GameObject[] Polices;
    [ListDrawerSettings(ShowIndexLabels = true)]
    public GameObject[] MobOthers;
    public GameObject[] EnemysTunnel;

    //==============================================
    //仕込み用
    //生徒のクローンを置くリスト
    //StudentNumber毎に分けているStudent1_2Clothなどは1_2番のStudentNumberのみ取得
    public List<GameObject> Student1_1Cloth = new List<GameObject>();
    public List<GameObject> Student1_2Cloth = new List<GameObject>();
    public List<GameObject> Student2_1Cloth = new List<GameObject>();
    public List<GameObject> Student2_2Cloth = new List<GameObject>();
    public List<GameObject> Student3_1Cloth = new List<GameObject>();
    public List<GameObject> Student3_2Cloth = new List<GameObject>();

    //==============================================
    //生徒が表示される関連の設定

    //生徒の表示数
    public enum HowMany{
        Max,Many,Normal,Few,VeryLittle
    }
    public HowMany NumberOfStudents = HowMany.Many;


    /// <summary>
    /// Sizes the Teachers array allocated in Awake, and Start fills exactly this many slots, so
    /// adding a teacher to Start means raising this too or the extra write goes past the end.
    /// </summary>
    int teacherMax = 9;//教師の総数
    /// <summary>
    /// Also the per-class cap in SetAICor: once more than this many non-null students have been
    /// handled the loop stops.
    /// </summary>
    int Max = 16;//生徒の総数

    /// <summary>
    /// Hide tables, one per classroom: row r holds student indices (into the matching Students
    /// array) that are hidden at crowd level r and at every level after it, and -1 marks an empty
    /// cell. Awake sets them; ShouldVisibleStudent, SetNumberOfStudents and DestroyStudent read
    /// them.
    /// </summary>
    int[,] Outc1_1 = new int[5,5];
    int[,] Outc1_2 = new int[5,5];
    int[,] Outc2_1 = new int[5,5];
    int[,] Outc2_2 = new int[5,5];
    int[,] Outc3_1 = new int[5,5];
    int[,] Outc3_2 = new int[5,5];

    //=====================================================
    //教室に行くイベントを再現するメソッド

    [SerializeField] private List<CharacterAI> WakeUp = new List<CharacterAI>();

    /// <summary>
    /// Countdown in seconds between Update's WakeUp checks; Update sets it to 0.1 after each check,
    /// so only one queue entry is looked at per tenth of a second.
    /// </summary>
    private float WakeupLoopWait;

    /// <summary>
    /// Runs before any Start, so Instance, the Teachers array and the hide tables are ready when
    /// Start or other scripts use them.
    /// </summary>
    void Awake(){

        // A second StudentManager's Awake would replace this reference.
        Instance = this;

        // The array is only allocated here; the teacher objects are put into it in Start.
        Teachers = new GameObject[teacherMax];

        // Every cell starts at -1 so unset cells never match a real index (indices are 0 or more)
        // and DestroyStudent's row scan can stop at the first -1.
        for(int i = 0; i < Outc1_1.GetLength(0); i++){
           for(int j = 0; j < Outc1_1.GetLength(1); j++){
               Outc1_1[i,j] = -1;
           }
        }
        for(int i = 0; i < Outc1_2.GetLength(0); i++){
           for(int j = 0; j < Outc1_2.GetLength(1); j++){
               Outc1_2[i,j] = -1;
           }
        }
        for(int i = 0; i < Outc2_1.GetLength(0); i++){
           for(int j = 0; j < Outc2_1.GetLength(1); j++){
               Outc2_1[i,j] = -1;
           }
        }
        for(int i = 0; i < Outc2_2.GetLength(0); i++){
           for(int j = 0; j < Outc2_2.GetLength(1); j++){
               Outc2_2[i,j] = -1;
           }
        }
        for(int i = 0; i < Outc3_1.GetLength(0); i++){
           for(int j = 0; j < Outc3_1.GetLength(1); j++){
               Outc3_1[i,j] = -1;
           }
        }
        for(int i = 0; i < Outc3_2.GetLength(0); i++){
           for(int j = 0; j < Outc3_2.GetLength(1); j++){
               Outc3_2[i,j] = -1;
           }
        }

        // Worked case for 1-1: at Max only row 0 is checked, hiding index 14; at Few rows 0 to 3
        // are checked, hiding 14, 1 and 3; at VeryLittle 5, 7, 11 and 13 are hidden as well.
        Outc1_1[0,0] = 14;
        Outc1_1[3,0] = 1;
        Outc1_1[3,1] = 3;
        Outc1_1[4,0] = 5;
        Outc1_1[4,1] = 7;
        Outc1_1[4,2] = 11;
        Outc1_1[4,3] = 13;
        Outc1_2[0,0] = 4;
        Outc1_2[0,1] = 6;
        Outc1_2[0,2] = 11;
        Outc1_2[0,3] = 13;
        Outc1_2[1,0] = 2;
        Outc1_2[1,2] = 9;
        Outc1_2[1,1] = 14;
        Outc1_2[2,0] = 0;
        Outc1_2[2,1] = 8;
        Outc1_2[3,0] = 5;
        Outc1_2[3,1] = 12;
        Outc1_2[4,0] = 1;
        Outc1_2[4,1] = 7;
        
        Outc2_1[0,0] = 4;
        Outc2_1[0,1] = 6;
        Outc2_1[0,2] = 8;
        Outc2_1[1,0] = 7;
        Outc2_1[1,1] = 9;
        Outc2_1[2,0] = 2;
        Outc2_1[2,1] = 11;
        Outc2_1[3,0] = 3;
        Outc2_1[3,1] = 10;
        Outc2_1[4,0] = 5;
        Outc2_1[4,1] = 15;
        Outc2_2[0,0] = 0;
        Outc2_2[0,1] = 2;
        Outc2_2[0,2] = 9;
        Outc2_2[1,0] = 7;
        Outc2_2[1,4] = 14;
        Outc2_2[2,0] = 4;
        Outc2_2[2,1] = 13;
        Outc2_2[3,3] = 12;
        Outc2_2[3,0] = 3;
        Outc2_2[3,1] = 11;
        Outc2_2[4,0] = 6;
        Outc2_2[4,1] = 8;
        Outc2_2[4,2] = 10;

        Outc3_1[0,0] = 5;
        Outc3_1[0,1] = 7;
        Outc3_1[0,2] = 9;
        Outc3_1[0,3] = 11;
        Outc3_1[0,4] = 13;
        Outc3_1[1,0] = 3;
        Outc3_1[1,1] = 8;
        Outc3_1[2,0] = 1;
        Outc3_1[2,1] = 14;
        Outc3_1[3,0] = 2;
        Outc3_1[3,1] = 9;
        Outc3_1[4,0] = 4;
        Outc3_1[4,1] = 12;
        Outc3_2[0,0] = 1;
        Outc3_2[0,1] = 3;
        Outc3_2[0,2] = 5;
        Outc3_2[0,3] = 12;
        Outc3_2[1,0] = 4;
        Outc3_2[1,1] = 8;
        Outc3_2[2,0] = 7;
        Outc3_2[2,1] = 13;
        Outc3_2[3,0] = 2;
        Outc3_2[3,1] = 14;
        Outc3_2[4,0] = 11;
        Outc3_2[4,1] = 9;
		Outc3_2[4,2] = 0;
    }

    /// <summary>
    /// Set in Awake and used by other scripts to reach this manager.
    /// </summary>
    public static StudentManager Instance;

    /// <summary>
    /// Reads SettingManager and SystemManager through their Instance fields, so those must be set
    /// up by the time Start runs.
    /// </summary>
    void Start(){

        int cnt = 0;

        // The order here is the index order of Teachers; Teacher_TaiikuMan2, Teacher_Eigo and
        // Teacher_Kokugo2 are not put in, so SetAISkip never touches them.
        Teachers[cnt] = Teacher_Kokugo; cnt++;
        Teachers[cnt] = Teacher_Rika; cnt++;
        Teachers[cnt] = Teacher_Sugaku; cnt++;
        Teachers[cnt] = Teacher_Ongaku; cnt++;
        Teachers[cnt] = Teacher_Kateika; cnt++;
        Teachers[cnt] = Teacher_PC; cnt++;
        Teachers[cnt] = Teacher_TaiikuMan1; cnt++;
        Teachers[cnt] = Teacher_TaiikuWoMan1; cnt++;
        Teachers[cnt] = Teacher_Kyoto; cnt++;

        Debug.Log("MemorySave=" + SettingManager.Instance.MemorySave);
        // With the memory-save setting on, every student listed in any hide-table row is destroyed
        // before schedules start, so SetAICor finds those slots null and skips them.
        if(SettingManager.Instance.MemorySave)DestroyStudent();

        // Class 1-1 starts at once and the other five follow at 1.5-second steps, spreading the
        // start-up work over about 7.5 seconds; isLowMemory is read once here and all six
        // start-ups are skipped when it is true.
        if(!SystemManager.Instance.isLowMemory)SetAI1_1();
        // Invoke finds the method by its name string, so renaming any SetAI method silently stops
        // that class from starting.
        if(!SystemManager.Instance.isLowMemory)Invoke("SetAI1_2",1.5f);
        if(!SystemManager.Instance.isLowMemory)Invoke("SetAI2_1",3f);
        if(!SystemManager.Instance.isLowMemory)Invoke("SetAI2_2",4.5f);
        if(!SystemManager.Instance.isLowMemory)Invoke("SetAI3_1",6f);
        if(!SystemManager.Instance.isLowMemory)Invoke("SetAI3_2",7.5f);

        // Replaces the default of 150 with the system's character limit.
        MaxCnt = SystemManager.Instance.MaxCharacter;

    }

    /// <summary>
    /// Goes through all five rows of every class table and destroys each listed student, then nulls
    /// its slot so later loops see it as absent.
    /// </summary>
    void DestroyStudent(){

        for(int i = 0; i < 5; i++){
            for(int j = 0; j < Outc1_1.GetLength(1); j++){
                // A row is read only up to its first -1, so an index placed after an empty cell in
                // a row (as in 2-2's rows 1 and 3) is not destroyed here, though the visibility
                // checks, which scan every cell, still hide it.
                if(Outc1_1[i,j] == -1)break;
                if(Students1_1[Outc1_1[i,j]]!=null){
                    Destroy(Students1_1[Outc1_1[i,j]]);
                    Students1_1[Outc1_1[i,j]] = null;
                    Debug.Log("Destroy:1-1:"+Outc1_1[i,j]);
                }
            }
            for(int j = 0; j < Outc1_2.GetLength(1); j++){
                if(Outc1_2[i,j] == -1)break;
                if(Students1_2[Outc1_2[i,j]]!=null){
                    Destroy(Students1_2[Outc1_2[i,j]]);
                    Students1_2[Outc1_2[i,j]] = null;
                    Debug.Log("Destroy:1-2:"+Outc1_2[i,j]);
                }
            }
            for(int j = 0; j < Outc2_1.GetLength(1); j++){
                if(Outc2_1[i,j] == -1)break;
                if(Students2_1[Outc2_1[i,j]]!=null){
                    Destroy(Students2_1[Outc2_1[i,j]]);
                    Students2_1[Outc2_1[i,j]] = null;
                    Debug.Log("Destroy:2-1:"+Outc2_1[i,j]);
                }
            }
            for(int j = 0; j < Outc2_2.GetLength(1); j++){
                if(Outc2_2[i,j] == -1)break;
                if(Students2_2[Outc2_2[i,j]]!=null){
                    Destroy(Students2_2[Outc2_2[i,j]]);
                    Students2_2[Outc2_2[i,j]] = null;
                    Debug.Log("Destroy:2-2:"+Outc2_2[i,j]);
                }
            }
            for(int j = 0; j < Outc3_1.GetLength(1); j++){
                if(Outc3_1[i,j] == -1)break;
                if(Students3_1[Outc3_1[i,j]]!=null){
                    Destroy(Students3_1[Outc3_1[i,j]]);
                    Students3_1[Outc3_1[i,j]] = null;
                    Debug.Log("Destroy:3-1:"+Outc3_1[i,j]);
                }
            }
            for(int j = 0; j < Outc3_2.GetLength(1); j++){
                if(Outc3_2[i,j] == -1)break;
                if(Students3_2[Outc3_2[i,j]]!=null){
                    Destroy(Students3_2[Outc3_2[i,j]]);
                    Students3_2[Outc3_2[i,j]] = null;
                    Debug.Log("Destroy:3-2:"+Outc3_2[i,j]);
                }
            }
        }

        // Forces a managed collection and then lets Unity unload assets no longer referenced by
        // the destroyed students.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

    }

    /// <summary>
    /// Queries the save data twice: the returned value comes from the first call and the clerk's
    /// active state from the second; Clerks[4] is the clerk shown only while the weapon shop is
    /// open.
    /// </summary>
    public bool WeaponShopCheck(){
        bool ret = SaveGameManager.Instance.CheckWeaponShop();
        Clerks[4].SetActive(SaveGameManager.Instance.CheckWeaponShop());
        return ret;
    }
    /// <summary>
    /// Reports the clerk's own active flag, so it follows the last WeaponShopCheck rather than the
    /// save data itself.
    /// </summary>
    public bool isVisibleWeaponShop(){
        return Clerks[4].activeSelf;
    }

    //=====================================================
    //AISetStart系

    void SetAI1_1(){
        // Each class picks the schedule set for the current week value, so every AISet class array
        // needs an entry for every week index.
        SetAI(Students1_1,AISet1_1[SystemManager.Instance.week]);
    }
    void SetAI1_2(){
        // NowClass records the class most recently started and is not set back, so once all
        // start-ups have run it stays 32; ReStartAI_School reads it to choose the commute start
        // time.
        NowClass = 12;
        SetAI(Students1_2,AISet1_2[SystemManager.Instance.week]);
    }
    void SetAI2_1(){
        NowClass = 21;
        SetAI(Students2_1,AISet2_1[SystemManager.Instance.week]);
    }
    void SetAI2_2(){
        NowClass = 22;
        SetAI(Students2_2,AISet2_2[SystemManager.Instance.week]);
    }
    void SetAI3_1(){
        NowClass = 31;
        SetAI(Students3_1,AISet3_1[SystemManager.Instance.week]);
    }
    void SetAI3_2(){
        NowClass = 32;
        SetAI(Students3_2,AISet3_2[SystemManager.Instance.week]);
    }
    /// <summary>
    /// Starts one coroutine per class; start-ups invoked 1.5 seconds apart can overlap if a class
    /// takes longer than that.
    /// </summary>
    void SetAI(GameObject[] obj,CharacterAI_Set aiset){
        StartCoroutine(SetAICor(obj,aiset));
    }
    /// <summary>
    /// Gives each non-null student of one class its move list and starts the ones the current crowd
    /// level allows, yielding between students so the work spreads across frames.
    /// </summary>
    IEnumerator SetAICor(GameObject[] obj,CharacterAI_Set aiset){

        int max = Max;
        int make = 0;
        int classid = 0;

        // The class id comes from the last non-null student's ID, so all students in one array are
        // expected to share a classroom; if none has an ID in the ranges, classid stays 0 and
        // ShouldVisibleStudent lets everyone through.
        for(int cnt = 0; cnt < obj.GetLength(0); cnt++){
            if(obj[cnt]!=null)classid = GetClassroomFromID(obj[cnt].GetComponent<CharacterStatus>().ID);
        }

        // The waits are created once and reused for every student.
        WaitForSeconds wait = new WaitForSeconds(0.1f);
		WaitForSeconds waitShort = new WaitForSeconds(0.01f);

        for(int i = 0; i < obj.GetLength(0); i++){

            // Slots nulled by DestroyStudent or left empty are skipped without counting toward the
            // cap.
            if(obj[i]==null)continue;

            // A CharacterAI_Time is added when missing so every handled student has one to receive
            // moves.
            CharacterAI_Time ai = obj[i].GetComponent<CharacterAI_Time>();
            if(ai==null)ai = obj[i].AddComponent<CharacterAI_Time>();

            // Students with a commute set (and a class set whose name lacks "Yuenchi") get the
            // commute moves first, then the class moves appended after them; otherwise the class
            // moves replace whatever list they had.
            GotoSchoolAIset gotoAI = obj[i].GetComponent<GotoSchoolAIset>();
            if(gotoAI!=null && gotoAI.GotoSchoolAI != null && aiset.name.IndexOf("Yuenchi") == -1){
                ai.SetNextMove(gotoAI.GotoSchoolAI.GetNextMove());
                // The first commute entry's begin time becomes the character's wake-up time, which
                // AddWakeUpObj and Update compare against game time.
                var time = gotoAI.GotoSchoolAI.AItime[0].BeginTimeE;
                obj[i].GetComponent<CharacterAI>().WakeupTime = time.Getfloat();
                ai.SetTimeNextMove(ai.GetNextMoveCnt()-1,time,aiset.GetEndTime(0));//なぜかエディタから設定できなかった 下のAddNextMove使うと上書きしてしまう
                ai.SetAddNextMove(aiset.GetNextMove());
            }else{
                ai.SetNextMove(aiset.GetNextMove());
            }

            // Shown again for every student while the coroutine runs; nothing in this method turns
            // it off.
            CanvasInfoManager.Instance.MessageProcessingShow(true);

            // The count is raised before the check, so with max 16 the 17th non-null student has
            // its moves assigned but is neither activated nor started before the loop ends.
            make++;
            if(max < make)break;
            // Hidden students keep their current active state and their moves are set but not
            // started; SetNumberOfStudents later activates them if the crowd level allows.
            if(ShouldVisibleStudent(i,classid,NumberOfStudents)){
                
                obj[i].SetActive(true);
                // Resetting the state to -1 before Next(true) makes the schedule start again from
                // its first move.
                ai.NowState = -1;
                ai.Next(true);
                yield return wait;

            }else{
                // Hidden students cost only a short wait so a class with many hidden students
                // still finishes quickly.
                yield return waitShort;
            }
        }

        yield break;
    }

    /// <summary>
    /// Maps a character ID to its class and returns that class's move list for the current week;
    /// IDs outside 1 to 96 get null, so callers must handle it.
    /// </summary>
    public CharacterAI_Time.NextMove[] GetAI_School(int ID){

        int classid = GetClassroomFromID(ID);
        if(classid == 11)return AISet1_1[SystemManager.Instance.week].GetNextMove();
        if(classid == 12)return AISet1_2[SystemManager.Instance.week].GetNextMove();
        if(classid == 21)return AISet2_1[SystemManager.Instance.week].GetNextMove();
        if(classid == 22)return AISet2_2[SystemManager.Instance.week].GetNextMove();
        if(classid == 31)return AISet3_1[SystemManager.Instance.week].GetNextMove();
        if(classid == 32)return AISet3_2[SystemManager.Instance.week].GetNextMove();

        return null;
    }
    /// <summary>
    /// Each listed club has its own move set; any other club value falls through to the go-home
    /// set.
    /// </summary>
    public CharacterAI_Time.NextMove[] GetAI_Club(CharacterStatus.Club ClubName){
        
        if(ClubName == CharacterStatus.Club.BaseBall){
            return AISet_Club_BaseBall.GetNextMove();
        }if(ClubName == CharacterStatus.Club.Basket){
            return AISet_Club_Baske.GetNextMove();
        }if(ClubName == CharacterStatus.Club.Rikujo){
            return AISet_Club_Rikujo.GetNextMove();
        }if(ClubName == CharacterStatus.Club.Swim){
            return AISet_Club_Swim.GetNextMove();
        }if(ClubName == CharacterStatus.Club.Ride){
            return AISet_Club_Ride.GetNextMove();
        }if(ClubName == CharacterStatus.Club.Book){
            return AISet_Club_Book.GetNextMove();
        }if(ClubName == CharacterStatus.Club.StudentCouncil){
            return AISet_Club_StudentCouncil.GetNextMove();
        }

        return AISet_AfterSchool_GotoHome.GetNextMove();
    }
    /// <summary>
    /// c is the grade and r the room (for example 2 and 1 give Students2_1); any other pair returns
    /// null.
    /// </summary>
    public GameObject[] GetStudentsObj(int c,int r){

        if(c == 1 && r == 1)return Students1_1;
        if(c == 1 && r == 2)return Students1_2;
        if(c == 2 && r == 1)return Students2_1;
        if(c == 2 && r == 2)return Students2_2;
        if(c == 3 && r == 1)return Students3_1;
        if(c == 3 && r == 2)return Students3_2;

        return null;
    }

    //=====================================================
    //WakeUp再現

    public void AddWakeUpObj(CharacterAI gAI){ 
        // Only characters with a CharacterRespawner are queued, since Update may need to respawn
        // them.
        if(gAI.gameObject.GetComponent<CharacterRespawner>()==null)return;
        // If today's game time has not yet reached the wake-up time the character returns today,
        // otherwise tomorrow; for example a wake-up time earlier than the current game time puts
        // WakeupDay at day+1.
        if(SystemManager.Instance.GameTime < gAI.WakeupTime){
            gAI.WakeupDay = SystemManager.Instance.day;
        }else{
            gAI.WakeupDay = SystemManager.Instance.day+1;
        }
        // The same character can be queued more than once; nothing here checks for duplicates.
        WakeUp.Add(gAI);
    }
    /// <summary>
    /// Checks one queued character per 0.1 seconds and brings it back once both its wake-up day and
    /// wake-up time have been reached.
    /// </summary>
    void Update(){
        // An empty queue leaves count and the wait untouched until something is added.
        if(WakeUp == null)return;
        if(WakeUp.Count == 0)return;
        // The wait is counted down first; only when it drops to 0 or below does this frame go on
        // to check an entry.
        if(WakeupLoopWait > 0f) {
            WakeupLoopWait -= Time.deltaTime;
            if(WakeupLoopWait > 0f)return;
            WakeupLoopWait = 0f;
        }
        
        // Both the day and the time must be reached; an entry whose day has come but whose time
        // has not is left for a later pass.
        if(WakeUp[count].WakeupDay <= SystemManager.Instance.day && WakeUp[count].WakeupTime < SystemManager.Instance.GameTime){

            // A null entry is taken out and the cursor moves on without restoring anything.
            if(WakeUp[count] == null){
                WakeUp.Remove(WakeUp[count]);
                count++;
                if(count >= WakeUp.Count)count = 0;
                return;
            }

            // ai2 is read before any reset so the schedule component can be reset after the
            // character is restored.
            CharacterAI ai = WakeUp[count].GetComponent<CharacterAI>();
            CharacterAI_Time ai2 = WakeUp[count].GetComponent<CharacterAI_Time>();

            //登校
            if(WakeUp[count].GetComponent<Health>().IsAlive() == false){
                // A dead character is respawned at its wake-up position with no rotation, then its
                // AI, controller, mesh and root are switched back on.
                WakeUp[count].GetComponent<CharacterRespawner>().SpawnLocal(WakeUp[count].WakeupPos, Quaternion.Euler(0,0,0));
                ai.enabled = true;
                WakeUp[count].GetComponent<RigidbodyCharacterController>().enabled = true;
                ai.Mesh.SetActive(true);
                // updateWhenOffscreen is on while the object is activated and set off again right
                // after.
                ai.Mesh.GetComponentInChildren<SkinnedMeshRenderer>().updateWhenOffscreen = true;

                ai.Root.SetActive(true);

                WakeUp[count].gameObject.SetActive(true);
                ai.Mesh.GetComponentInChildren<SkinnedMeshRenderer>().updateWhenOffscreen = false;

                RagdollGenerater ragdollG = GetComponent<RagdollGenerater>();
                if(ragdollG != null)ragdollG.ResetRootPosition();
            }else{
                // A living character is only moved, in local space, and activated; its components
                // are left as they were.
                WakeUp[count].gameObject.transform.localPosition = WakeUp[count].WakeupPos;
                WakeUp[count].gameObject.SetActive(true);
            }
            
            // Stopping abilities and resetting chat clears whatever the character was doing before
            // it vanished.
            WakeUp[count].GetComponent<RigidbodyCharacterController>().TryStopAllAbilities();
            WakeUp[count].GetComponent<ChatEvent>().Reset();

            // Students (IDs 1 to 96) get their school schedule rebuilt through ReStartAI_School;
            // other characters only have their AI state reset, and for them a missing
            // CharacterAI_Time is allowed.
            if(GetClassroomFromID(WakeUp[count].GetComponent<CharacterStatus>().ID) != -1){
                ai.ResetAI();
                ai2.ResetState();
                ReStartAI_School(WakeUp[count].gameObject);
            }else{
                ai.ResetAI();
                if(ai2 != null)ai2.ResetState();
            }
            
            // The entry leaves the queue once restored, so each queued character is brought back
            // once per AddWakeUpObj.
            WakeUp.Remove(WakeUp[count]);
        }
        // After a removal the next entry has shifted into the current index, so this increment
        // skips it until the next pass.
        count++;
        
        if(count >= WakeUp.Count)count = 0;
        // Set after every check, whether or not anything was restored, which fixes the pace at one
        // entry per tenth of a second.
        WakeupLoopWait = 0.1f;

    }

    /// <summary>
    /// Each class holds 16 consecutive IDs: 1 to 16 give 11, 17 to 32 give 12, and so on up to 81
    /// to 96 giving 32; for example ID 50 gives 22, and 0 or 97 give -1.
    /// </summary>
    public int GetClassroomFromID(int IDnum){

        int classnum = -1;
        if(IDnum >=  1 && IDnum <  17)classnum = 11;
        if(IDnum >= 17 && IDnum <  33)classnum = 12;
        if(IDnum >= 33 && IDnum <  49)classnum = 21;
        if(IDnum >= 49 && IDnum <  65)classnum = 22;
        if(IDnum >= 65 && IDnum <  81)classnum = 31;
        if(IDnum >= 81 && IDnum <  97)classnum = 32;

        return classnum;
    }

    /// <summary>
    /// Turns a class number such as 21 into the label "2-1"; any other number gives an empty
    /// string.
    /// </summary>
    public string GetClassroomStringFromClassNum(int ClassNum){
        if(ClassNum ==  11)return "1-1";
        if(ClassNum ==  12)return "1-2";
        if(ClassNum ==  21)return "2-1";
        if(ClassNum ==  22)return "2-2";
        if(ClassNum ==  31)return "3-1";
        if(ClassNum ==  32)return "3-2";
        return string.Empty;
    }

    /// <summary>
    /// Rebuilds a student's school schedule after a wake-up and starts it; unlike SetAICor it takes
    /// the class from CharacterStatus.ClassRoom rather than from the ID.
    /// </summary>
    public void ReStartAI_School(GameObject obj){

        int classint = obj.GetComponent<CharacterStatus>().ClassRoom;

        CharacterAI_Set aiset;
        // Any ClassRoom value other than 11, 12, 21, 22 and 31 falls to the 3-2 set.
        if(classint ==  11){
            aiset = AISet1_1[SystemManager.Instance.week];
        }else if(classint ==  12){
            aiset = AISet1_2[SystemManager.Instance.week];
        }else if(classint ==  21){
            aiset = AISet2_1[SystemManager.Instance.week];
        }else if(classint ==  22){
            aiset = AISet2_2[SystemManager.Instance.week];
        }else if(classint ==  31){
            aiset = AISet3_1[SystemManager.Instance.week];
        }else{
            aiset = AISet3_2[SystemManager.Instance.week];
        }

        CharacterAI_Time ai = obj.GetComponent<CharacterAI_Time>();

        GotoSchoolAIset gotoAI = obj.GetComponent<GotoSchoolAIset>();
        // Same commute-then-class chain as in SetAICor, but the commute start time is picked here
        // instead of read from the commute set.
        if(gotoAI!=null && gotoAI.GotoSchoolAI != null && aiset.name.IndexOf("Yuenchi") == -1){
            ai.SetNextMove(gotoAI.GotoSchoolAI.GetNextMove());
            // The time depends on NowClass, not on this student's class: 32 gives 6:00, 31 6:10,
            // 22 6:20, 21 6:30, 12 6:40 and 11 keeps 7:20, so after all Start invokes have run
            // every restarted student gets 6:00.
            var time = new CharacterAI_Time.Times(7,20,0);//7:20
            //授業によって時間を変える(補正をかける) 今は最初のスケジュールしか考えていない
            if(NowClass == 32){
                time = new CharacterAI_Time.Times(6,0,0);//6:00
            }else if(NowClass == 31){
                time = new CharacterAI_Time.Times(6,10,0);//6:10
            }else if(NowClass == 22){
                time = new CharacterAI_Time.Times(6,20,0);//6:20
            }else if(NowClass == 21){
                time = new CharacterAI_Time.Times(6,30,0);//6:30
            }else if(NowClass == 12){
                time = new CharacterAI_Time.Times(6,40,0);//6:40
            }

            // The last commute move here runs from the chosen time to the first class move's begin
            // time, whereas SetAICor ends it at that move's end time.
            ai.SetTimeNextMove(ai.GetNextMoveCnt()-1,time,aiset.GetBeginTime(0));//なぜかエディタから設定できなかった 下のAddNextMove使うと上書きしてしまう
            ai.SetAddNextMove(aiset.GetNextMove());
        }else{
            // Without a commute set the class moves replace the list directly.
            ai.SetNextMove(aiset.GetNextMove());
        }

        // Unlike SetAICor, NowState is not reset before Next(true).
        obj.SetActive(true);
        ai.Next(true);
    }

    /// <summary>
    /// Moves one step toward fewer students, applies it at once and shows the resulting count.
    /// </summary>
    public void StudentsMinus(){
        // Enum order matters: a larger value means more hide-table rows are applied, so the next
        // value hides more students.
        NumberOfStudents++;
        // Stays at VeryLittle once the end is reached instead of wrapping.
        if(NumberOfStudents > HowMany.VeryLittle)NumberOfStudents = HowMany.VeryLittle;
        int count = SetNumberOfStudents(NumberOfStudents);
        textNumberOfStudents.text = "(" + count + ")";
    }
    /// <summary>
    /// Moves one step toward more students; at Max the step goes below 0 and is put back to Max, so
    /// it stops there.
    /// </summary>
    public void StudentsPlus(){
        NumberOfStudents--;
        if(NumberOfStudents < 0)NumberOfStudents = HowMany.Max;
        string many = string.Empty;

        int count = SetNumberOfStudents(NumberOfStudents);

        // The label gets a "Max" prefix only at the Max level.
        if(NumberOfStudents == 0)many = "Max" + many;
        textNumberOfStudents.text = many + "(" + count + ")";
    }

    /// <summary>
    /// Answers whether student slot i of the class classid should be shown at the given crowd
    /// level, by checking rows 0 through the level's number of that class's hide table.
    /// </summary>
    bool ShouldVisibleStudent(int i,int classid,HowMany howmany){
        
        //消すべきかどうか
        //それ以降なら消して無くなったらアクティブに
        //そもそもnullチェックしないといけないのは最大数が固定のため
        if(classid == 11){
            // A null slot is never shown; a classid other than the six classes skips every check
            // and returns true.
            if(Students1_1[i] == null)return false;
            // Every cell of each row is scanned, gaps included; -1 cells never equal i, so they
            // hide nobody.
            for(int j = 0; j <= (int)howmany; j++){
                for(int n = 0; n < Outc1_1.GetLength(1); n++){
                   if(i == Outc1_1[j,n])return false;
               }
            }
        }
        if(classid == 12){
            if(Students1_2[i] == null)return false;
            for(int j = 0; j <= (int)howmany; j++){
                for(int n = 0; n < Outc1_2.GetLength(1); n++){
                   if(i == Outc1_2[j,n])return false;
               }
            }
        }
        if(classid == 21){
            if(Students2_1[i] == null)return false;
            for(int j = 0; j <= (int)howmany; j++){
                for(int n = 0; n < Outc2_1.GetLength(1); n++){
                   if(i == Outc2_1[j,n])return false;
               }
            }
        }
        if(classid == 22){
            if(Students2_2[i] == null)return false;
            for(int j = 0; j <= (int)howmany; j++){
                for(int n = 0; n < Outc2_2.GetLength(1); n++){
                   if(i == Outc2_2[j,n])return false;
               }
            }
        }
        if(classid == 31){
            if(Students3_1[i] == null)return false;
            for(int j = 0; j <= (int)howmany; j++){
                for(int n = 0; n < Outc3_1.GetLength(1); n++){
                   if(i == Outc3_1[j,n])return false;
               }
            }
        }
        if(classid == 32){
            if(Students3_2[i] == null)return false;
            for(int j = 0; j <= (int)howmany; j++){
                for(int n = 0; n < Outc3_2.GetLength(1); n++){
                   if(i == Outc3_2[j,n])return false;
               }
            }
        }

        return true;
    }

    /// <summary>
    /// Recomputes the count for the current level without changing any student, then updates the
    /// label the same way StudentsPlus does.
    /// </summary>
    public void RefreshNumberOfStudents(){
        string many = string.Empty;
        // Run false means only the count is computed; no student's active state changes.
        int count = SetNumberOfStudents(NumberOfStudents, false);

        if(NumberOfStudents == 0)many = "Max" + many;
        textNumberOfStudents.text = many + "(" + count + ")";
    }

    /// <summary>
    /// Applies a crowd level to every class and returns how many present students the level allows;
    /// the count is of allowed students, not of those actually active, so it can differ from
    /// HowManyStudent.
    /// </summary>
    public int SetNumberOfStudents(HowMany howMany = HowMany.Max, bool Run = true){
    
        // For example, if 1-1 has 16 non-null slots, the Few level hides indices 14, 1 and 3 there
        // and adds 13 to this count.
        int count = 0;
    
        //全て表示しても少ない場合
        for(int i = 0; i < Students1_1.GetLength(0); i++){
            // Destroyed or empty slots are neither changed nor counted.
            if(Students1_1[i] == null)continue;
            bool isActive = true;
            // Same rule as ShouldVisibleStudent: an index found in any row up to the level is
            // hidden; the inner break leaves the row and the outer break leaves the search.
            for(int j = 0; j <= (int)howMany; j++){
                for(int n = 0; n < Outc1_1.GetLength(1); n++){
                   if(i == Outc1_1[j,n]){
                       isActive = false;
                       break;
                   }
               }
               if(!isActive)break;
            }
            // Only students whose active state differs from the target are touched, and only when
            // Run is true.
            if(Run && Students1_1[i].activeSelf != isActive){
                // Hiding always goes ahead, but a student is shown again only when its
                // CharacterAI's isSleepDiss is false.
                if(!isActive || !Students1_1[i].GetComponent<CharacterAI>().isSleepDiss){
                    Students1_1[i].SetActive(isActive);
                }
            }
            // Counted whenever the level allows it, even if the isSleepDiss check kept it hidden.
            if(isActive)count++;
        }
        for(int i = 0; i < Students1_2.GetLength(0); i++){
            if(Students1_2[i] == null)continue;
            bool isActive = true;
            for(int j = 0; j <= (int)howMany; j++){
                for(int n = 0; n < Outc1_2.GetLength(1); n++){
                   if(i == Outc1_2[j,n]){
                       isActive = false;
                       break;
                   }
               }
               if(!isActive)break;
            }
            if(Run && Students1_2[i].activeSelf != isActive){
                if(!isActive || !Students1_2[i].GetComponent<CharacterAI>().isSleepDiss){
                    Students1_2[i].SetActive(isActive);
                }
            }
            if(isActive)count++;
        }
        for(int i = 0; i < Students2_1.GetLength(0); i++){
            if(Students2_1[i] == null)continue;
            bool isActive = true;
            for(int j = 0; j <= (int)howMany; j++){
                for(int n = 0; n < Outc2_1.GetLength(1); n++){
                   if(i == Outc2_1[j,n]){
                       isActive = false;
                       break;
                   }
               }
               if(!isActive)break;
            }
            if(Run && Students2_1[i].activeSelf != isActive){
                if(!isActive || !Students2_1[i].GetComponent<CharacterAI>().isSleepDiss){
                    Students2_1[i].SetActive(isActive);
                }
            }
            if(isActive)count++;
        }
        for(int i = 0; i < Students2_2.GetLength(0); i++){
            if(Students2_2[i] == null)continue;
            bool isActive = true;
            for(int j = 0; j <= (int)howMany; j++){
                for(int n = 0; n < Outc2_2.GetLength(1); n++){
                   if(i == Outc2_2[j,n]){
                       isActive = false;
                       break;
                   }
               }
               if(!isActive)break;
            }
            if(Run && Students2_2[i].activeSelf != isActive){
                if(!isActive || !Students2_2[i].GetComponent<CharacterAI>().isSleepDiss){
                    Students2_2[i].SetActive(isActive);
                }
            }
            if(isActive)count++;
        }
        for(int i = 0; i < Students3_1.GetLength(0); i++){
            if(Students3_1[i] == null)continue;
            bool isActive = true;
            for(int j = 0; j <= (int)howMany; j++){
                for(int n = 0; n < Outc3_1.GetLength(1); n++){
                   if(i == Outc3_1[j,n]){
                       isActive = false;
                       break;
                   }
               }
               if(!isActive)break;
            }
            if(Run && Students3_1[i].activeSelf != isActive){
                if(!isActive || !Students3_1[i].GetComponent<CharacterAI>().isSleepDiss){
                    Students3_1[i].SetActive(isActive);
                }
            }
            if(isActive)count++;
        }
        for(int i = 0; i < Students3_2.GetLength(0); i++){
            if(Students3_2[i] == null)continue;
            bool isActive = true;
            for(int j = 0; j <= (int)howMany; j++){
                for(int n = 0; n < Outc3_2.GetLength(1); n++){
                   if(i == Outc3_2[j,n]){
                       isActive = false;
                       break;
                   }
               }
               if(!isActive)break;
            }
            if(Run && Students3_2[i].activeSelf != isActive){
                if(!isActive || !Students3_2[i].GetComponent<CharacterAI>().isSleepDiss){
                    Students3_2[i].SetActive(isActive);
                }
            }
            if(isActive)count++;
        }

        return count;
    }

    //生徒静的なことをやるときに使用
    public int HowManyStudent(){
        // Counts students that are present and active right now, so it reflects DestroyStudent,
        // sleeping students and the crowd level together.
        int count = 0;
        for(int i = 0; i < Students1_1.GetLength(0); i++){
            if(Students1_1[i] != null && Students1_1[i].activeSelf)count++;
        }
        for(int i = 0; i < Students1_2.GetLength(0); i++){
            if(Students1_2[i] != null && Students1_2[i].activeSelf)count++;
        }
        for(int i = 0; i < Students2_1.GetLength(0); i++){
            if(Students2_1[i] != null && Students2_1[i].activeSelf)count++;
        }
        for(int i = 0; i < Students2_2.GetLength(0); i++){
            if(Students2_2[i] != null && Students2_2[i].activeSelf)count++;
        }
        for(int i = 0; i < Students3_1.GetLength(0); i++){
            if(Students3_1[i] != null && Students3_1[i].activeSelf)count++;
        }
        for(int i = 0; i < Students3_2.GetLength(0); i++){
            if(Students3_2[i] != null && Students3_2[i].activeSelf)count++;
        }

        DebugLog("生徒数:"+count);
        // Overwrites the same label the crowd-level buttons write to.
        textNumberOfStudents.text = "(" + count + ")";

        return count;
    }

    /// <summary>
    /// Label shown next to the crowd-level buttons; every method that writes it needs it assigned.
    /// </summary>
    [SerializeField] private Text textNumberOfStudents;

    /// <summary>
    /// Calls to this method, including building the message, are removed by the compiler unless
    /// UNITY_EDITOR or DEVELOPMENT_BUILD is defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
    void DebugLog(object message){
        Debug.Log(message);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
    void DebugLogError(object message){
        Debug.LogError(message);
    }

    //=====================================================
    //キャラを描画しないモード

    public void SetAISkip(){

        // Goes through all six classes and the Teachers array and turns the view off for each
        // character whose render tracker reports it is not being rendered; characters without a
        // tracker, and rendered ones, are left alone, and nothing here turns a view back on.
        int arrayLen = Students1_1.GetLength(0);

        for(int i = 0; i < arrayLen; i++){
            if(Students1_1[i]==null)continue;
            // A missing tracker means the character's rendering state is unknown, so it is
            // skipped.
            if(Students1_1[i].GetComponent<CharacterStatus>().m_IsRendered == null)continue;
            if(Students1_1[i].GetComponent<CharacterStatus>().m_IsRendered._isRendered)continue;
            Students1_1[i].GetComponent<CharacterAI>().CharaView(false);
        }
        arrayLen = Students1_2.GetLength(0);
        for(int i = 0; i < arrayLen; i++){
            if(Students1_2[i]==null)continue;
            if(Students1_2[i].GetComponent<CharacterStatus>().m_IsRendered == null)continue;
            if(Students1_2[i].GetComponent<CharacterStatus>().m_IsRendered._isRendered)continue;
            Students1_2[i].GetComponent<CharacterAI>().CharaView(false);
        }
        arrayLen = Students2_1.GetLength(0);
        for(int i = 0; i < arrayLen; i++){
            if(Students2_1[i]==null)continue;
            if(Students2_1[i].GetComponent<CharacterStatus>().m_IsRendered == null)continue;
            if(Students2_1[i].GetComponent<CharacterStatus>().m_IsRendered._isRendered)continue;
            Students2_1[i].GetComponent<CharacterAI>().CharaView(false);
        }
        arrayLen = Students2_2.GetLength(0);
        for(int i = 0; i < arrayLen; i++){
            if(Students2_2[i]==null)continue;
            if(Students2_2[i].GetComponent<CharacterStatus>().m_IsRendered == null)continue;
            if(Students2_2[i].GetComponent<CharacterStatus>().m_IsRendered._isRendered)continue;
            Students2_2[i].GetComponent<CharacterAI>().CharaView(false);
        }
        arrayLen = Students3_1.GetLength(0);
        for(int i = 0; i < arrayLen; i++){
            if(Students3_1[i]==null)continue;
            if(Students3_1[i].GetComponent<CharacterStatus>().m_IsRendered == null)continue;
            if(Students3_1[i].GetComponent<CharacterStatus>().m_IsRendered._isRendered)continue;
            Students3_1[i].GetComponent<CharacterAI>().CharaView(false);
        }
        arrayLen = Students3_2.GetLength(0);
        for(int i = 0; i < arrayLen; i++){
            if(Students3_2[i]==null)continue;
            if(Students3_2[i].GetComponent<CharacterStatus>().m_IsRendered == null)continue;
            if(Students3_2[i].GetComponent<CharacterStatus>().m_IsRendered._isRendered)continue;
            Students3_2[i].GetComponent<CharacterAI>().CharaView(false);
        }

        // Only the nine teachers placed in Teachers by Start are covered; null slots are skipped.
        arrayLen = Teachers.GetLength(0);
        for(int i = 0; i < arrayLen; i++){
            if(Teachers[i]==null)continue;
            if(Teachers[i].GetComponent<CharacterStatus>().m_IsRendered == null)continue;
            if(Teachers[i].GetComponent<CharacterStatus>().m_IsRendered._isRendered)continue;
            Teachers[i].GetComponent<CharacterAI>().CharaView(false);
        }

    }
}
