/*
 * Holds a character's schedule as an array of NextMove entries and applies them to the CharacterAI
 * on the same object. At Start, the array is replaced by the merged list from CharacterAI_Set when
 * that component is present. Each call to Next reads SystemManager's game time and decides whether
 * the entry at NowState may end. It then picks the first eligible entry, copies its settings into
 * CharacterAI and warps the character when needed. SetComplete, ResetState and the SetTime methods
 * edit the entries and NowState between calls.
 */
using UnityEngine;
using UnityEngine.AI;
using Opsive.ThirdPersonController;
using Sirenix.OdinInspector;
using DG.Tweening;
using System;

[DisallowMultipleComponent]
public class CharacterAI_Time : MonoBehaviour
{
    [MultilineAttribute]
    public string Setumei;
    [System.Serializable]
    public class NextMove
    {
        /// <summary>
        /// Inspector marker, set on the entry Next last applied and cleared on the one it replaces.
        /// </summary>
        [Sirenix.OdinInspector.GUIColorAttribute(0, 1, 1, 1)]
        public bool Run_______________________;


        /// <summary>
        /// Copies every setting except Complited, Run_______________________ and the two Times
        /// fields. PatrolPoint gets a new array holding the same transforms, so replacing an
        /// element in the copy leaves the source array alone. All other references, including
        /// Chatstrs and GameObjects, are shared, and nm.PatrolPoint must be non-null.
        /// </summary>
        public void DeepCopy(NextMove nm)
        {
            title = nm.title;
            StartPoint = nm.StartPoint;
            Skip = nm.Skip;
            CompliteNext = nm.CompliteNext;
            DontSkip = nm.DontSkip;
            Purpose = nm.Purpose;
            MoveMode = nm.MoveMode;
            nextPurpose = nm.nextPurpose;
            nextMoveMode = nm.nextMoveMode;
            actionMode = nm.actionMode;
            nextActionMode = nm.nextActionMode;
            Agent_Target = nm.Agent_Target;
            nextTarget = nm.nextTarget;
            Speed = nm.Speed;
            DefendHuman = nm.DefendHuman;
            DefendCharacter = nm.DefendCharacter;
            DefendPoint = nm.DefendPoint;
            Patrol = nm.Patrol;
            patrolMode = nm.patrolMode;
            PatrolLoop = nm.PatrolLoop;
            PatrolPoint = new Transform[nm.PatrolPoint.GetLength(0)];
            for (int i = 0; i < PatrolPoint.GetLength(0); i++)
            {
                PatrolPoint[i] = nm.PatrolPoint[i];
            }
            PatrolWait = nm.PatrolWait;
            SitEventObj = nm.SitEventObj;
            SleepEventObj = nm.SleepEventObj;
            Chatstrs = nm.Chatstrs;
            chatDistance = nm.chatDistance;
            GameObjects = nm.GameObjects;
            week = nm.week;
        }

        [Sirenix.OdinInspector.GUIColorAttribute(1, 0.5f, 0.8f, 1)]
        public string title = string.Empty;
        public bool Skip;
        public bool Complited;
        /// <summary>
        /// When true, an active entry inside its window holds until it is Complited or skipped;
        /// when false, it holds until its end time.
        /// </summary>
        public bool CompliteNext = true;
        /// <summary>
        /// Keeps a non-skip Next from leaving this entry until it is Complited, even past its end
        /// time.
        /// </summary>
        public bool DontSkip;
        public Transform StartPoint;
       
        public Week week;
        public Times BeginTimes;
        public Times EndTimes;
        private float BeginTime;
        private float EndTime;

        public CharacterAI.PurposeMode Purpose = CharacterAI.PurposeMode.Patroller;
        public CharacterAI.MoveMode MoveMode = CharacterAI.MoveMode.Goto;
        public CharacterAI.PurposeMode nextPurpose = CharacterAI.PurposeMode.None;
        public CharacterAI.MoveMode nextMoveMode = CharacterAI.MoveMode.None;
        public CharacterAI.ActionMode actionMode = CharacterAI.ActionMode.None;
        public CharacterAI.ActionMode nextActionMode = CharacterAI.ActionMode.None;
        public SitObject SitEventObj;
        public SleepObject SleepEventObj;
        public Transform Agent_Target;
        public Transform nextTarget;
        public float Speed = 0.5f;
        public bool DefendHuman;
        public GameObject DefendCharacter;
        public Transform DefendPoint;
        public bool Patrol;
        public bool PatrolLoop;
        public CharacterAI.PatrolMode patrolMode;
        public Transform[] PatrolPoint;
        public float PatrolWait;


        public GameObject[] GameObjects;
        public string[] Chatstrs;
        public float chatDistance = 4;
    }

    [System.Serializable]
    public class Week
    {
        /// <summary>
        /// Day 0 is Sunday through 6 for Saturday; values outside 0 to 6 give false.
        /// </summary>
        public bool WeekHit(int wk)
        {
            if (wk == 0)
            {
                if (Sun) return true;
            }
            if (wk == 1)
            {
                if (Mon) return true;
            }
            if (wk == 2)
            {
                if (Tue) return true;
            }
            if (wk == 3)
            {
                if (Wed) return true;
            }
            if (wk == 4)
            {
                if (Thu) return true;
            }
            if (wk == 5)
            {
                if (Fri) return true;
            }
            if (wk == 6)
            {
                if (Sat) return true;
            }
            return false;
        }
        /// <summary>
        /// By default every day except Sunday is allowed.
        /// </summary>
        public bool Sun = false;
        public bool Mon = true;
        public bool Tue = true;
        public bool Wed = true;
        public bool Thu = true;
        public bool Fri = true;
        public bool Sat = true;
    }
    [System.Serializable]
    [InlinePropertyAttribute(LabelWidth = 12)]
    public class Times
    {
        [HideLabel]
        [HorizontalGroup("groupA", 50, 0, 0, 0)]
        public int Hour;
        [HideLabel]
        [HorizontalGroup("groupA", 50, 0, 0, 0)]
        public int Minute;
        [HideLabel]
        [HorizontalGroup("groupA", 50, 0, 0, 0)]
        public int Second;

        public Times(int mHour, int mMinute, int mSecond)
        {
            Hour = mHour;
            Minute = mMinute;
            Second = mSecond;
        }
        /// <summary>
        /// Seconds since midnight, compared with SystemManager.GameTime in Next. Example: 8:30:15
        /// gives 8*3600 + 30*60 + 15 = 30615.
        /// </summary>
        public float Getfloat()
        {
            return Hour * 60 * 60 + (Minute) * 60 + (Second);
        }
    }

    [SerializeField]
    private CharacterAI m_CharaAI;

    [SerializeField]
    [ListDrawerSettings(ShowIndexLabels = true, ShowItemCount = true)]
    private NextMove[] nextMove;

    private CharacterAI_Set m_CharacterAI_Set;
    int cnt = 0;
    private void Awake()
    {
        m_CharaAI = this.GetComponent<CharacterAI>();
        m_CharacterAI_Set = this.GetComponent<CharacterAI_Set>();
    }

    /// <summary>
    /// When a CharacterAI_Set is present, the authored entries are replaced by its merged copies.
    /// </summary>
    void Start()
    {
        if (m_CharacterAI_Set != null)
        {
            nextMove = m_CharacterAI_Set.GetNextMove();
        }
    }

    /// <summary>
    /// Returns the live array, not a copy; CharacterAI_Set.GetNextMove relies on this when it sets
    /// Skip on source entries.
    /// </summary>
    public NextMove[] GetNextMove()
    {
        return nextMove;
    }
    public int GetNextMoveCnt()
    {
        return nextMove.GetLength(0);
    }
    public void SetNextMove(NextMove[] nextMoves)
    {
        nextMove = nextMoves;
    }

    /// <summary>
    /// nextMove must be non-null; the result is a new array with the existing entries first.
    /// </summary>
    public void SetAddNextMove(NextMove[] nextMoves)
    {
        //今あるnextmoveにnextMovesを足す
        nextMove = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(nextMove, nextMoves));
    }

    //Falseでスキップ中
    public bool Next(bool CompleteSkip)
    {
        // Returns true only when a normal call applies a new entry; a CompleteSkip call that
        // applies the first entry while NowState is -1 returns false. Example: with CompleteSkip
        // false and the current entry inside its window and not Complited, the first check returns
        // false and nothing changes.
        cnt++;
        if (m_CharaAI == null)
        {
            return false;
        }
        // Game time in seconds, compared with Times.Getfloat values.
        float mm = SystemManager.Instance.GameTime;

        //NextMoveが設定されていないならFalseを（スキップじゃないときは抜ける）
        if (nextMove == null || nextMove.GetLength(0) <= 0)
        {
            return false;
        }

        // A NowState past the last entry stops the schedule.
        if (nextMove.GetLength(0) - 1 < NowState)
        {
            return false;
        }

        //終了時間になったら次に行く
        if (NowState >= 0)
        {
            // Begin and end are both inclusive in this check. On a CompleteSkip call, the entry is
            // marked Skip so the scan below only records its room.
            if (nextMove[NowState].CompliteNext == true
                && nextMove[NowState].Complited == false
                && nextMove[NowState].BeginTimes.Getfloat() <= mm
                && nextMove[NowState].EndTimes.Getfloat() >= mm)
            {
                //CompleteSkipが立っていない
                if (!CompleteSkip)
                {
                    return false;
                }
                else
                {
                    nextMove[NowState].Skip = true;
                    //Trueだから行く
                }
            }

            //五時間以上のものは終わったら次に行く
            //5時間以下のものは終了時間よりスキップになった場合もいどうする
            if (CompleteSkip == false
                && nextMove[NowState].CompliteNext == false
                && nextMove[NowState].BeginTimes.Getfloat() <= mm
                && nextMove[NowState].EndTimes.Getfloat() > mm)
            {
                //終わっていないなら抜ける
                return false;
            }

            //DonSkipがTRUEのときにCompleteSkipがFALSEで来てしまったら終わるまで待つ
            if (nextMove[NowState].DontSkip
                && !CompleteSkip
                && !nextMove[NowState].Complited)
            {
                // Reached only for DontSkip entries that are not Complited on a non-skip call,
                // whatever the time.
                if (nextMove[NowState].DontSkip)
                {
                    return false;
                }
            }




        }

        // Scans from index 0 on every call, so the earliest eligible entry wins regardless of
        // NowState.
        for (int i = 0; i < nextMove.GetLength(0); i++)
        {
            if (nextMove[i].Skip)
            {
                // Every Room value whose name appears in the title after its first character is
                // assigned in turn, so the last such value in enum order remains.
                foreach (CharacterAI.Room r in Enum.GetValues(typeof(CharacterAI.Room)))
                {
                    if (nextMove[i].title.IndexOf(r.ToString()) > 0)
                    {
                        m_CharaAI.isRoom = r;
                    }

                }


            }
            else
            {

                // An entry is eligible when begin <= time < end, it is not Complited and it is not
                // already current. Example: at 9:45, an entry spanning 9:00–10:00 qualifies, while
                // one ending at 9:45 does not.
                if (nextMove[i].BeginTimes.Getfloat() <= mm
                    && nextMove[i].EndTimes.Getfloat() > mm
                    && nextMove[i].Complited == false
                    && NowState != i
                    )//NowStateのすすむ先が決まる
                {
                    nextMove[i].Run_______________________ = true; //実行中の目印
                    if(NowState >= 0)
                        nextMove[NowState].Run_______________________ = false;

                    // Null targets, defend settings and patrol points keep CharacterAI's previous
                    // values; the other fields are overwritten.
                    m_CharaAI.AItitle = nextMove[i].title;
                    m_CharaAI.isPurposeMode = nextMove[i].Purpose;
                    m_CharaAI.ChangeMoveMode(nextMove[i].MoveMode);
                    m_CharaAI.nextPurposeMode = nextMove[i].nextPurpose;
                    m_CharaAI.nextMoveMode = nextMove[i].nextMoveMode;
                    m_CharaAI.isActionMode = nextMove[i].actionMode;
                    m_CharaAI.nextActionMode = nextMove[i].nextActionMode;
                    if (nextMove[i].Agent_Target != null)
                        m_CharaAI.Agent_Target = nextMove[i].Agent_Target;
                    if (nextMove[i].nextTarget != null)
                        m_CharaAI.nextTarget = nextMove[i].nextTarget;
                    m_CharaAI.Speed = nextMove[i].Speed;
                    m_CharaAI.DefendHuman = nextMove[i].DefendHuman;
                    if (nextMove[i].DefendCharacter != null)
                        m_CharaAI.DefendCharacter = nextMove[i].DefendCharacter;
                    if (nextMove[i].DefendPoint != null)
                        m_CharaAI.DefendPoint = nextMove[i].DefendPoint;
                    m_CharaAI.Patrol = nextMove[i].Patrol;
                    m_CharaAI.PatrolLoop = nextMove[i].PatrolLoop;
                    m_CharaAI.isPatrolMode = nextMove[i].patrolMode;

                    if (nextMove[i].PatrolPoint != null)
                    {
                        m_CharaAI.PatrolPoint = nextMove[i].PatrolPoint;
                    }
                    m_CharaAI.PatrolWait = nextMove[i].PatrolWait;

                    m_CharaAI.SitEventObj = nextMove[i].SitEventObj;
                    m_CharaAI.SleepEventObj = nextMove[i].SleepEventObj;
                    // Chat settings change only when the entry lists chat strings; ChatCnt is
                    // reset below in both cases.
                    if (nextMove[i].Chatstrs.GetLength(0) > 0)
                    {
                        m_CharaAI.chatstr = nextMove[i].Chatstrs;
                        m_CharaAI.ChatCnt = 0;
                        m_CharaAI.chatDistance = nextMove[i].chatDistance;
                    }
                    m_CharaAI.GameObjects = nextMove[i].GameObjects;
                    m_CharaAI.ResetPatrol();
                    m_CharaAI.ChatCnt = 0;

                    bool isWarped = false;
                    if(nextMove[i].StartPoint != null)
                    {
                        // sqrMagnitude > 1 means more than one unit away; a closer character is
                        // not moved.
                        if((transform.position - nextMove[i].StartPoint.position).sqrMagnitude > 1)
                        {
                            transform.position = nextMove[i].StartPoint.position;
                            transform.rotation = nextMove[i].StartPoint.rotation;
                            isWarped = true;
                        }
                    }

                    // Without a StartPoint warp, a skip places the character where the entry would
                    // have led. That is the first patrol point, or for Idle, Action or SitMySeat
                    // the end of an earlier entry.
                    if (CompleteSkip == true && !isWarped)
                    {
                        m_CharaAI.SitDisableColFlag = false;

                        if (m_CharaAI.Patrol == true && m_CharaAI.PatrolPoint != null && m_CharaAI.PatrolPoint.GetLength(0) > 0 && m_CharaAI.PatrolPoint[0] != null)
                        {
                            m_CharaAI.transform.position = m_CharaAI.PatrolPoint[0].position;
                            m_CharaAI.transform.rotation = m_CharaAI.PatrolPoint[0].rotation;
                            NavMeshAgent m_NavMeshController = GetComponent<NavMeshAgent>();
                            // Turning off updatePosition and setting nextPosition keeps the
                            // NavMeshAgent's simulated position on the teleported transform, and
                            // zero velocity drops leftover movement.
                            m_NavMeshController.updatePosition = false;
                            m_NavMeshController.nextPosition = m_CharaAI.transform.position;
                            m_NavMeshController.velocity = Vector3.zero;
                            m_CharaAI.TrmHosei();
                        }
                        else //座るの場合、次に「番号に「Sit」と記載されている(座る)」を探す
                        {
                            if (m_CharaAI.isMoveMode == CharacterAI.MoveMode.Idle || m_CharaAI.isMoveMode == CharacterAI.MoveMode.Action || m_CharaAI.isMoveMode == CharacterAI.MoveMode.SitMySeat)
                            {
                                // Walks back from i - 1 to 0 and stops at the first entry whose
                                // title contains "Sit" or that patrols.
                                for (int j = i; j > 0;)
                                {
                                    //次の次から見て何かが起こるはずなので+1続けるのと同様で-1から見る
                                    j--;

                                    if (nextMove[j].title.IndexOf("Sit") >= 0)
                                    {
                                        // Sits only if a seat is known and the sit ability is not
                                        // already active.
                                        if (m_CharaAI.m_SittingSeat != null && !m_CharaAI.m_Sit.IsActive)
                                        {
                                            transform.position = m_CharaAI.m_SittingSeat.transform.position;
                                            m_CharaAI.m_Sit.StartAbility();
                                        }
                                        break;
                                    }
                                    else if (nextMove[j].Patrol == true && nextMove[j].PatrolPoint.GetLength(0) > 0 && nextMove[j].PatrolPoint[nextMove[j].PatrolPoint.GetLength(0) - 1] != null)
                                    {
                                        // The last patrol point of that earlier entry is where it
                                        // would have ended.
                                        Vector3 v = nextMove[j].PatrolPoint[nextMove[j].PatrolPoint.GetLength(0) - 1].position;
                                        Quaternion q = nextMove[j].PatrolPoint[nextMove[j].PatrolPoint.GetLength(0) - 1].rotation;

                                        transform.position = v;
                                        transform.rotation = q;
                                        NavMeshAgent m_NavMeshController = GetComponent<NavMeshAgent>();
                                        m_NavMeshController.updatePosition = false;
                                        m_NavMeshController.nextPosition = transform.position;
                                        m_NavMeshController.velocity = Vector3.zero;
                                        m_CharaAI.TrmHosei();
                                        break;
                                    }
                                }
                            }



                        }



                        m_CharaAI.ResetCloth();
                    }



                    m_CharaAI.WillDestroyObjReset();

                    m_CharaAI.GetComponent<RigidbodyCharacterController>().TryStopGenericAnime();
                    // The first skip-driven application sets NowState but returns false.
                    if (CompleteSkip == true && NowState == -1)
                    {
                        NowState = i;
                        return false;
                    }
                    NowState = i;
                    return true;


                }
            }

        }
        return false;
    }

    /// <summary>
    /// pi indexes nextMove directly and must be a valid index.
    /// </summary>
    public Transform[] GetPatrolPoint(int pi)
    {
        return nextMove[pi].PatrolPoint;
    }

    /// <summary>
    /// With no current entry, this falls back to GetNowState, which returns 0 when nothing is
    /// Complited, so entry 0 is the one marked.
    /// </summary>
    public void SetComplete()
    {
        if (NowState == -1)
        {
            NowState = GetNowState();
        }

        if (nextMove == null || nextMove.GetLength(0) <= 0)
             return;

        nextMove[NowState].Complited = true;
 
    }

    /// <summary>
    /// Copies the arguments once, so every entry shares the same new bt and et objects, separate
    /// from the caller's.
    /// </summary>
    public void SetTime(Times BeginTime, Times EndTime)
    {
        Times bt = new Times(BeginTime.Hour, BeginTime.Minute, BeginTime.Second);
        Times et = new Times(EndTime.Hour, EndTime.Minute, EndTime.Second);

        for (int i = 0; i < nextMove.GetLength(0); i++)
        {
            nextMove[i].BeginTimes = bt;
            nextMove[i].EndTimes = et;
        }
    }

    /// <summary>
    /// Copies Complited by index; nextMove must have at least nm.Length entries.
    /// </summary>
    public void CopyCompleted(NextMove[] nm)
    {
        for (int i = 0; i < nm.GetLength(0); i++)
        {
            nextMove[i].Complited = nm[i].Complited;
        }
    }


    //編集用にコピーしあったラ持ってくるように
    public int GetNowState()
    {
        // Returns the index of the last Complited entry, or 0 when none is Complited or nextMove
        // is null. Example: Complited at 0 and 2 gives 2.
        int num = 0;
        if (nextMove == null)
        {
            return num;
        }

        for (int i = 0; i < nextMove.GetLength(0); i++)
        {
            if (nextMove.GetLength(0) < i)
            {
                return -1;
            }

            if (nextMove[i].Complited == true)
            {
                num = i;
            }
        }


        return num;
    }

    public string GetAITitle(int ti)
    {
        return nextMove[ti].title;
    }

    /// <summary>
    /// Works like SetTime for a single entry; State must index nextMove.
    /// </summary>
    public void SetTimeNextMove(int State, Times BeginTime, Times EndTime)
    {
        Times bt = new Times(BeginTime.Hour, BeginTime.Minute, BeginTime.Second);
        Times et = new Times(EndTime.Hour, EndTime.Minute, EndTime.Second);

        nextMove[State].BeginTimes = bt;
        nextMove[State].EndTimes = et;


    }
    /// <summary>
    /// Clears progress on every entry and returns NowState to -1, so the next call to Next starts
    /// as if nothing had run.
    /// </summary>
    public void ResetState()
    {
        for (int i = 0; i < nextMove.GetLength(0); i++)
        {
            nextMove[i].Complited = false;
            nextMove[i].Skip = false;
        }
        NowState = -1;
    }

    /// <summary>
    /// MemberwiseClone is shallow: the clone shares the nextMove array and its entries with this
    /// component.
    /// </summary>
    public CharacterAI_Time Clone()
    {
        return (CharacterAI_Time)this.MemberwiseClone();
    }

    /// <summary>
    /// Index of the entry last applied by Next, or -1 when none has been; Next and SetComplete read
    /// it.
    /// </summary>
    public int NowState = -1;
    [System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")] //リリース時には削除される
    private void DebugLog(object message)
    {
        Debug.Log(message);
    }
    [System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")] //リリース時には削除される
    private void DebugLogError(object message)
    {
        Debug.LogError(message);
    }
}
