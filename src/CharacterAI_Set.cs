/*
 * Builds one merged schedule for a character from several CharacterAI_Time components listed in
 * the inspector. GetNextMove counts the entries of every listed component, then copies each entry
 * into a fresh array. When the extension's begin and end times differ, it stamps them onto the
 * copy, and it carries the extension's Skip flag across. For objects whose name contains "Sensei",
 * it tracks a room number parsed by GetClassRoomNum and swaps "Kyodan" transforms for matching
 * AI_MovePointManager slots through KyodanReplace. The time getters read the per-extension times
 * by index.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[DisallowMultipleComponent]
public class CharacterAI_Set : MonoBehaviour
{
    [MultilineAttribute]
    public string Setumei;
    public string title;

    /// <summary>
    /// One schedule block: a CharacterAI_Time component plus the time window and skip flag that
    /// override its entries when merged.
    /// </summary>
    [System.Serializable]
    public class CharacterAI_TimeExt {

        /// <summary>
        /// When true, every entry taken from AItime is marked Skip, both in the merged copy and in
        /// the source component's own array.
        /// </summary>
        public bool Skip = false;
        /// <summary>
        /// Begin and end reach the copies only when they differ; equal values leave each entry's
        /// own times in place.
        /// </summary>
        public CharacterAI_Time.Times BeginTimeE;
        public CharacterAI_Time.Times EndTimeE;
        public CharacterAI_Time AItime;

    }

    /// <summary>
    /// Processed in index order; the first element whose AItime is null ends the list, and later
    /// elements are ignored.
    /// </summary>
    [ListDrawerSettings(ShowIndexLabels = true, ShowItemCount = true)]
    public CharacterAI_TimeExt[] AItime;

    private CharacterAI.Place Place;
    /// <summary>
    /// Returns new NextMove objects, so later edits to the result leave the source entries alone,
    /// apart from the Skip flag written below. CharacterAI_Time.Start calls this when both
    /// components sit on the same object.
    /// </summary>
    public CharacterAI_Time.NextMove[] GetNextMove()
    {

        // This first pass sizes the result, so it must stop at the same null element as the second
        // pass or the two counts disagree.
        int NextMoveCnt = 0;
        for (int i = 0; i < AItime.GetLength(0); i++)
        {
            if (AItime[i].AItime == null)
            {
                break;
            }
            NextMoveCnt += AItime[i].AItime.GetNextMoveCnt();
        }

        //日時によって変化する場合があるためコピーして値を書き換える
        bool isSensei = false;
        if (this.name.IndexOf("Sensei") >= 0) { isSensei = true; } //先生はNextMoveの日時が書き換わる

        int ClassRoomNum = 0;//現在の教室ナンバー
        CharacterAI_Time.NextMove[] copys = new CharacterAI_Time.NextMove[NextMoveCnt];
        int copysCnt = 0;
        for (int j = 0; j < AItime.GetLength(0); j++)
        {
            if (AItime[j].AItime == null)
            {
                break;
            }
            // This is the source component's live array, not a copy.
            CharacterAI_Time.NextMove[] nms = AItime[j].AItime.GetNextMove();
            for (int k = 0; k < nms.GetLength(0); k++)
            {

                // Writes into the source entry before copying, so DeepCopy carries the flag and
                // the source component sees it too.
                if (AItime[j].Skip)
                {
                    nms[k].Skip = true;  //BeginTime，Endtimeが同じ場合、スキップ（拡張分のスキップ）
                }

                copys[copysCnt] = new CharacterAI_Time.NextMove();
                copys[copysCnt].DeepCopy(nms[k]);

                if (AItime[j].BeginTimeE != AItime[j].EndTimeE)//日時更新がある場合のみ変更
                {
                    // The copy holds a reference to the extension's Times object, so all copies
                    // from one block share that object.
                    copys[copysCnt].BeginTimes = AItime[j].BeginTimeE;
                    copys[copysCnt].EndTimes = AItime[j].EndTimeE;
                }
                if (isSensei)//先生の場合
                {
                    // ClassRoomNum persists across entries and blocks, so a later Begin_Teach
                    // entry uses the last room found here. Example: the title "Goto_2_1" gives 21.
                    if (copys[copysCnt].title.IndexOf("Goto_") >= 0)//先生の場合、教室を記録する
                    {
                       //通常運転中ならば検知しないのでTimeに記載
                       //演習運転中は前のノードで検知しているのでそれを見ているのでここは検知しない
                        ClassRoomNum = GetClassRoomNum(copys[copysCnt].title);
                    }
                    if (copys[copysCnt].title.IndexOf("Begin_Teach") >= 0)//先生の場合、集団の場合、NextMove（演習中ならば）内の集団変数がないので直前の教室数と上書きする
                    {

                        bool IsOverRide = false;
                        bool IsKyodanSensei = false;
                        bool IsKyodanAgent_Target = false;
                        bool IsKyodanNext = false;
                        bool IsKyodanPatrol = false;

                        // Each Kyodan field is flagged on its own, so below only the flagged
                        // fields are replaced.
                        if (copys[copysCnt].StartPoint != null && copys[copysCnt].StartPoint.name.IndexOf("Kyodan") >= 0)
                        {
                            IsOverRide = true;
                            IsKyodanSensei = true;
                        }

                        if (copys[copysCnt].Agent_Target != null && copys[copysCnt].Agent_Target.name.IndexOf("Kyodan") >= 0)
                        {
                            IsOverRide = true;
                            IsKyodanAgent_Target = true;
                        }
                        if (copys[copysCnt].nextTarget != null && copys[copysCnt].nextTarget.name.IndexOf("Kyodan") >= 0)
                        {
                            IsOverRide = true;
                            IsKyodanNext = true;
                        }
                        // A patrol point counts only when "Kyodan" appears after the first
                        // character of its name.
                        if (copys[copysCnt].PatrolPoint != null && copys[copysCnt].PatrolPoint.GetLength(0) > 0)
                        {
                            for (int i = 0; i < copys[copysCnt].PatrolPoint.GetLength(0); i++)
                            {
                                if (copys[copysCnt].PatrolPoint[i].name.IndexOf("Kyodan") > 0)
                                {
                                    IsOverRide = true;
                                    IsKyodanPatrol = true;
                                    break;
                                }
                            }
                        }


                        // Room lookup order: the previous merged entry's second patrol point,
                        // otherwise the previous block's component name. The else branch also runs
                        // when a previous entry exists but has fewer than two patrol points. A
                        // result of 0 keeps the current room number.
                        if (IsOverRide)
                        {


                            //直前のPatroolPointあたり
                            if (copysCnt - 1 >= 0 && copys[copysCnt - 1].PatrolPoint != null && copys[copysCnt - 1].PatrolPoint.GetLength(0) > 1)
                            {
                                // copys[copysCnt - 1] may come from the previous block, since
                                // copysCnt runs across all blocks.
                                int bnum = GetClassRoomNum(copys[copysCnt - 1].PatrolPoint[1].name);
                                if (bnum != 0)
                                {
                                    ClassRoomNum = bnum;
                                }
                            }
                            else if (j - 1 >= 0) //本当の直前でしか更新されていないなら、通常運転中だったので、CharacterAIを探す
                            {
                                int bnum = GetClassRoomNum(AItime[j - 1].AItime.name);//通常移動の場合、名前に数字が含まれているのでそこから取る
                                if (bnum != 0)
                                {
                                    ClassRoomNum = bnum;
                                }

                            }

                            // While no room is known, the Kyodan transforms stay as authored.
                            if (ClassRoomNum != 0)
                            {
                                if (IsKyodanSensei)
                                {
                                    copys[copysCnt].StartPoint = KyodanReplace(copys[copysCnt].StartPoint, ClassRoomNum);
                                }

                                if (IsKyodanAgent_Target)
                                {
                                    copys[copysCnt].Agent_Target = KyodanReplace(copys[copysCnt].Agent_Target, ClassRoomNum);
                                }

                                if (IsKyodanNext)
                                {
                                    copys[copysCnt].nextTarget = KyodanReplace(copys[copysCnt].nextTarget, ClassRoomNum);
                                }

                                if (IsKyodanPatrol)
                                {
                                    for (int i = 0; i < copys[copysCnt].PatrolPoint.GetLength(0); i++)
                                    {
                                        if (copys[copysCnt].PatrolPoint[i].name.IndexOf("Kyodan") > 0)
                                        {
                                            copys[copysCnt].PatrolPoint[i] = KyodanReplace(copys[copysCnt].PatrolPoint[i], ClassRoomNum);
                                        }
                                    }
                                }

                            }

                        }
                    }
                }

                copysCnt++;

            }
        }
        return copys;
    }
    /// <summary>
    /// Maps a Kyodan transform to the slot for room num: the tens digit picks the KyodanPos element
    /// and the ones digit picks trm. Example: a name containing "KyodanL" with num 21 returns
    /// KyodanPosL[2].trm[1]. The groups are checked in the order C, L, R, Rotate, so the first
    /// matching name wins. trm must not be null.
    /// </summary>
    private Transform KyodanReplace(Transform trm, int num)
    {
        if (trm.name.IndexOf("KyodanC") >= 0)  //中央
        {
            if (num == 11)
            {
                return AI_MovePointManager.Instance.KyodanPosC[1].trm[1];
            }
            if (num == 12)
            {
                return AI_MovePointManager.Instance.KyodanPosC[1].trm[2];
            }
            if (num == 21)
            {
                return AI_MovePointManager.Instance.KyodanPosC[2].trm[1];
            }
            if (num == 22)
            {
                return AI_MovePointManager.Instance.KyodanPosC[2].trm[2];
            }
            if (num == 31)
            {
                return AI_MovePointManager.Instance.KyodanPosC[3].trm[1];
            }
            if (num == 32)
            {
                return AI_MovePointManager.Instance.KyodanPosC[3].trm[2];
            }
        }
        if (trm.name.IndexOf("KyodanL") >= 0)  //左側
        {
            if (num == 11)
            {
                return AI_MovePointManager.Instance.KyodanPosL[1].trm[1];
            }
            if (num == 12)
            {
                return AI_MovePointManager.Instance.KyodanPosL[1].trm[2];
            }
            if (num == 21)
            {
                return AI_MovePointManager.Instance.KyodanPosL[2].trm[1];
            }
            if (num == 22)
            {
                return AI_MovePointManager.Instance.KyodanPosL[2].trm[2];
            }
            if (num == 31)
            {
                return AI_MovePointManager.Instance.KyodanPosL[3].trm[1];
            }
            if (num == 32)
            {
                return AI_MovePointManager.Instance.KyodanPosL[3].trm[2];
            }
        }
        if (trm.name.IndexOf("KyodanR") >= 0)  //右側
        {
            if (num == 11)
            {
                return AI_MovePointManager.Instance.KyodanPosR[1].trm[1];
            }
            if (num == 12)
            {
                return AI_MovePointManager.Instance.KyodanPosR[1].trm[2];
            }
            if (num == 21)
            {
                return AI_MovePointManager.Instance.KyodanPosR[2].trm[1];
            }
            if (num == 22)
            {
                return AI_MovePointManager.Instance.KyodanPosR[2].trm[2];
            }
            if (num == 31)
            {
                return AI_MovePointManager.Instance.KyodanPosR[3].trm[1];
            }
            if (num == 32)
            {
                return AI_MovePointManager.Instance.KyodanPosR[3].trm[2];
            }
        }

        if (trm.name.IndexOf("Rotate") >= 0 && trm.name.IndexOf("Kyodan") >= 0)  //回転
        {
            if (num == 11)
            {
                return AI_MovePointManager.Instance.KyodanPosRotate[1].trm[1];
            }
            if (num == 12)
            {
                return AI_MovePointManager.Instance.KyodanPosRotate[1].trm[2];
            }
            if (num == 21)
            {
                return AI_MovePointManager.Instance.KyodanPosRotate[2].trm[1];
            }
            if (num == 22)
            {
                return AI_MovePointManager.Instance.KyodanPosRotate[2].trm[2];
            }
            if (num == 31)
            {
                return AI_MovePointManager.Instance.KyodanPosRotate[3].trm[1];
            }
            if (num == 32)
            {
                return AI_MovePointManager.Instance.KyodanPosRotate[3].trm[2];
            }
        }
        // Any num other than 11, 12, 21, 22, 31 or 32, or a name matching none of the groups,
        // returns the input transform unchanged.
        return trm;
    }


    /// <summary>
    /// Returns a room number for the first of "1_1", "1_2", "2_1", "2_2", "3_1", "3_2" found in
    /// str, tested in that order, or 0. A match at index 0 is not counted, so "2_1X" gives 0 while
    /// "Goto_2_1" gives 21. "Goto_2_1_2" gives 12 because "1_2" is tested first.
    /// </summary>
    public int GetClassRoomNum(string str)
    {
        int num = 0;
        if (str.IndexOf("1_1") > 0)
        {
            num = 11;

        }
        else if (str.IndexOf("1_2") > 0)
        {
            num = 12;
        }
        else if (str.IndexOf("2_1") > 0)
        {
            num = 21;
        }
        else if (str.IndexOf("2_2") > 0)
        {
            num = 22;
        }
        else if (str.IndexOf("3_1") > 0)
        {
            num = 31;
        }
        else if (str.IndexOf("3_2") > 0)
        {
            num = 32;
        }
        return num;

    }




    /// <summary>
    /// State indexes the AItime extensions, not the merged entries, and must be in range.
    /// </summary>
    public CharacterAI_Time.Times GetBeginTime(int State)
    {
        return AItime[State].BeginTimeE;
    }
    public CharacterAI_Time.Times GetEndTime(int State)
    {
        return AItime[State].EndTimeE;
    }
    public CharacterAI_Time.Times GetBeginTimeM(int State)//移動が始まるのは開始時間の1秒後なので
    {
        //先生が集団移動し、生徒が追いかける場合、先生と生徒で「明示的に集団が指定された」位置が違うため、直前の先生のPatrolPointの数で先生と生徒の集団の位置を判定しているが、先生と生徒で移動開始時間が違うと、直前の先生のPatrolPointのアップデートが遅れる。なので、生徒だけ移動開始時間を1秒早くする
        CharacterAI_Time.Times BaseTime = AItime[State].BeginTimeE;
        // A new Times is returned, so the stored value is untouched. Example: 8:30:15 becomes
        // 8:30:14, and 8:30:00 borrows a minute to become 8:29:59.
        CharacterAI_Time.Times EditTime = new CharacterAI_Time.Times(BaseTime.Hour, BaseTime.Minute, BaseTime.Second);
        if (EditTime.Second > 0)
        {
            EditTime.Second--;

        }
        else
        {
            EditTime.Minute--;
            EditTime.Second = 59;
        }
        return EditTime;
    }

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
