/*
 * Holds talk strings set in the Inspector, compliment and belittle lists plus single money and
 * confession lines, and publishes itself as the static Instance in Awake.
 */
using UnityEngine;

/// <summary>
/// トークの種類管理クラス
/// </summary>
public class TalkListManager : MonoBehaviour
{
    public static TalkListManager Instance;
    [SerializeField]

    private string[] Compliment;        //褒め言葉用
    [SerializeField]
    private string[] Belittle;          //なじる用
    [SerializeField]
    private string GivemeMoney;        //お金
    [SerializeField]
    private string Confess;            //告白

    private void Awake()
    {
        Instance = this;
    }
}
