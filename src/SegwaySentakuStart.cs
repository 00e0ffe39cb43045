/*
 * Handles the answer to a choice. EventSentakuSet stores the chosen value. A value of 0 resets the
 * chat fields and re-enables the control canvas through SystemManager, and a value of 1 starts the
 * game via SyogaibutuManager. Other values are stored but trigger nothing.
 */
using UnityEngine;
using ControlFreak2;
using Sirenix.OdinInspector;
using DG.Tweening;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// セグウェイ選択肢
/// </summary>
public class SegwaySentakuStart : MonoBehaviour
{
    ChatEvent m_ChatEvent;
    CharacterStatus m_CharacterStatus;

    string str = string.Empty;
    public int isEventSentaku = 0; // 話しかけ中の班長の選択派生
    public float EventFrame = 0f; // チャットフレーム

    public int frame = 0; // 重複防止

    int rnd = 0; // ランダム

    void Start()
    {
        m_ChatEvent = GetComponent<ChatEvent>();
        m_CharacterStatus = GetComponent<CharacterStatus>();
    }
    public void EventSentakuSet(int Sentaku)
    {
        isEventSentaku = Sentaku;

        // The checks are separate ifs, but 0 and 1 exclude each other, so at most one branch runs.
        if( isEventSentaku == 0)
        {
            SentakuClose();
        }

        if(isEventSentaku == 1)
        {
            SyogaibutuManager.Instance.GameStart();
        }
    }

    void SentakuClose()
    {
        EventFrame = 0f; // チャットフレーム

        frame = 0; // 重複防止
        isEventSentaku = 0; // 話しかけ中の班長の選択派生


        SystemManager.Instance.SousaCanvasActive(true);
    }

}
