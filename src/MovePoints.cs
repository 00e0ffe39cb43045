using UnityEngine;

/// <summary>
/// Holds point lists for a mover, with notes kept in Setumei.
/// </summary>
public class MovePoints : MonoBehaviour
{
    [Multiline]
    public string Setumei;
    public Transform[] MovePointCnct0;  //最初に移動するポイント 接続
    public Transform[] MovePoint;       //最初に移動するポイント
    public Transform[] MovePointCnct1;  //最終に移動するポイント 接続
}
